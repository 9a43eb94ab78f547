/*
 * Shows the online (m:) drive as a device row. The name label gets fixed text, and a refresh fills
 * the storage and file labels from the device's byte and file totals. Painting adds a dotted
 * vertical line to the left of the picture.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ValtaTra
{
    public partial class DeviceMDriveInfoControl : DeviceInfoControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the DeviceMDriveInfoControl class. This is used by the design tools.
        /// </summary>
        public DeviceMDriveInfoControl()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the DeviceMDriveInfoControl class.
        /// </summary>
        public DeviceMDriveInfoControl(DeviceInfoArgs args)
            : base(args)
        {
            InitializeComponent();
        }
        #endregion

        #region Public Methods

        public override void RefreshDisplay()
        {
            // Label updates go through ControlExtensions.InvokeIfRequired instead of being set
            // directly here.
            ControlExtensions.InvokeIfRequired(this, () => RefreshDisplay_DoWork());
        }

        #endregion

        #region Protected Methods

        protected override void SetDeviceName()
        {
            lbl_DeviceName.Text = "(m:) Drive";
        }

        #endregion

        #region Private Methods
        private void RefreshDisplay_DoWork()
        {
            // The base refresh runs first, so the two status texts set below are the ones left
            // showing.
            base.RefreshDisplay();

            // Missing totals fall back to zero instead of failing.
            lbl_DeviceStatus_Line1.Text = "Storage: " + ClientStatusView.FormatSizeHumanReadable(DeviceInfo.DeviceTotalByteCount ?? 0);
            lbl_DeviceStatus_Line2.Text = "Files: " + ClientStatusView.FormatCountHumanReadable(DeviceInfo.DeviceTotalFileCount ?? 0);
        }

        #endregion

        #region Form Events
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Pen p = new Pen(Color.FromArgb(177, 177, 177));
            // Dashes are 2 pixels long and start every 4 pixels, 9 pixels left of the picture;
            // with Top at 11 they cover rows 11–12, 15–16, 19–20 and so on until Bottom.
            for (int i = DevicePicture.Top; i < DevicePicture.Bottom; i += 4)
            {
                e.Graphics.DrawLine(p, DevicePicture.Left - 9, i, DevicePicture.Left - 9, i + 1);
            }
            p.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            // The designer code leaves components null, so this check guards the call.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
