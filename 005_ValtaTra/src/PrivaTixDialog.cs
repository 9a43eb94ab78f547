namespace ValtaTra {
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;

	public partial class PrivaTixDialog: Form {
		#region ExternFunctions

		[DllImport("User32", EntryPoint = "RemoveMenu")]
		private static extern int RemoveMenu(IntPtr hMenu, Int32 nPosition, Int32 wFlags);

		[DllImport("User32", EntryPoint = "GetSystemMenu")]
		private static extern IntPtr GetSystemMenu(IntPtr hWnd, Boolean bRevert);

		[DllImport("User32", EntryPoint = "GetMenuItemCount")]
		private static extern Int32 GetMenuItemCount(IntPtr hWnd);

		#endregion

		#region Variables

		private const Int32 MF_BYPOSITION = 0x400;
		private PrivaTixDialogIcons dialogIcon;
		#endregion
	
	#pragma warning disable CS1591
	#pragma warning disable CS1587

		public PrivaTixDialog()
			: this(null) {}
		
		public PrivaTixDialog(PrivaTixDialogArgs args) {
				InitializeComponent ();
				this.Icon = new Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ValtaTra.privatix-logo.ico"));
				this.BackgroundImage = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ValtaTra.PrivaTixDialogBackground.png"));
				// A null argument, as from the parameterless constructor, falls back to the Logo
				// icon.
				if(args == null) {
					this.DialogIcon = PrivaTixDialogIcons.Logo;
				} else {
					this.DialogIcon = args.DialogIcon;
				}

		}

		/// <summary>
		/// Each set reloads the image from the manifest resources and resizes PictureBox to the
		/// image's native size. Resource names are the default namespace plus the file name, so a
		/// renamed or moved file must keep its "ValtaTra." prefix.
		/// </summary>
		public PrivaTixDialogIcons DialogIcon {
			set {
				this.dialogIcon = value;
				String stringResource = "ValtaTra.";
				switch(value) {
					case PrivaTixDialogIcons.Logo: {
							stringResource += "privatix-logo-full.png";
							break;
						}

					case PrivaTixDialogIcons.Alert: {
							stringResource += "Alert-Graphic.png";
							break;
						}

					case PrivaTixDialogIcons.Question: {
							stringResource += "Question-Graphic.png";
							break;
						}

					case PrivaTixDialogIcons.ShuttleDrive: {
							stringResource += "ShuttleDrive.png";
							break;
						}
				}
				this.PictureBox.Image = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(stringResource));
				this.PictureBox.Size = this.PictureBox.Image.Size;
			}

			get {
				return this.dialogIcon;
			}
		}

		#pragma warning restore CS1591
		#pragma warning restore CS1587


		#region Event Handlers
		/// <summary>
		/// Hides rather than closes, so the instance is not disposed and InvokeShow can show it
		/// again.
		/// </summary>
		protected virtual void btn_Cancel_Click (Object sender, EventArgs e) {
			this.DialogResult = DialogResult.Cancel;
			Hide();
		}

		protected virtual void btn_Ok_Click (Object sender, EventArgs e) {
			this.DialogResult = DialogResult.OK;
			Hide ();
		}


		/// <summary>
		/// Public method to be called when this form is to be shown. Invokes the main thread and runs the normal show method from the thread.
		/// </summary>
		public void InvokeShow() {
			//Invoked on the created (actual main)thread
			this.Invoke(new MethodInvoker(() => {
				// invokes the base show method, not this one thus resulting in an infinite loop
				base.Show();

				// if the form is minimized, just make it normal to show
				if(this.WindowState == FormWindowState.Minimized){
					this.WindowState = FormWindowState.Normal;
				}

				// activate and bring to front to make sure that the user sees the form
				this.Activate();
				this.BringToFront();}
				));
		}

		/// <summary>
		/// A public method to be called when this form is to be hidden. Invokes the main thread and runs the normal hide method from the thread.
		/// </summary>
		public void InvokeHide() {
			// Invoke blocks the caller until the UI thread has hidden the form.
			this.Invoke(new MethodInvoker(() => {
				this.Hide();
			}));
		}
		#endregion

		// This method will remove the close button
		public void RemoveCloseBox() {
			// Get handle and close button menu item position
			IntPtr hMenu = GetSystemMenu(this.Handle, false);
			// Each call removes whatever item is currently last in the system menu, so a second
			// call removes a different item.
			int menuItemcount = GetMenuItemCount(hMenu);

			// Remove button
			RemoveMenu(hMenu, menuItemcount - 1, MF_BYPOSITION);
		}

		protected override void Dispose(Boolean disposing) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
