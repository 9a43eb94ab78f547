using System;
using System.Windows.Forms;
using ValtaTra;
using Xunit;
using Tab = ValtaTra.ClientStatusView.ClientStatusTab;

namespace Tests
{
	[Collection("Views"), UiThread]
	public class StatusViewTests
	{
		[Fact]
		public void OpensThroughUserInterface_AndInitializeHostsTheWizard()
		{
			using (var ui = new UserInterface(false))
			{
				var view = ui.CreateView(new ClientStatusViewArgs()) as ClientStatusView;
				Assert.NotNull(view);

				DeviceSetupWizard wizard = null;
				int created = 0;
				view.DeviceSetupWizardCreated += (s, e) => { wizard = e.deviceSetupWizard; created++; };
				view.InvokeShow();
				view.Initialize();
				view.Initialize();
				view.CurrentTab = Tab.STATUS;
				Assert.Equal(1, created);
				Assert.Same(view, wizard.FindForm());
				Assert.True(wizard.Visible);
				view.Dispose();
			}
		}

		[Fact]
		public void Updates_ShowTheValuesGiven_AndSaveRaisesTheEditedSettings()
		{
			using (var view = new ClientStatusView())
			{
				view.Show();
				view.InvokeUpdateAccount(new AccountInfoArgs { FirstName = "Ann", LastName = "Lee", Email = "ann@example.org", PlanSizeGB = 50 });
				string account = WizardTests.Find<Label>(view, "lbl_Account_Values").Text;
				Assert.Contains("Ann Lee", account);
				Assert.Contains("ann@example.org", account);
				Assert.Contains("50 GB", account);

				view.InvokeUpdateDataStatus(new DataStatusArgs { DataTotal = 1536, CountTotal = 2500, DeviceScanInProgress = true });
				Assert.StartsWith("1.5 KB", WizardTests.Find<Label>(view, "lbl_Data_Sizes").Text);
				Assert.StartsWith("2.5 thousand files", WizardTests.Find<Label>(view, "lbl_Data_Counts").Text);

				view.InvokeUpdateSettings(new SettingStatusArgs { BandwidthUtilization_Active = 25, BandwidthUtilization_Idle = 75, IdleTimeout = 10, DisableSleep = true });
				var active = WizardTests.Find<NumericUpDown>(view, "num_Bandwidth_Active");
				Assert.Equal(25, active.Value);
				Assert.Equal(75, WizardTests.Find<NumericUpDown>(view, "num_Bandwidth_Idle").Value);
				Assert.Equal(10, WizardTests.Find<NumericUpDown>(view, "num_Bandwidth_IdleTimeout").Value);
				Assert.True(WizardTests.Find<CheckBox>(view, "chk_Bandwidth_DisableSleep").Checked);

				SettingStatusArgs saved = null;
				view.SaveSettingInfo += (s, e) => saved = e;
				view.CurrentTab = Tab.Bandwidth;
				active.Value = 40;
				WizardTests.Find<CheckBox>(view, "chk_Bandwidth_DisableSleep").Checked = false;
				WizardTests.Find<Button>(view, "btn_Bandwidth_Save").PerformClick();
				Assert.Equal(40, saved.BandwidthUtilization_Active);
				Assert.Equal(75, saved.BandwidthUtilization_Idle);
				Assert.Equal(10, saved.IdleTimeout);
				Assert.False(saved.DisableSleep);
			}
		}

		[Fact]
		public void Formatting_ChangesUnitAtEachBoundary()
		{
			Assert.EndsWith(" bytes", ClientStatusView.FormatSizeHumanReadable(1023));
			Assert.EndsWith(" KB", ClientStatusView.FormatSizeHumanReadable(1024));
			Assert.EndsWith(" KB", ClientStatusView.FormatSizeHumanReadable(1024 * 1024 - 1));
			Assert.EndsWith(" MB", ClientStatusView.FormatSizeHumanReadable(1024 * 1024));
			Assert.EndsWith(" GB", ClientStatusView.FormatSizeHumanReadable(1024m * 1024 * 1024));
			Assert.EndsWith(" TB", ClientStatusView.FormatSizeHumanReadable(1024m * 1024 * 1024 * 1024 * 1024));
			Assert.Equal("999", ClientStatusView.FormatCountHumanReadable(999));
			Assert.EndsWith(" thousand", ClientStatusView.FormatCountHumanReadable(1000));
			Assert.EndsWith(" million", ClientStatusView.FormatCountHumanReadable(1000000));
			Assert.EndsWith(" billion", ClientStatusView.FormatCountHumanReadable(1000000000));
		}

		[Fact]
		public void CancelledChangeTabRequest_KeepsTheTab()
		{
			using (var view = new ClientStatusView())
			{
				view.Show();
				bool cancel = true;
				int dataRequests = 0;
				view.ChangeTabRequested += (s, e) => e.Cancel = cancel;
				view.RefreshDataInfo += (s, e) => dataRequests++;
				Button dataItem = WizardTests.Find<Button>(view, "btn_Menu_Data");

				dataItem.PerformClick();
				Assert.Equal(Tab.Account, view.CurrentTab);
				Assert.True(WizardTests.Find<Panel>(view, "pnl_Account").Visible);

				cancel = false;
				dataItem.PerformClick();
				Assert.Equal(Tab.Data, view.CurrentTab);
				Assert.True(WizardTests.Find<Panel>(view, "pnl_Data").Visible);
				Assert.Equal(1, dataRequests);
			}
		}
	}
}
