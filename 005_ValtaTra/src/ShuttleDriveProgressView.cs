using System;
using System.Windows.Forms;
using LantaZo;

namespace ValtaTra
{
    /// <summary>
    /// Shows how far the loading of a Shuttle Drive has got: the drive being loaded, the file and
    /// a bar for the bytes of that drive. It has no buttons; the controller closes it when done.
    /// </summary>
    public class ShuttleDriveProgressView : ShuttleDriveDialog
    {
        protected System.Windows.Forms.ProgressBar progressBar;

        #region Constructors

        public ShuttleDriveProgressView()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Fits ShuttleDrive's ProgressChanged, SynchronizationStarted and SynchronizationFinished
        /// and may be called from any thread. Started and Finished carry only the drive, so the
        /// file line and the bar are left as they were for them.
        /// </summary>
        public void UpdateProgress(object sender, ShuttleDriveSynchronizationEventArgs e)
        {
            this.InvokeIfRequired(() =>
            {
                lbl_SubHeaderText.Text = "Loading drive " + e.CurrentDeviceName;

                if (e.CurrentDeviceFileCount > 0)
                {
                    lbl_BodyText.Text = "File " + e.CurrentDeviceFileIndex.ToString("N0") + " of " + e.CurrentDeviceFileCount.ToString("N0") + ": " + e.CurrentDeviceFileName;
                }

                if (e.CurrentDeviceLength > 0)
                {
                    // The bar counts in percent, so drives of any size fit its range.
                    progressBar.Value = (int)Math.Min(100, e.CurrentDevicePosition * 100 / e.CurrentDeviceLength);
                }
            });
        }

        private void InitializeComponent()
        {
            this.progressBar = new System.Windows.Forms.ProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_HeaderText
            // 
            this.lbl_HeaderText.Text = "Loading your Shuttle Drive";
            // 
            // lbl_SubHeaderText
            // 
            this.lbl_SubHeaderText.Text = "";
            // 
            // lbl_BodyText
            // 
            this.lbl_BodyText.Text = "";
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.Visible = false;
            // 
            // btn_Ok
            // 
            this.btn_Ok.Visible = false;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(30, 180);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(494, 23);
            this.progressBar.TabIndex = 15;
            // 
            // ShuttleDriveProgressView
            // 
            this.Controls.Add(this.progressBar);
            this.Name = "ShuttleDriveProgressView";
            this.Text = "PrivaTix - Shuttle Drive Upload Progress";
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
