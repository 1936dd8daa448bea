namespace JaltaLio.Mobile.Application.Core.Enums
{
    public enum enCommand
    {
        ReaderConnected,

        ReaderDisconnected,

        ForceDisconnectReader,

        ResetSwipedMenus,

        RefreshToken,

        AccessTokenRefreshed,

        LogOut,

        AccessTokenRefreshingFailed,

        HttpException,

        ApplicationResume,

        PrepareDataBase,

        ReaderTriggerPressed,

        ReaderTriggerReleased,

        VendorChanged
    }
}
