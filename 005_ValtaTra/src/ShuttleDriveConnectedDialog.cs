/*
 * Shows the shuttle drive connected dialog. Designer setup relabels the inherited header, body and
 * OK button as a start prompt. The constructor then adds a fixed-size device list under the body
 * text when the arguments carry at least one device.
 */
using System.Windows.Forms;

namespace ValtaTra
{
    public class ShuttleDriveConnectedDialog : ShuttleDriveDialog
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Chains with null, so the dialog shows only the designer text and no device list.
        /// </summary>
        public ShuttleDriveConnectedDialog()
            : this(null)
        {
        }

        public ShuttleDriveConnectedDialog(ShuttleDriveConnectedArgs args)
        {
            InitializeComponent();

            if (args != null && args.Devices != null && args.Devices.Count > 0)
            {
                DeviceInfoListControl deviceList = new DeviceInfoListControl();
                // Placed 5 pixels below the body label, so this must run after InitializeComponent
                // has sized that label.
                deviceList.Location = new System.Drawing.Point(25, lbl_BodyText.Bottom+5);
                deviceList.AutoSize = false;
                deviceList.Size = new System.Drawing.Size(512, 140);
                deviceList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
                deviceList.InvokeIfRequired(new MethodInvoker(delegate()
                {
                    deviceList.BackColor = System.Drawing.Color.Transparent;
                }));
                deviceList.SetDeviceList(args.Devices);
                Controls.Add(deviceList);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShuttleDriveConnectedDialog));
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_SubHeaderText
            // 
            this.lbl_SubHeaderText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_SubHeaderText.Location = new System.Drawing.Point(30, 72);
            this.lbl_SubHeaderText.Padding = new System.Windows.Forms.Padding(0, 17, 0, 0);
            this.lbl_SubHeaderText.Size = new System.Drawing.Size(504, 41);
            this.lbl_SubHeaderText.Text = "Welcome to PrivaTix";
            // 
            // PictureBox
            // 
            this.PictureBox.Size = new System.Drawing.Size(64, 42);
            // 
            // lbl_HeaderText
            // 
            this.lbl_HeaderText.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_HeaderText.Padding = new System.Windows.Forms.Padding(33, 10, 0, 0);
            this.lbl_HeaderText.Size = new System.Drawing.Size(364, 44);
            this.lbl_HeaderText.Text = "Your Shuttle Drive is connected";
            // 
            // lbl_BodyText
            // 
            this.lbl_BodyText.Location = new System.Drawing.Point(30, 113);
            this.lbl_BodyText.Size = new System.Drawing.Size(437, 43);
            this.lbl_BodyText.Text = "You have just plugged in your shuttle drive and the initial upload is about to sta" +
    "rt.  This Shuttle Drive will back up the files you selected on the drives listed" +
    " below.";
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.FlatAppearance.BorderSize = 0;
            this.btn_Cancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn_Cancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn_Cancel.Location = new System.Drawing.Point(378, 317);
            // 
            // btn_Ok
            // 
            this.btn_Ok.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btn_Ok.BackgroundImage")));
            this.btn_Ok.FlatAppearance.BorderSize = 0;
            this.btn_Ok.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn_Ok.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn_Ok.Location = new System.Drawing.Point(459, 317);
            this.btn_Ok.Text = "&Start";
            // 
            // ShuttleDriveConnectedDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(546, 352);
            this.Name = "ShuttleDriveConnectedDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PrivaTix - Shuttle Drive Connected";
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
