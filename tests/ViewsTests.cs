using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LantaZo.sms;
using ValtaTra;
using Xunit;

namespace Tests
{
	[Collection("Views"), UiThread]
	public class ViewsTests : IDisposable
	{
		private readonly UserInterface UI = new UserInterface(true);

		public void Dispose()
		{
			UI.Dispose();
		}

		private static void Pump(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done() && watch.ElapsedMilliseconds < 5000)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		private static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		private static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		/// <summary>
		/// Types into a box as a user does: the text, then a key press that starts the box's
		/// validation timer.
		/// </summary>
		private static void Type(Control parent, string name, string text)
		{
			TextBox box = Find<TextBox>(parent, name);
			box.Text = text;
			typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyPressEventArgs('x') });
		}

		/// <summary>
		/// Shows the view modally through UserInterface and, once it is on screen, lets act press
		/// its buttons.
		/// </summary>
		private DialogResult ShowDialog(PrivaTixDialogArgs args, Action<Form> act)
		{
			var timer = new System.Windows.Forms.Timer { Interval = 20 };
			timer.Tick += delegate
			{
				if (args.Dialog != null && args.Dialog.Visible)
				{
					timer.Stop();
					act(args.Dialog);
				}
			};
			timer.Start();
			DialogResult result = UI.ShowDialog(args);
			timer.Dispose();
			return result;
		}

		[Fact]
		public void TrayIcon_FollowsTheClientState()
		{
			Icon[] icons = Field<Icon[]>(UI, "PrivaTixTrayIcon");
			NotifyIcon notifyIcon = Field<NotifyIcon>(UI, "notifyIcon");
			Assert.Equal(5, icons.Length);
			Assert.Same(icons[(int)PrivaTixTrayIconState.gray], notifyIcon.Icon);

			var expected = new[]
			{
				Tuple.Create(PrivaTixClientState.Uploading, PrivaTixTrayIconState.yellow, "Your backup is in progress."),
				Tuple.Create(PrivaTixClientState.BackupComplete, PrivaTixTrayIconState.green, "Your backup is complete."),
				Tuple.Create(PrivaTixClientState.Normal, PrivaTixTrayIconState.normal, "PrivaTix Desktop Application"),
				Tuple.Create(PrivaTixClientState.Paused, PrivaTixTrayIconState.red, "Your backup is paused."),
				Tuple.Create(PrivaTixClientState.CommunicationError, PrivaTixTrayIconState.gray, "Establishing communication with server."),
				Tuple.Create(PrivaTixClientState.AccountDisabled, PrivaTixTrayIconState.red, "Your account is disabled.  Please contact customer support."),
				Tuple.Create(PrivaTixClientState.DeviceDatabaseError, PrivaTixTrayIconState.red, "One or more drives has an error status. Restart the application"),
			};
			foreach (var state in expected)
			{
				// The state is set through BeginInvoke; the marker queued after it runs after it.
				bool applied = false;
				UI.notifyIcon_SetState(state.Item1);
				UI.BeginInvoke(new MethodInvoker(() => applied = true));
				Pump(() => applied);
				Assert.Same(icons[(int)state.Item2], notifyIcon.Icon);
				Assert.Equal(state.Item3, notifyIcon.Text);
			}
		}

		[Fact]
		public void EveryViewType_OpensFromShowDialog_AndReturnsWhatItsButtonsSay()
		{
			var devices = new List<DeviceInfoArgs> { new DeviceInfoArgs { DriveLetter = 'E', DeviceName = "E:\\", DeviceType = PrivaTixDeviceType.WINDOWS_FIXED, DeviceStatus = PrivaTixDeviceStatus.Connected } };
			// The args each caller passes, the type of view they open, whether the view offers
			// Cancel, and a text its arguments put into it.
			var cases = new List<Tuple<Func<PrivaTixDialogArgs>, Type, bool, string>>
			{
				Tuple.Create<Func<PrivaTixDialogArgs>, Type, bool, string>(() => new PrivaTixDriveErrorDialogArgs { DriveLetter = 'E' }, typeof(UnableToMonitorDriveDialog), false, "drive E:"),
				Tuple.Create<Func<PrivaTixDialogArgs>, Type, bool, string>(() => new PrivaTixDriveErrorDialogArgs { DialogType = PrivaTixViewType.UnableToAddDriveDialog, DriveLetter = 'F' }, typeof(UnableToAddDriveDialog), false, "drive F:"),
				Tuple.Create<Func<PrivaTixDialogArgs>, Type, bool, string>(() => new PrivaTixDriveErrorDialogArgs { DialogType = PrivaTixViewType.RetryDialog, DriveName = "Backup Disk" }, typeof(DeviceUsageUploadFailedDialog), true, "device Backup Disk"),
				Tuple.Create<Func<PrivaTixDialogArgs>, Type, bool, string>(() => new PrivaTixDialogArgs { DialogType = PrivaTixViewType.InitFailure }, typeof(ShuttleDriveElevationDialog), true, null),
				Tuple.Create<Func<PrivaTixDialogArgs>, Type, bool, string>(() => new ShuttleDriveConnectedArgs(devices), typeof(ShuttleDriveConnectedDialog), true, null),
				Tuple.Create<Func<PrivaTixDialogArgs>, Type, bool, string>(() => new ShuttleDriveLoadedArgs(devices, null), typeof(ShuttleDriveLoadedDialog), false, null),
				Tuple.Create<Func<PrivaTixDialogArgs>, Type, bool, string>(() => new PrivaTixDialogArgs { DialogType = PrivaTixViewType.PRIVATIX_INVALID_CERTIFICATE }, typeof(CertificateRevokedDialog), false, null),
				Tuple.Create<Func<PrivaTixDialogArgs>, Type, bool, string>(() => new PrivaTixDialogArgs { DialogType = PrivaTixViewType.InitialScanIncompleteDialog }, typeof(InitialScanIncompleteDialog), false, null),
				Tuple.Create<Func<PrivaTixDialogArgs>, Type, bool, string>(() => new PrivaTixDialogArgs { DialogType = PrivaTixViewType.ExitConfirmationDialog }, typeof(ExitConfirmationDialog), true, null),
				Tuple.Create<Func<PrivaTixDialogArgs>, Type, bool, string>(() => new PrivaTixDialogArgs { DialogType = PrivaTixViewType.CannotContactServerDialog, smsFault = smsFaultType.StorageUnavailable }, typeof(CommunicationErrorDialog), true, "StorageUnavailable"),
				Tuple.Create<Func<PrivaTixDialogArgs>, Type, bool, string>(() => new PrivaTixDialogArgs { DialogType = PrivaTixViewType.AlertDialog, DialogIcon = PrivaTixDialogIcons.Warning }, typeof(ShuttleDriveCancelDialog), true, null),
				Tuple.Create<Func<PrivaTixDialogArgs>, Type, bool, string>(() => new ShuttleDriveCancelArgs(), typeof(ShuttleDriveCancelDialog), true, null),
				Tuple.Create<Func<PrivaTixDialogArgs>, Type, bool, string>(() => new BillingInfoInvalidArgs(), typeof(BillingInfoInvalidDialog), true, null),
				Tuple.Create<Func<PrivaTixDialogArgs>, Type, bool, string>(() => new ShippingInfoInvalidArgs(), typeof(ShippingInfoInvalidDialog), true, null),
				Tuple.Create<Func<PrivaTixDialogArgs>, Type, bool, string>(() => new CancelSetupDialogArgs(true), typeof(CancelSetupDialog), true, "exit PrivaTix"),
				Tuple.Create<Func<PrivaTixDialogArgs>, Type, bool, string>(() => new CancelSetupDialogArgs(false), typeof(CancelSetupDialog), false, "not been saved"),
				Tuple.Create<Func<PrivaTixDialogArgs>, Type, bool, string>(() => new PrivaTixDialogArgs { DialogType = PrivaTixViewType.ShuttleDriveNoDevicesDialog }, typeof(ShuttleDriveNoDevicesDialog), false, null),
				Tuple.Create<Func<PrivaTixDialogArgs>, Type, bool, string>(() => new RemoveDeviceDialogArgs(), typeof(RemoveDeviceDialog), true, null),
			};

			foreach (var c in cases)
			{
				PrivaTixDialogArgs args = c.Item1();
				string body = null;
				bool cancelShown = false;
				Assert.Equal(DialogResult.OK, ShowDialog(args, dialog =>
				{
					body = Find<Label>(dialog, "lbl_BodyText").Text;
					cancelShown = Find<Button>(dialog, "btn_Cancel").Visible;
					Find<Button>(dialog, "btn_Ok").PerformClick();
				}));
				Assert.IsType(c.Item2, args.Dialog);
				Assert.Equal(c.Item3, cancelShown);
				if (c.Item4 != null)
					Assert.Contains(c.Item4, body);

				if (c.Item3)
				{
					args = c.Item1();
					Assert.Equal(DialogResult.Cancel, ShowDialog(args, dialog => Find<Button>(dialog, "btn_Cancel").PerformClick()));
				}
			}

			// The views without buttons, and the login dialog, whose Ok starts a login, end when
			// they are closed.
			foreach (PrivaTixDialogArgs args in new PrivaTixDialogArgs[] { new PrivaTixDialogArgs { DialogType = PrivaTixViewType.ShuttleDriveProgressView }, new PrivaTixDialogArgs { DialogType = PrivaTixViewType.ClientNotificationView }, new PrivaTixDialogArgs { DialogType = PrivaTixViewType.Login }, new ClientStatusViewArgs() })
			{
				Assert.Equal(DialogResult.Cancel, ShowDialog(args, dialog => dialog.Close()));
			}
		}

		[Fact]
		public void LoginDialog_RaisesLoginWithWhatWasTyped_ShowsFailures_AndCancelCanKeepItOpen()
		{
			var args = new PrivaTixDialogArgs { DialogType = PrivaTixViewType.Login };
			var dialog = (LoginDialog)UI.CreateView(args);
			LoginEventArgs login = null;
			dialog.Login += (s, e) =>
			{
				login = e;
				// As the controller does, from the worker thread that raised Login.
				dialog.LoginFailed(smsFaultType.AuthenticationFailed);
			};
			bool keepOpen = true;
			int cancels = 0;
			dialog.Cancel += (s, e) => { cancels++; e.Cancel = keepOpen; };
			dialog.InvokeShow();

			Find<TextBox>(dialog, "input_UserName").Text = "user@example.org";
			Find<TextBox>(dialog, "input_Password").Text = "secret";
			Find<Button>(dialog, "btn_Ok").PerformClick();
			Label status = Find<Label>(dialog, "lbl_Status");
			Pump(() => status.Text.Contains("incorrect"));
			Assert.Equal("user@example.org", login.UserName);
			Assert.Equal("secret", login.Password);
			Assert.Contains("incorrect", status.Text);
			Assert.True(Find<Button>(dialog, "btn_Ok").Enabled);

			dialog.CommunicationError(new TimeoutException());
			Assert.Contains("Unable to contact the server", status.Text);

			dialog.Close();
			Assert.Equal(1, cancels);
			Assert.False(dialog.IsDisposed);
			Assert.True(dialog.Visible);

			keepOpen = false;
			Find<Button>(dialog, "btn_Cancel").PerformClick();
			Pump(() => !dialog.Visible);
			Assert.Equal(2, cancels);
			Assert.False(dialog.Visible);
		}

		[Fact]
		public void BillingInfo_IsCompleteForAValidCardAndAddress_AndIncompleteWhenAFieldIsEmptied()
		{
			var form = new Form();
			var billing = new BillingInfoControl();
			form.Controls.Add(billing);
			form.Show();
			int complete = 0, incomplete = 0;
			billing.InputComplete += (s, e) => complete++;
			billing.InputIncomplete += (s, e) => incomplete++;

			Find<ComboBox>(billing, "input_CardType").SelectedItem = "American Express";
			Find<ComboBox>(billing, "input_CardExpirationMonth").SelectedItem = "12";
			Find<ComboBox>(billing, "input_CardExpirationYear").SelectedItem = "2019";
			Type(billing, "input_CardNumber", "341111111111111");
			Type(billing, "input_CardCvv", "1234");
			Type(billing, "input_FirstName", "Ada");
			Type(billing, "input_LastName", "Lovelace");
			Type(billing, "input_Address1", "1 Main St");
			Type(billing, "input_Zip", "12345");
			Pump(() => complete > 0);
			Assert.True(complete > 0);

			billingInfoType info = billing.GetBillingInfo();
			Assert.Equal(creditCardType.American_Express, info.creditCardInfo.type);
			Assert.Equal("341111111111111", info.creditCardInfo.ccnum);
			Assert.Equal("1234", info.creditCardInfo.cvv);
			Assert.Equal(12, info.creditCardInfo.expMonth);
			Assert.Equal(2019, info.creditCardInfo.expYear);
			Assert.Equal("Ada", info.billingAddress.firstName);
			Assert.Equal("1 Main St", info.billingAddress.address1);
			Assert.Equal("12345", info.billingAddress.zip);

			// A required address field emptied makes the whole entry incomplete.
			incomplete = 0;
			Type(billing, "input_LastName", "");
			Pump(() => incomplete > 0);
			Assert.True(incomplete > 0);

			// So does a card number that is not one.
			Type(billing, "input_LastName", "Lovelace");
			Pump(() => complete > 1);
			incomplete = 0;
			Type(billing, "input_CardNumber", "3411");
			Pump(() => incomplete > 0);
			Assert.True(incomplete > 0);
			form.Dispose();
		}
	}
}
