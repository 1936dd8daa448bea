namespace JaltaLio.Mobile.Application.Core.Enums
{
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

        ShowErrorToastMessage,

        Back,

        ActivateReaderRadio,

        UnAuthorizedCommand,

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

        RefreshTokenFinish,

        ProceedExit,

        PressLeftButton,

        NavigateLogin,

        GetConfig,

        FirstLaunchUpdate,

        DetachReader,

        AttachReader,

        CheckTokenIsExpiredAndRefresh,

        ActiveReaderChanged
    }
}
