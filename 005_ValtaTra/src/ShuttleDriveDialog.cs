/*
 * Shared base for the shuttle drive dialogs: adds a sub-header label between the header and the
 * body, repositions the inherited controls, and sets the shuttle drive icon.
 */
using System.Windows.Forms;

namespace ValtaTra
{
    public class ShuttleDriveDialog : PrivaTixDialog
    {
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Label lbl_SubHeaderText;

        public ShuttleDriveDialog()
            : base(null)
        {
            InitializeComponent();

            // Set after InitializeComponent so that subclasses get this icon without setting it
            // themselves.
            this.DialogIcon = PrivaTixDialogIcons.ShuttleDrive;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShuttleDriveDialog));
            this.lbl_SubHeaderText = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_HeaderText
            // 
            this.lbl_HeaderText.Size = new System.Drawing.Size(426, 44);
            // 
            // lbl_BodyText
            // 
            this.lbl_BodyText.Location = new System.Drawing.Point(30, 115);
            this.lbl_BodyText.Size = new System.Drawing.Size(494, 52);
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.FlatAppearance.BorderSize = 0;
            this.btn_Cancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn_Cancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn_Cancel.Location = new System.Drawing.Point(368, 238);
            // 
            // btn_Ok
            // 
            this.btn_Ok.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btn_Ok.BackgroundImage")));
            this.btn_Ok.FlatAppearance.BorderSize = 0;
            this.btn_Ok.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btn_Ok.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btn_Ok.Location = new System.Drawing.Point(449, 238);
            // 
            // lbl_SubHeaderText
            // 
            this.lbl_SubHeaderText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbl_SubHeaderText.BackColor = System.Drawing.Color.Transparent;
            this.lbl_SubHeaderText.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lbl_SubHeaderText.ForeColor = System.Drawing.Color.White;
            this.lbl_SubHeaderText.Location = new System.Drawing.Point(30, 94);
            this.lbl_SubHeaderText.Name = "lbl_SubHeaderText";
            this.lbl_SubHeaderText.Size = new System.Drawing.Size(494, 21);
            this.lbl_SubHeaderText.TabIndex = 14;
            this.lbl_SubHeaderText.Text = "Sub-Header Text";
            // 
            // ShuttleDriveDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(536, 273);
            this.Controls.Add(this.lbl_SubHeaderText);
            this.Name = "ShuttleDriveDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Controls.SetChildIndex(this.lbl_BodyText, 0);
            this.Controls.SetChildIndex(this.lbl_HeaderText, 0);
            this.Controls.SetChildIndex(this.PictureBox, 0);
            this.Controls.SetChildIndex(this.lbl_SubHeaderText, 0);
            this.Controls.SetChildIndex(this.btn_Ok, 0);
            this.Controls.SetChildIndex(this.btn_Cancel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
            this.ResumeLayout(false);

        }

    }
}
