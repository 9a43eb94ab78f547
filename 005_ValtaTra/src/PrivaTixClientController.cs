using System.Windows.Forms;


namespace ValtaTra {

    /// <summary>
    /// Values start at zero, so a default-initialised state reads as CommunicationError, not
    /// Normal.
    /// </summary>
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
    /// Members are numbered in order from zero; inserting or reordering shifts every later value.
    /// </summary>
    public enum PrivaTixDeviceType {
        ONLINE = 0,
        WINDOWS_SYSTEM,
        WINDOWS_FIXED,
        WINDOWS_REMOVABLE,
        OSX,
        IPHONE,
        SHUTTLE_DRIVE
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
        UploadingRules
    }

    public enum PrivaTixDialogIcons {        
        Logo = 0,
        Alert,
        Question,
        ShuttleDrive
    }

    /// <summary>
    /// No explicit values, so normal is zero and the default for an unset field.
    /// </summary>
    public enum PrivaTixTrayIconState {
        normal,
        gray,
        green,
        yellow,
        red
    }

       
    /// <summary>
    /// Numbered from zero in declaration order; append new views at the end to keep existing
    /// values.
    /// </summary>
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
        RemoveDeviceDialog
    }

    /// <summary>
    /// Passed by ref so a handler can change the message and set handled to tell the caller it was
    /// consumed.
    /// </summary>
    public delegate void WindowProcHandler(object sender, ref Message msg, ref bool handled);

}
