/*
 * Builds the upload result dialog from its arguments by stacking controls from top to bottom under
 * the body text. The constructor tracks the lowest placed control in lastControlAdded. Each added
 * device list, the not-uploaded heading and each nonempty trailer label is placed 10 pixels under
 * that control and then becomes the new anchor. When some devices are still outstanding, the
 * dialog switches to a progress view with a percentage header and new instructions; otherwise the
 * designer's completion text stays. The window height follows the last stacked control.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace ValtaTra
{
    public class ShuttleDriveLoadedDialog : ShuttleDriveDialog
    {
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Label lbl_TrailerText1;
        protected System.Windows.Forms.Label lbl_TrailerText2;
        protected System.Windows.Forms.Label lbl_TrailerText3;
        protected System.Windows.Forms.Label lbl_header_NotUploaded;
        protected System.Windows.Forms.Label lbl_TrailerText4;
        protected System.Windows.Forms.Label lbl_TrailerText5;

        public ShuttleDriveLoadedDialog()
            : this(null)
        {
        }

        public ShuttleDriveLoadedDialog(ShuttleDriveLoadedArgs args)
        {
            InitializeComponent();

            if (args != null)
            {
                // Stacking starts from the body label; with null args the designer layout is left
                // unchanged.
                Control lastControlAdded = lbl_BodyText;

                DeviceInfoListControl addedDevices = null;
                DeviceInfoListControl notAddedDevices = null;

                if (args.AddedDevices != null && args.AddedDevices.Count > 0)
                {
                    addedDevices = new DeviceInfoListControl();
                    addedDevices.Bounds = new System.Drawing.Rectangle(25, lastControlAdded.Bottom + 10, 512, 160);
                    addedDevices.SetDeviceList(args.AddedDevices);
                    Controls.Add(addedDevices);
                    lastControlAdded = addedDevices;
                }
                else
                {
                    // With nothing uploaded, the intro sentence is blanked, but the body label
                    // still anchors the next control.
                    lbl_BodyText.Text = "";
                }

                if (args.IncompleteDevices != null && args.IncompleteDevices.Count > 0)
                {
                    Text = "PrivaTix - Shuttle Drive Upload Progress";

                    int numOfAddedDevices = 0;

                    if (args.AddedDevices != null)
                    {
                        numOfAddedDevices = args.AddedDevices.Count;
                    }

                    int totalDevices = numOfAddedDevices + args.IncompleteDevices.Count;

                    // Decimal division before truncation keeps the fraction: 3 uploaded and 1
                    // outstanding give 3/4*100 = 75. totalDevices is at least 1 here, so the
                    // division is never by zero.
                    int percentageComplete = (int)((decimal)numOfAddedDevices / totalDevices * 100);

                    lbl_HeaderText.Text = "Your Shuttle Drive Upload is " + percentageComplete + "% Complete";

                    lbl_header_NotUploaded.Top = lastControlAdded.Bottom + 10;
                    lastControlAdded = lbl_header_NotUploaded;

                    notAddedDevices = new DeviceInfoListControl();
                    notAddedDevices.Bounds = new System.Drawing.Rectangle(25, lastControlAdded.Bottom + 10, 512, 160);
                    notAddedDevices.SetDeviceList(args.IncompleteDevices);
                    Controls.Add(notAddedDevices);
                    lastControlAdded = notAddedDevices;

                    // Replaces the completion trailers; labels 3 to 5 are blanked so that the
                    // stacking loop below skips them.
                    lbl_TrailerText1.Text = "Disconnect the Shuttle Drive from this computer.";
                    lbl_TrailerText2.Text = "After clicking OK, please connect the remaining drives to this computer and reconnect the Shuttle Drive; or connect this Shuttle Drive to the computer where these drives are attached.";
                    lbl_TrailerText3.Text = "";
                    lbl_TrailerText4.Text = "";
                    lbl_TrailerText5.Text = "";
                }
                else
                {
                    // When no device is outstanding, the heading is blanked and not restacked.
                    lbl_header_NotUploaded.Text = "";
                }

                Control[] messages = new Control[] { lbl_TrailerText1, lbl_TrailerText2, lbl_TrailerText3, lbl_TrailerText4, lbl_TrailerText5 };

                foreach (Control message in messages)
                {
                    // Empty labels keep their designer position and do not move the anchor.
                    if (message.Text != "")
                    {
                        message.Top = lastControlAdded.Bottom + 10;
                        lastControlAdded = message;
                    }
                }

                // Leaves 75 pixels below the last stacked control.
                Height = lastControlAdded.Bottom + 75;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShuttleDriveLoadedDialog));
            this.lbl_TrailerText1 = new System.Windows.Forms.Label();
            this.lbl_TrailerText2 = new System.Windows.Forms.Label();
            this.lbl_TrailerText3 = new System.Windows.Forms.Label();
            this.lbl_header_NotUploaded = new System.Windows.Forms.Label();
            this.lbl_TrailerText4 = new System.Windows.Forms.Label();
            this.lbl_TrailerText5 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_SubHeaderText
            // 
            this.lbl_SubHeaderText.Location = new System.Drawing.Point(30, 74);
            this.lbl_SubHeaderText.Size = new System.Drawing.Size(378, 21);
            this.lbl_SubHeaderText.Text = "";
            // 
            // PictureBox
            // 
            this.PictureBox.Location = new System.Drawing.Point(25, 18);
            this.PictureBox.Size = new System.Drawing.Size(64, 42);
            // 
            // lbl_HeaderText
            // 
            this.lbl_HeaderText.AutoSize = true;
            this.lbl_HeaderText.Location = new System.Drawing.Point(114, 30);
            this.lbl_HeaderText.Margin = new System.Windows.Forms.Padding(0);
            this.lbl_HeaderText.Padding = new System.Windows.Forms.Padding(0);
            this.lbl_HeaderText.Size = new System.Drawing.Size(294, 18);
            this.lbl_HeaderText.Text = "Your Shuttle Drive Upload is Complete";
            // 
            // lbl_BodyText
            // 
            this.lbl_BodyText.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lbl_BodyText.AutoSize = true;
            this.lbl_BodyText.Location = new System.Drawing.Point(22, 74);
            this.lbl_BodyText.Padding = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.lbl_BodyText.Size = new System.Drawing.Size(305, 16);
            this.lbl_BodyText.Text = "The following drives have been uploaded to this Shuttle Drive:";
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.FlatAppearance.BorderSize = 0;
            this.btn_Cancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn_Cancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn_Cancel.Location = new System.Drawing.Point(378, 411);
            this.btn_Cancel.Visible = false;
            // 
            // btn_Ok
            // 
            this.btn_Ok.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btn_Ok.BackgroundImage")));
            this.btn_Ok.FlatAppearance.BorderSize = 0;
            this.btn_Ok.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn_Ok.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn_Ok.Location = new System.Drawing.Point(459, 411);
            // 
            // lbl_TrailerText1
            // 
            this.lbl_TrailerText1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lbl_TrailerText1.AutoSize = true;
            this.lbl_TrailerText1.BackColor = System.Drawing.Color.Transparent;
            this.lbl_TrailerText1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_TrailerText1.ForeColor = System.Drawing.Color.White;
            this.lbl_TrailerText1.Location = new System.Drawing.Point(25, 272);
            this.lbl_TrailerText1.Name = "lbl_TrailerText1";
            this.lbl_TrailerText1.Size = new System.Drawing.Size(206, 13);
            this.lbl_TrailerText1.TabIndex = 28;
            this.lbl_TrailerText1.Text = "It is now safe to unplug your Shuttle Drive.";
            // 
            // lbl_TrailerText2
            // 
            this.lbl_TrailerText2.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lbl_TrailerText2.BackColor = System.Drawing.Color.Transparent;
            this.lbl_TrailerText2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_TrailerText2.ForeColor = System.Drawing.Color.White;
            this.lbl_TrailerText2.Location = new System.Drawing.Point(25, 285);
            this.lbl_TrailerText2.Name = "lbl_TrailerText2";
            this.lbl_TrailerText2.Size = new System.Drawing.Size(500, 26);
            this.lbl_TrailerText2.TabIndex = 30;
            this.lbl_TrailerText2.Text = "Please put the Shuttle Drive and cable back in the box, affix the included return" +
    " address label, seal the box and place it in any US Postal Service mailbox.";
            // 
            // lbl_TrailerText3
            // 
            this.lbl_TrailerText3.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lbl_TrailerText3.AutoSize = true;
            this.lbl_TrailerText3.BackColor = System.Drawing.Color.Transparent;
            this.lbl_TrailerText3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_TrailerText3.ForeColor = System.Drawing.Color.White;
            this.lbl_TrailerText3.Location = new System.Drawing.Point(25, 318);
            this.lbl_TrailerText3.Name = "lbl_TrailerText3";
            this.lbl_TrailerText3.Size = new System.Drawing.Size(303, 13);
            this.lbl_TrailerText3.TabIndex = 31;
            this.lbl_TrailerText3.Text = "You can track your Shuttle Drive at any time in the Web Portal.";
            // 
            // lbl_header_NotUploaded
            // 
            this.lbl_header_NotUploaded.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lbl_header_NotUploaded.AutoSize = true;
            this.lbl_header_NotUploaded.BackColor = System.Drawing.Color.Transparent;
            this.lbl_header_NotUploaded.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_header_NotUploaded.ForeColor = System.Drawing.Color.White;
            this.lbl_header_NotUploaded.Location = new System.Drawing.Point(20, 90);
            this.lbl_header_NotUploaded.Name = "lbl_header_NotUploaded";
            this.lbl_header_NotUploaded.Size = new System.Drawing.Size(307, 13);
            this.lbl_header_NotUploaded.TabIndex = 32;
            this.lbl_header_NotUploaded.Text = "The following drives remain to be uploaded to this Shuttle Drive:";
            // 
            // lbl_TrailerText4
            // 
            this.lbl_TrailerText4.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lbl_TrailerText4.AutoSize = true;
            this.lbl_TrailerText4.BackColor = System.Drawing.Color.Transparent;
            this.lbl_TrailerText4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_TrailerText4.ForeColor = System.Drawing.Color.White;
            this.lbl_TrailerText4.Location = new System.Drawing.Point(25, 331);
            this.lbl_TrailerText4.Name = "lbl_TrailerText4";
            this.lbl_TrailerText4.Size = new System.Drawing.Size(434, 13);
            this.lbl_TrailerText4.TabIndex = 33;
            this.lbl_TrailerText4.Text = "You will receive an email once we have received your Shuttle Drive and secured yo" +
    "ur files.";
            // 
            // lbl_TrailerText5
            // 
            this.lbl_TrailerText5.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lbl_TrailerText5.AutoSize = true;
            this.lbl_TrailerText5.BackColor = System.Drawing.Color.Transparent;
            this.lbl_TrailerText5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_TrailerText5.ForeColor = System.Drawing.Color.White;
            this.lbl_TrailerText5.Location = new System.Drawing.Point(25, 344);
            this.lbl_TrailerText5.Name = "lbl_TrailerText5";
            this.lbl_TrailerText5.Size = new System.Drawing.Size(278, 13);
            this.lbl_TrailerText5.TabIndex = 34;
            this.lbl_TrailerText5.Text = "Thank you for trusting PrivaTix to secure your Digital Life.";
            // 
            // ShuttleDriveLoadedDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(546, 446);
            this.Controls.Add(this.lbl_TrailerText5);
            this.Controls.Add(this.lbl_TrailerText4);
            this.Controls.Add(this.lbl_header_NotUploaded);
            this.Controls.Add(this.lbl_TrailerText3);
            this.Controls.Add(this.lbl_TrailerText2);
            this.Controls.Add(this.lbl_TrailerText1);
            this.Name = "ShuttleDriveLoadedDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PrivaTix - Shuttle Drive Upload Complete";
            this.Controls.SetChildIndex(this.PictureBox, 0);
            this.Controls.SetChildIndex(this.lbl_HeaderText, 0);
            this.Controls.SetChildIndex(this.lbl_TrailerText1, 0);
            this.Controls.SetChildIndex(this.btn_Ok, 0);
            this.Controls.SetChildIndex(this.btn_Cancel, 0);
            this.Controls.SetChildIndex(this.lbl_SubHeaderText, 0);
            this.Controls.SetChildIndex(this.lbl_BodyText, 0);
            this.Controls.SetChildIndex(this.lbl_TrailerText2, 0);
            this.Controls.SetChildIndex(this.lbl_TrailerText3, 0);
            this.Controls.SetChildIndex(this.lbl_header_NotUploaded, 0);
            this.Controls.SetChildIndex(this.lbl_TrailerText4, 0);
            this.Controls.SetChildIndex(this.lbl_TrailerText5, 0);
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
