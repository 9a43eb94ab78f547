using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LantaZo;
using ValtaTra;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The per-drive model on a drive stand-in; the device is registered at the service's
	/// stand-in (stubs/start).
	/// </summary>
	[Collection(TestEnvironment.Database)]
	public class DeviceModelTests : IDisposable
	{
		private readonly string Account;
		private readonly char Drive;

		public DeviceModelTests()
		{
			Account = TestEnvironment.SignIn().AccountUUID;
			Drive = TestEnvironment.CreateDrive();
			Directory.CreateDirectory(Drive + ":/Docs/Work");
			File.WriteAllText(Drive + ":/Docs/a.txt", "a");
		}

		public void Dispose()
		{
			DeviceEntities.DeleteModel(Drive, Account);
			TestEnvironment.DeleteDrive(Drive);
		}

		private string CreateDevice()
		{
			using (DeviceEntities context = DeviceEntities.CreateNewDevice(Account, Drive, LantaZo.sms.deviceType.WINDOWS_FIXED))
				return context.device.Single().device_id;
		}

		[Fact]
		public void CreateNewDevice_MakesTheDrivesModel_AndDeleteModelRemovesIt()
		{
			Assert.False(DeviceEntities.ModelExists(Drive, Account));
			Assert.True(DeviceEntities.OkToCreateNewDevice(Account, Drive));
			string deviceId = CreateDevice();

			Assert.True(DeviceEntities.ModelExists(Drive, Account));
			using (DeviceEntities context = DeviceEntities.ConnectToModel(deviceId, Account))
			{
				Assert.Equal(Drive + ":\\", context.device.Single().mount_point);
				LantaZo.file root = LantaZo.file.GetFromAbsolutePath(Drive + ":", context, false);
				Assert.Equal(Drive + ":", root.AbsolutePath);
				Assert.Equal(deviceId, root.DeviceUUID);
			}
			Assert.False(DeviceEntities.OkToCreateNewDevice(Guid.NewGuid().ToString(), Drive));

			Assert.True(DeviceEntities.DeleteModel(Drive, Account));
			Assert.False(DeviceEntities.ModelExists(Drive, Account));
			Assert.Throws<FileNotFoundException>(() => DeviceEntities.ConnectToModel(deviceId, Account));
		}

		[Fact]
		public void UpdateFscr_StoresTheRules_AndFscrGetAndIsFolderIncludedAnswerByThem()
		{
			CreateDevice();
			// Newest rule first, as BackupRuleSelectionController numbers them.
			var rules = new[]
			{
				new LantaZo.sms.fscr { fscrId = "work", backupRoot = "/Docs/Work", pathFilter = "^/.*", exclude = true, notHidden = true, order = 100 },
				new LantaZo.sms.fscr { fscrId = "deep", backupRoot = "/Other/Deep", pathFilter = "^/.*", order = 101 },
				new LantaZo.sms.fscr { fscrId = "docs", backupRoot = "/Docs", pathFilter = "^/.*", order = 102 },
			};
			DeviceEntities.UpdateModel(Drive, Account, context => Assert.True(context.UpdateFscr(rules)));

			using (DeviceEntities context = DeviceEntities.ConnectToModel(Drive, Account))
			{
				Assert.Equal(false, context.fscr.Single(f => f.fscr_id == "work").hidden);
				Assert.Equal("docs", context.Fscr_Get(Drive + ":\\Docs\\a.txt").fscr_id);
				Assert.Equal("work", context.Fscr_Get(Drive + ":\\Docs\\Work\\b.txt").fscr_id);
				Assert.Null(context.Fscr_Get(Drive + ":\\c.txt"));

				var fscrs = context.fscr.OrderBy(f => f.order).Where(f => !f.is_fcr).ToList();
				Assert.True(context.IsFolderIncluded(Drive + ":\\Docs", fscrs));
				Assert.False(context.IsFolderIncluded(Drive + ":\\Docs\\Work", fscrs));
				Assert.True(context.IsFolderIncluded(Drive + ":\\Other", fscrs));
				Assert.False(context.IsFolderIncluded(Drive + ":\\Temp", fscrs));

				// The included root gets its folder entry, so the scan reaches it.
				Assert.True(LantaZo.file.GetFromAbsolutePath(Drive + ":\\Docs", context, false).is_folder);
			}
		}

		[Fact]
		public void BackupRules_CountOnlyTheIncludedFolders_AndUncheckAllClearsEveryRoot()
		{
			// Sizes from the device's model; the rules now include /Docs alone, so /Pics adds nothing.
			var view = new BackupRuleSelectionControl();
			var rules = new PrideDex.BackupRuleSelectionController(view);
			decimal size = -1;
			rules.BackupSelectionChanged += (s, e) => size = e.Size;
			var cache = new BriroLix.CacheEntriesCollection(new Dictionary<string, decimal?> { { Drive + ":\\Docs", 5M }, { Drive + ":\\Pics", 7M } });
			rules.Initialize(Drive, new[] { new LantaZo.sms.fscr { backupRoot = "/Docs", pathFilter = "^/.*" } }, cache);
			rules.StopFolderSizeCalculation();
			Assert.Equal(5M, size);

			var tree = new CustomTreeView();
			TreeNode[] roots = { tree.Nodes.Add("E:"), tree.Nodes.Add("F:") };
			foreach (TreeNode root in roots)
				tree.SetNodeState(root, new CustomTreeView.NodeState(root) { CheckState = CustomTreeView.NodeCheckState.Included });
			tree.UncheckAll();
			Assert.All(roots, root => Assert.Equal(CustomTreeView.NodeCheckState.NotIncluded, tree.GetNodeState(root).CheckState));
		}
	}
}
