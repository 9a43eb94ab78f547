/*
 * Enumerations for client states, device kinds, device statuses, dialog icons, tray icon colours
 * and view kinds. Several members are aliases that reuse an earlier member's number, so they
 * compare equal. Because they share a value, two aliases of the same member cannot both be case
 * labels in one switch.
 */
using System.Windows.Forms;


namespace ValtaTra {

    public enum PrivaTixClientState {
        CommunicationError = 0,
        Uploading,
        Paused,
        AccountDisabled,
        DeviceDatabaseError,
        BackupComplete,
        Normal
    }

    /// <summary>
    /// MDrive, MDRIVE, Other and OTHER all equal ONLINE (0), and COMPUTER equals WINDOWS_SYSTEM
    /// (1). Formatting such a value as text may yield any of its names.
    /// </summary>
    public enum PrivaTixDeviceType {
        ONLINE = 0,
        WINDOWS_SYSTEM,
        WINDOWS_FIXED,
        WINDOWS_REMOVABLE,
        OSX,
        IPHONE,
        SHUTTLE_DRIVE,
        MDrive = ONLINE, MDRIVE = ONLINE, Other = ONLINE, OTHER = ONLINE, COMPUTER = WINDOWS_SYSTEM,
        BD_PLAYER = WINDOWS_FIXED, BD_PLAYER_SYSTEM = OSX, MOBILE_PHONE = IPHONE, TABLET = SHUTTLE_DRIVE,
        UNKNOWN = WINDOWS_REMOVABLE
    }

    public enum PrivaTixDeviceStatus {
        Connected= 0,
        Disconnected,
        Unmonitored,
        Loaded,
        Incomplete,
        AlreadyUploadedViaBroadband,
        InitialScanIncomplete,
        Added,
        Removed,
        Changed,
        NoChange,
        UploadingRules,
        /// <summary>
        /// New equals Added (7), Remove equals Removed (8), Update equals Changed (9), NoChanges
        /// equals NoChange (10) and SaveInProgress equals UploadingRules (11).
        /// </summary>
        New = Added, Update = Changed, Remove = Removed, NoChanges = NoChange, SaveInProgress = UploadingRules,
        /// <summary>
        /// Idle, Local and ActiveCanWrite are all 0, so they cannot be told apart from Connected.
        /// </summary>
        Local = Connected, ActiveCanWrite = Connected, Idle = Connected, RemoteOnly = Disconnected
    }

    public enum PrivaTixDialogIcons {        
        Logo = 0,
        Alert,
        Question,
        ShuttleDrive,
        Warning = Alert
    }

    /// <summary>
    /// Has no explicit values, so normal is 0 and red is 4.
    /// </summary>
    public enum PrivaTixTrayIconState {
        normal,
        gray,
        green,
        yellow,
        red
    }

       
    public enum PrivaTixViewType {
        UnableToMonitorDriveDialog = 0,
        ShuttleDriveProgressView,
        ShuttleDriveElevationDialog,
        ShuttleDriveConnectedDialog,
        ShuttleDriveLoadedDialog,
        ClientStatusView,
        CertificateRevokedDialog,
        InitialScanIncompleteDialog,
        ExitConfirmationDialog,
        DeviceUsageUploadFailedDialog,
        LoginDialog,
        CommunicationErrorDialog,
        ShuttleDriveCancelDialog,
        BillingInfoInvalidDialog,
        CancelSetupDialog,
        UnableToAddDriveDialog,
        ShippingInfoInvalidDialog,
        ShuttleDriveNoDevicesDialog,
        ClientNotificationView,
        RemoveDeviceDialog,
        /// <summary>
        /// The distinct views run from 0 to 19. For example, RetryDialog equals
        /// DeviceUsageUploadFailedDialog (9).
        /// </summary>
        Login = LoginDialog, PRIVATIX_INVALID_CERTIFICATE = CertificateRevokedDialog,
        CannotContactServerDialog = CommunicationErrorDialog, ConnectionErrorDialog = CommunicationErrorDialog,
        RetryDialog = DeviceUsageUploadFailedDialog, AlertDialog = ShuttleDriveCancelDialog,
        InitFailure = ShuttleDriveElevationDialog
    }

}
