/*
 * Groups log message texts by severity in nested static classes: Critical, Error, Information,
 * Trace and Warning. Each text is a constant, so it can be used in attribute arguments, switch
 * labels and other compile-time places. Some texts hold numbered holes such as {0} and {1}, which
 * string.Format fills from arguments in order; a text with two holes needs two arguments there, or
 * string.Format throws FormatException. The class a message sits in names its severity only by
 * convention, since nothing here logs anything.
 */
namespace JaltaLio.Mobile.Application.Core.Constants
{
    public static class LoggingMessages
    {
        /// <summary>
        /// Texts meant for the critical level; its one entry has two holes, {0} and {1}, so
        /// formatting it needs two values.
        /// </summary>
        public static class Critical
        {
            public const string csUnhandledExceptionWithErrorCode = "Unhandled exception with error code {0} {1}";
        }

        /// <summary>
        /// Texts for failed operations. Entries carry zero, one or two holes, so the argument count
        /// must match the chosen text; five take two values, for example csErrorDuringSearch
        /// formatted with "abc" and 3 gives "Error during search abc 3".
        /// </summary>
        public static class Error
        {
            public const string csCommandIncompleteByError = "Command incomplete by error {0} {1}";
            public const string csConnectionProcessorHasBeenThrownExceptionDuringDisconnecting = "Connection processor has been thrown exception during disconnecting {0}";
            public const string csDisposeErrorInScanService = "Dispose error in scan service {0}";
            public const string csErrorDuringCallToServer = "Error during call to server {0}";
            public const string csErrorDuringCompanyPrefixesReload = "Error during company prefixes reload";
            public const string csErrorDuringConfiguringReaderPowerSettings = "Error during configuring reader power settings";
            public const string csErrorDuringInventoryAuditing = "Error during inventory auditing";
            public const string csErrorDuringNavigation = "Error during navigation {0}";
            public const string csErrorDuringProcessingAsyncEventsQueue = "Error during processing async events queue {0}";
            public const string csErrorDuringProcessingReaderCommandsQueue = "Error during processing reader commands queue";
            public const string csErrorDuringReaderCommandExecution = "Error during reader command execution {0}";
            public const string csErrorDuringSearch = "Error during search {0} {1}";
            public const string csErrorDuringUploadSavedScanSession = "Error during upload saved scan session {0}";
            public const string csErrorOccuredDuring = "Error occured during";
            public const string csErrorOccuredDuringApiCall = "Error occured during api call";
            public const string csErrorOccuredDuringOperation = "Error occured during operation {0}";
            public const string csErrorOccurredDuringIdentityRefreshingToken = "Error occurred during identity refreshing token {0} {1}";
            public const string csErrorOccurredDuringRefreshingToken = "Error occurred during refreshing token";
            public const string csErrorProcessingCommandOnDisabledReader = "Error processing command on disabled reader {0}";
            public const string csExceptionDuringLoadingProducts = "Exception during loading products {0}";
            public const string csExceptionDuringSyncVendorProducts = "Exception during sync vendor products";
            public const string csLocalDBMigrationFailedWitError = "Local DB migration failed wit error {0}";
            public const string csNoTranspondersError = "No transponders error";
            public const string csNotEnoughTransponderMemoryError = "Not enough transponder memory error";
            public const string csReaderNotConnected = "Reader not connected";
            public const string csSafeFireAndForgetException = "Safe fire and forget exception {0}";
            public const string csServerReturnedUnExpectedResponseForRequest = "Server returned un expected response for request {0} {1}";
            public const string csUnableToNavigateToPage = "Unable to navigate to page {0} {1}";
            public const string csUnknownWriteTagError = "Unknown write tag error";
        }

        /// <summary>
        /// Texts for life-cycle events, navigation, reader connection, data loading and local
        /// database migrations; csNavigateToWithParams formatted with "LoginPage" and "id=5" reads
        /// "Navigate to with params LoginPage id=5".
        /// </summary>
        public static class Information
        {
            public const string csApplicationOnResume = "Application on resume";
            public const string csApplicationOnSleep = "Application on sleep";
            public const string csApplicationOnStart = "Application on start";
            public const string csApplyingLocalDbMigrations = "Applying local db migrations";
            /// <summary>
            /// The two popup entries differ only by the word "all", which is the one thing telling
            /// a single pop from popping the whole stack in the log output.
            /// </summary>
            public const string csAttemptToPopupAllFromEmptyNavigationStack = "Attempt to popup all from empty navigation stack";
            public const string csAttemptToPopupFromEmptyNavigationStack = "Attempt to popup from empty navigation stack";
            public const string csBackButtonPressed = "Back button pressed {0}";
            public const string csDeletedCorruptedDBFile = "Deleted corrupted DB file {0}";
            public const string csDisconnectActiveReaderBeforeConnectToNewReader = "Disconnect active reader before connect to new reader";
            public const string csEventDispatcherSemaphoreFinished = "Event dispatcher semaphore finished {0}";
            public const string csEventDispatcherSemaphoreStarted = "Event dispatcher semaphore started {0}";
            /// <summary>
            /// This finish text takes two values while csStartLoadingProductsFor takes one, so the
            /// finish line carries one more detail than the start line.
            /// </summary>
            public const string csFinishLoadingProductsFor = "Finish loading products for {0} {1}";
            public const string csIdentifierSuccessfullyLogin = "Identifier successfully login {0}";
            public const string csInventoryModeWasSet = "Inventory mode was set {0}";
            public const string csLocalDbMigrationsNotNeeded = "Local db migrations not needed";
            public const string csNavigateBack = "Navigate back";
            public const string csNavigateBackWithParams = "Navigate back with params {0}";
            public const string csNavigateTo = "Navigate to {0}";
            public const string csNavigateToWithParams = "Navigate to with params {0} {1}";
            public const string csNoOldScanSessionsFound = "No old scan sessions found";
            public const string csNoTranspondersFound = "No transponders found {0}";
            public const string csReaderBusyExecuteAbortCommand = "Reader busy execute abort command";
            public const string csReaderConfigurationPropertyChanged = "Reader configuration property changed {0} {1}";
            public const string csSkipAttemptToConnectToNewReader = "Skip attempt to connect to new reader";
            public const string csStartLoadingProductsFor = "Start loading products for {0}";
        }

        /// <summary>
        /// Texts for the most detailed level: reader command results and deleted scan session data.
        /// Four take one value in hole {0}; csWholeSessionHasBeenDeleted takes none.
        /// </summary>
        public static class Trace
        {
            public const string csFailedAttemptToConnectToReader = "Failed attempt to connect to reader {0}";
            public const string csReaderCommandFailed = "Reader command failed {0}";
            public const string csReaderCommandSuccessfullyFinished = "Reader command successfully finished {0}";
            public const string csSessionTagCountHasBeenDeleted = "Session tag count has been deleted {0}";
            public const string csWholeSessionHasBeenDeleted = "Whole session has been deleted";
        }

        /// <summary>
        /// Texts for recoverable problems, mostly reader connection and command trouble.
        /// csCurrentEpcHasNotbeenWrittenViaCurrentReader is the only one here with two holes; five
        /// entries have none and the other eight have one.
        /// </summary>
        public static class Warning
        {
            /// <summary>
            /// The two "incomplete" warnings take one value each and differ only in the stated
            /// reason, max sync wait or success.
            /// </summary>
            public const string csCommanIncompleteByMaxSyncWait = "Comman incomplete by max sync wait {0}";
            public const string csCommanIncompleteBySuccess = "Comman incomplete by success {0}";
            public const string csCurrentEpcHasNotbeenWrittenViaCurrentReader = "Current epc has notbeen written via current reader {0} {1}";
            public const string csErrorDuringAttemptToDeleteSessionWithId = "Error during attempt to delete session with id {0}";
            public const string csErrorDuringReadersListRefreshing = "Error during readers list refreshing";
            public const string csEventDispatcherQueueRecreated = "Event dispatcher queue recreated {0}";
            public const string csLoadingHasBeenCancelled = "Loading has been cancelled";
            public const string csNotSupportedReaderCommand = "Not supported reader command";
            public const string csReaderConnectionLost = "Reader connection lost {0}";
            public const string csReaderDisconnectedBeforeAutoreconnectHandling = "Reader disconnected before autoreconnect handling";
            public const string csReaderResponse = "Reader response {0}";
            public const string csReaderWasTerminatedByException = "Reader was terminated by exception";
            public const string csUnableToConnectToReader = "Unable to connect to reader {0}";
            public const string csUnableToConnectToSpecifiedReader = "Unable to connect to specified reader {0}";
        }
    }
}
