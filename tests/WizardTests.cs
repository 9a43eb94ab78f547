using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LantaZo.sms;
using ValtaTra;
using Xunit;

namespace Tests
{
	[Collection("Views"), UiThread]
	public class WizardTests : IDisposable
	{
		private readonly ClientStatusView View;
		private readonly DeviceSetupWizard Wizard;

		/// <summary>
		/// The wizard as the status window builds it, on its shown settings page.
		/// </summary>
		public WizardTests()
		{
			View = new ClientStatusView(new ClientStatusViewArgs());
			DeviceSetupWizard created = null;
			View.DeviceSetupWizardCreated += (s, e) => created = e.deviceSetupWizard;
			View.Initialize();
			View.CurrentTab = ClientStatusView.ClientStatusTab.Settings;
			View.Show();
			Wizard = created;
		}

		public void Dispose()
		{
			View.Dispose();
		}

		internal static void PumpUntil(Func<bool> done, int milliseconds = 5000)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done() && watch.ElapsedMilliseconds < milliseconds)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		internal static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		private List<DeviceInfoControl> Rows()
		{
			return Find<Control>(Wizard, "deviceInfoList").Controls.OfType<DeviceInfoControl>().ToList();
		}

		[Fact]
		public void DeviceList_ShowsOneRowPerDevice_AndSetupRaisesBackupSettingsWithTheRow()
		{
			var drive = new DeviceInfoArgs { DriveLetter = 'E', DeviceName = "E:\\", DeviceType = PrivaTixDeviceType.WINDOWS_FIXED, DeviceStatus = PrivaTixDeviceStatus.Unmonitored, ShowBackupRules = true, OkToAddDrive = true };
			var remote = new DeviceInfoArgs { DeviceUUID = "d1", DeviceName = "Laptop", DeviceType = PrivaTixDeviceType.WINDOWS_SYSTEM, DeviceStatus = PrivaTixDeviceStatus.RemoteOnly, ShowBackupRules = true };
			Wizard.CurrentPanel = DeviceSetupWizard.Panels.DeviceList;
			Wizard.SetDeviceList(new List<DeviceInfoArgs> { drive, remote });
			Assert.Equal(2, Rows().Count);

			Wizard.RefreshDevice(new DeviceInfoArgs { DriveLetter = 'F', DeviceName = "F:\\", DeviceType = PrivaTixDeviceType.WINDOWS_REMOVABLE, DeviceStatus = PrivaTixDeviceStatus.Unmonitored, ShowBackupRules = true });
			Assert.Equal(3, Rows().Count);
			Wizard.RemoveDevice(remote);
			Assert.DoesNotContain(Rows(), r => r.DeviceInfo == remote);
			Assert.Equal(2, Rows().Count);

			// The handler runs on a worker; its failure comes back through Error once the worker is done.
			object sender = null;
			Exception failure = null;
			Wizard.Error += (s, e) => failure = e.Error;
			Wizard.Device_BackupSettings += (s, e) => { sender = s; throw new InvalidOperationException("settings"); };
			DeviceInfoControl row = Rows().Single(r => r.DeviceInfo == drive);
			row.Controls.OfType<Button>().Single(b => b.Text == "Setup").PerformClick();
			PumpUntil(() => failure != null);
			Assert.Same(row, sender);
			Assert.Equal("settings", failure.Message);
			Assert.Equal(PrivaTixDeviceStatus.New, drive.NewDeviceStatus);

			// Reset drops the pending selection and keeps the saved one; a new list disposes the old rows.
			drive.DeviceSelectedByteCount = 5;
			drive.NewDeviceSelectedByteCount = 7;
			Wizard.ResetDevices();
			Assert.Equal(5M, drive.DeviceSelectedByteCount);
			Assert.Null(drive.NewDeviceSelectedByteCount);
			Wizard.SetDeviceList(new List<DeviceInfoArgs> { drive });
			Assert.True(row.IsDisposed);
		}

		[Fact]
		public void CurrentPanel_ShowsThePageOfEachPanel()
		{
			Control pages = Find<Control>(Wizard, "pnl_Pages");
			foreach (DeviceSetupWizard.Panels panel in Enum.GetValues(typeof(DeviceSetupWizard.Panels)))
			{
				Wizard.CurrentPanel = panel;
				Assert.Equal("pnl_" + panel, pages.Controls.Cast<Control>().Single(c => c.Visible).Name);
			}
		}

		[Fact]
		public void NextAndCancel_AreRaisedOnlyWhenEnabled_AndHandlerFailuresComeBackThroughError()
		{
			var failures = new List<string>();
			Wizard.Error += (s, e) => failures.Add(e.Error.Message);
			Wizard.Next += (s, e) => { throw new InvalidOperationException("next"); };
			Wizard.Cancel += (s, e) => { throw new InvalidOperationException("cancel"); };
			Button btnNext = Find<Button>(Wizard, "btn_Next"), btnCancel = Find<Button>(Wizard, "btn_Cancel");

			Wizard.NextEnabled = false;
			Wizard.CancelEnabled = false;
			btnNext.PerformClick();
			btnCancel.PerformClick();
			PumpUntil(() => false, 300);
			Assert.Empty(failures);

			Wizard.NextEnabled = true;
			btnNext.PerformClick();
			PumpUntil(() => failures.Count == 1);
			Wizard.CancelEnabled = true;
			btnCancel.PerformClick();
			PumpUntil(() => failures.Count == 2);
			Assert.Equal(new[] { "next", "cancel" }, failures);
		}

		/// <summary>
		/// Enters a Visa card and a billing address with zip 12345, as a user would.
		/// </summary>
		internal static void EnterCard(BillingInfoControl billingControl)
		{
			Find<TextBox>(billingControl, "input_CardNumber").Text = "4111111111111111";
			Find<TextBox>(billingControl, "input_CardCvv").Text = "123";
			Find<ComboBox>(billingControl, "input_CardType").SelectedItem = "Visa";
			Find<ComboBox>(billingControl, "input_CardExpirationMonth").SelectedItem = "7";
			Find<ComboBox>(billingControl, "input_CardExpirationYear").SelectedItem = "2019";
			Find<AddressControl>(billingControl, "input_Address").SetAddressInfo(new addressType { firstName = "Ann", lastName = "Lee", zip = "12345" });
		}

		[Fact]
		public void BillingAndShippingPages_ReportTheEnteredInfo_OrNullWhenIncomplete()
		{
			var billing = new List<billingInfoType>();
			Wizard.BillingInfo_Changed += (s, e) => billing.Add(e.NewBillingInfo);
			Wizard.CurrentPanel = DeviceSetupWizard.Panels.EnterBillingInfo;
			BillingInfoControl billingControl = Find<BillingInfoControl>(Wizard, "ctl_EnterBillingInfo_BillingInfo");
			EnterCard(billingControl);
			billingInfoType entered = billing.Last();
			Assert.Equal("4111111111111111", entered.creditCardInfo.ccnum);
			Assert.Equal(creditCardType.Visa, entered.creditCardInfo.type);
			Assert.Equal("12345", entered.billingAddress.zip);

			Find<TextBox>(billingControl, "input_CardNumber").Text = "";
			billingControl.ValidateInput();
			Assert.Null(billing.Last());

			var shipping = new List<addressType>();
			Wizard.ShippingInfo_Changed += (s, e) => shipping.Add(e.NewShippingInfo);
			Wizard.CurrentPanel = DeviceSetupWizard.Panels.EnterShuttleInfo;
			Wizard.SetShippingInfo(new addressType { firstName = "Ann", lastName = "Lee", address1 = "1 Main St", city = "Springfield", state = "IL", zip = "62701" });
			Assert.Equal("Springfield", shipping.Last().city);
			// A shipping address needs its street.
			AddressControl shippingControl = Find<AddressControl>(Wizard, "ctl_EnterShuttleInfo_Address");
			Find<TextBox>(shippingControl, "input_Address1").Text = "";
			Wizard.SetShippingInfo(shippingControl.GetAddressInfo());
			Assert.Null(shipping.Last());
		}

		/// <summary>
		/// True when the control lies whole inside each of its parents up to the page.
		/// </summary>
		private static bool LiesWithin(Control page, Control control)
		{
			for (Control c = control; c != page; c = c.Parent)
			{
				if (!c.Parent.ClientRectangle.Contains(c.Bounds))
					return false;
			}
			return true;
		}

		[Fact]
		public void DeviceRowButtons_AndBillingAndShippingFields_LieWithinTheirPages()
		{
			Wizard.CurrentPanel = DeviceSetupWizard.Panels.DeviceList;
			Wizard.SetDeviceList(new List<DeviceInfoArgs> { new DeviceInfoArgs { DriveLetter = '/', DeviceName = "/:\\", DeviceType = PrivaTixDeviceType.WINDOWS_FIXED, DeviceStatus = PrivaTixDeviceStatus.Local, ShowBackupRules = true } });
			DeviceInfoControl row = Rows().Single();
			Assert.True(LiesWithin(Find<Control>(Wizard, "pnl_DeviceList"), Find<Control>(row, "btn_ChangeSettings")));
			Assert.True(LiesWithin(Find<Control>(Wizard, "pnl_DeviceList"), Find<Control>(row, "lbl_RemoveDevice")));

			BillingInfoControl billing = Find<BillingInfoControl>(Wizard, "ctl_EnterBillingInfo_BillingInfo");
			foreach (string field in new[] { "input_Phone", "label12", "input_CardExpirationYear" })
				Assert.True(LiesWithin(Find<Control>(Wizard, "pnl_EnterBillingInfo"), Find<Control>(billing, field)), field);
			Assert.True(LiesWithin(Find<Control>(Wizard, "pnl_EnterShuttleInfo"), Find<Control>(Find<Control>(Wizard, "ctl_EnterShuttleInfo_Address"), "input_Phone")));
		}

		[Fact]
		public void DecliningTheShuttleDrive_RaisesShuttleDriveSelectedWithCancel()
		{
			var answers = new List<bool>();
			Wizard.ShuttleDriveSelected += (s, e) => answers.Add(e.Cancel);
			Wizard.CurrentPanel = DeviceSetupWizard.Panels.PromptForShuttle;
			Find<RadioButton>(Wizard, "rb_PromptForShuttle_No").PerformClick();
			Find<RadioButton>(Wizard, "rb_PromptForShuttle_Yes").PerformClick();
			Assert.Equal(new[] { true, false }, answers);
		}
	}
}
