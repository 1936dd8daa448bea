/*
 * Names the commands used across the application, covering reader connection, token refresh and
 * logout, inventory timers, RFID and barcode reads, trigger presses and navigation.
 */
namespace JaltaLio.Mobile.Application.Core.Enums
{
    /// <summary>
    /// No member has an explicit value, so each one takes its position starting at zero; inserting
    /// or reordering members renumbers every member after it.
    /// </summary>
    public enum enCommand
    {
        ConnectReader,

        DisconnectReader,

        ForceDisconnectReader,

        ResetSwipedMenus,

        RefreshTokenRequested,

        RefreshTokenSucceeded,

        Logout,

        RefreshTokenFailed,

        ShowHttpOperationException,

        OnApplicationResume,

        PrepareDatabase,

        TriggerPress,

        TriggerRelease,

        VendorChanged,

        UnselectAllMenu,

        UnsubscribeUserContextCommands,

        StopInventoryTimer,

        StartInventoryTimer,

        Back,

        ActivateReaderRadio,

        TriggerButtonPressed,

        Sync,

        StopReadId,

        StartReadId,

        StopListenRfidTransponders,

        StartListenRfidTransponders,

        Start,

        RfidRead,

        BarcodeRead,

        ReloadMainPage,

        ProceedExit,

        PressLeftButton,

        GetConfig,

        FirstLaunchUpdate,

        DetachReader,

        AttachReader,

        ActiveReaderChanged
    }
}
