/*
 * Shows a dialog telling the user the server rejected the submitted shipping information. It
 * builds on PrivaTixDialog and, in InitializeComponent, only sets the text, button styling, OK
 * image and size of controls it does not declare itself.
 */
using System.Windows.Forms;
using ValtaTra.Properties;

namespace ValtaTra
{
  public class ShippingInfoInvalidDialog : PrivaTixDialog
  {
    private System.ComponentModel.IContainer components = null;

    public ShippingInfoInvalidDialog(PrivaTixDialogArgs args)
      : base(args)
    {
      this.InitializeComponent();
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // The components container stays null unless designer code assigns one, so it is disposed
      // only when present, and then the base dialog cleans up.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShippingInfoInvalidDialog));
      ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
      this.SuspendLayout();

      // 
      //lbl_HeaderText
      // 
      this.lbl_HeaderText.Text = "Shipping Information Invalid";

      // 
      //lbl_BodyText
      // 
      this.lbl_BodyText.Text = "The shipping information submitted was not accepted by the server.  Please revie" +
    "w the information you entered to verify its accuracy before attempting to resubm" +
    "it.";

      // 
      //btn_Cancel
      // 
      this.btn_Cancel.FlatAppearance.BorderSize = 0;
      this.btn_Cancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
      this.btn_Cancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;

      // 
      //btn_Ok
      // 
      this.btn_Ok.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btn_Ok.BackgroundImage")));
      this.btn_Ok.FlatAppearance.BorderSize = 0;
      this.btn_Ok.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
      this.btn_Ok.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;

      // 
      // ShippingInfoInvalidDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.ClientSize = new System.Drawing.Size(550, 172);
      this.Name = "ShippingInfoInvalidDialog";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "PrivaTix - Shipping Information Invalid";
      ((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion
  }
}
