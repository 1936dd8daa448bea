namespace JaltaLio.Mobile.Application.Core.Enums
{
    //
    // Summary:
    //     List of possible Forms app runtime device idioms.
    public enum RuntimeDeviceIdiom
    {
        //
        // Summary:
        //     Not available
        None,
        //
        // Summary:
        //     Mobile phone or pocket sized device
        Phone,
        //
        // Summary:
        //     Tablet or larger
        Tablet,
        //
        // Summary:
        //     Desktop
        Desktop
    }
}
