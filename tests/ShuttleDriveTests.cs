using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BriroLix;
using ICSharpCode.SharpZipLib.Tar;
using LantaZo;
using LantaZo.sms;
using ValtaTra;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Loading a ShuttleDrive. A disk image file stands in for the shipped drive: its first
	/// partition entry points at sector 1, which holds the signature ShuttlePartitionSignature
	/// reads ("MMDA0001", the drive's UUID, a two-digit archive count). Needs stubs/start.
	/// </summary>
	[Collection(TestEnvironment.Database)]
	public class ShuttleDriveTests : IDisposable
	{
		private readonly User User;
		private readonly char Drive;
		private readonly string Image = Path.GetTempFileName();

		public ShuttleDriveTests()
		{
			User = TestEnvironment.SignIn();
			Drive = TestEnvironment.CreateDrive();
		}

		public void Dispose()
		{
			TestEnvironment.Admin("{\"action\": \"account\", \"email\": \"" + TestEnvironment.Email + "\", \"paid\": false, \"disabled\": false}");
			DeviceEntities.DeleteModel(Drive, User.AccountUUID);
			TestEnvironment.DeleteDrive(Drive);
			File.Delete(Image);
		}

		private void WriteImage(string driveId)
		{
			using (FileStream image = File.Create(Image))
			{
				image.SetLength(16 << 20);
				image.Seek(454, SeekOrigin.Begin);
				image.Write(BitConverter.GetBytes(1), 0, 4);
				byte[] signature = Encoding.ASCII.GetBytes("MMDA0001" + driveId + "00");
				image.Seek(512, SeekOrigin.Begin);
				image.Write(signature, 0, signature.Length);
			}
		}


		private static string Synchronize(ShuttleDrive drive)
		{
			SynchronizationManager_ShuttleDrive manager = new SynchronizationManager_ShuttleDrive(drive);
			string result = null;
			ManualResetEvent done = new ManualResetEvent(false);
			manager.SynchronizationComplete += (s, e) => { result = "Complete"; done.Set(); };
			manager.SynchronizationFailed += (s, e) => { result = "Failed"; done.Set(); };
			manager.SynchronizeShuttleDrive();
			Assert.True(done.WaitOne(120000));
			return result;
		}

		/// <summary>
		/// A device with two files, for which a ShuttleDrive is ordered as the wizard orders it (a
		/// ShuttleDrive is paid for), and the image of the shipped drive.
		/// </summary>
		private shuttleDriveInfoType Order(out string deviceId)
		{
			Directory.CreateDirectory(Drive + ":/Docs");
			File.WriteAllText(Drive + ":/Docs/a.txt", "first file");
			File.WriteAllBytes(Drive + ":/b.bin", Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray());
			using (DeviceEntities context = DeviceEntities.CreateNewDevice(User.AccountUUID, Drive, deviceType.WINDOWS_FIXED))
			{
				deviceId = context.device.Single().device_id;
				LantaZo.file.GetFromAbsolutePath(Drive + ":\\Docs\\a.txt", context, true);
				LantaZo.file.GetFromAbsolutePath(Drive + ":\\b.bin", context, true);
				context.SaveChanges();
			}

			TestEnvironment.Admin("{\"action\": \"account\", \"email\": \"" + TestEnvironment.Email + "\", \"paid\": true}");
			shuttleDriveInfoType ordered;
			using (smsExternalServiceClient client = smsExternalServiceClient.CreateHttps(User))
			{
				addressType address = new addressType { firstName = "Ann", lastName = "Lee", address1 = "1 Main St", address2 = "Apt 2", city = "Springfield", state = "IL", zip = "62701", country = "US", phone = "555-0100" };
				client.setBillingInfo(new billingInfoType { billingAddress = address, creditCardInfo = new creditCardInfoType { type = creditCardType.Visa, ccnum = "4111111111111111", cvv = "123", expMonth = 12, expYear = 2030 } });
				Assert.True(client.addShuttleDrive(address, new[] { deviceId }));
				string device = deviceId;
				ordered = client.getShuttleDriveList("").Single(d => d.deviceList.Any(v => v.deviceId == device));
			}
			WriteImage(ordered.driveId);

			return ordered;
		}

		[Fact]
		public void IsShuttleDrive_RecognisesTheImage_AndNotAPlainFile()
		{
			string driveId = Guid.NewGuid().ToString();
			WriteImage(driveId);
			Assert.True(ShuttleDrive.IsShuttleDrive(Image));
			Assert.Equal(driveId, ShuttleDrive.GetShuttleDriveId(Image));

			// Its "partition entry" points past its end.
			File.WriteAllText(Image, new string('x', 1000));
			Assert.False(ShuttleDrive.IsShuttleDrive(Image));
		}

		[Fact]
		public void SynchronizeShuttleDrive_WritesTheDevicesFilesEncrypted_AndTheServiceListsTheDeviceLoaded()
		{
			string deviceId;
			shuttleDriveInfoType ordered = Order(out deviceId);

			ShuttleDrive drive = new ShuttleDrive(Image, User);
			int progress = 0;
			drive.ProgressChanged += (s, e) => progress++;
			Assert.Equal("Complete", Synchronize(drive));
			Assert.Equal(2, progress);

			// One archive of type TarAES ("05") and its length; it starts at the data sector with its IV.
			byte[] image = File.ReadAllBytes(Image);
			string header = Encoding.ASCII.GetString(image, 512, 68);
			Assert.Equal("0105", header.Substring(44, 4));
			int length = int.Parse(header.Substring(48, 20));
			byte[] key;
			using (smsExternalServiceClient client = smsExternalServiceClient.CreateHttps(User))
			{
				key = client.addShuttleDriveFile(ordered.shuttleDriveId, deviceId, 1);
				Assert.True(client.getShuttleDriveList("").Single(d => d.shuttleDriveId == ordered.shuttleDriveId).deviceList.Single().deviceLoaded);
			}
			AesManaged aes = new AesManaged { Mode = CipherMode.CBC, Padding = PaddingMode.ISO10126 };
			ICryptoTransform decryptor = aes.CreateDecryptor(key, image.Skip(1024).Take(16).ToArray());
			List<string> names = new List<string>();
			List<string> contents = new List<string>();
			using (TarInputStream tar = new TarInputStream(new CryptoStream(new MemoryStream(image, 1040, length - 16), decryptor, CryptoStreamMode.Read), Encoding.UTF8))
			{
				for (TarEntry entry; (entry = tar.GetNextEntry()) != null; )
				{
					MemoryStream bytes = new MemoryStream();
					tar.CopyEntryContents(bytes);
					names.Add(entry.Name);
					contents.Add(Convert.ToBase64String(bytes.ToArray()));
				}
			}
			Assert.Equal("filemap.db", names.Last());
			Assert.Equal(new[] { File.ReadAllBytes(Drive + ":/Docs/a.txt"), File.ReadAllBytes(Drive + ":/b.bin") }.Select(Convert.ToBase64String).OrderBy(c => c), contents.Take(2).OrderBy(c => c));
		}

		[Fact]
		public void SynchronizeShuttleDrive_LoadsNothingOnADriveTheServiceDoesNotKnow_AndFailsWhenTheServiceRefusesTheAccount()
		{
			WriteImage(Guid.NewGuid().ToString());
			Assert.Equal("Complete", Synchronize(new ShuttleDrive(Image, User)));
			Assert.Equal("00", Encoding.ASCII.GetString(File.ReadAllBytes(Image), 512 + 44, 2));

			TestEnvironment.Admin("{\"action\": \"account\", \"email\": \"" + TestEnvironment.Email + "\", \"disabled\": true}");
			Assert.Equal("Failed", Synchronize(new ShuttleDrive(Image, User)));
		}
	
		[Fact]
		public void ShuttleDriveController_AsksFirst_LoadsTheDrive_AndShowsTheDeviceLoaded()
		{
			string deviceId;
			Order(out deviceId);
			ControllerTests.SignedIn(true);
			using (RunningProgram program = new RunningProgram())
			{
				// As DiskController's handler of an arriving device, off the UI thread.
				new Thread(() => new PrideDex.ShuttleDriveController(Image, User).HandleDevice()).Start();
				ShuttleDriveConnectedDialog connected = program.OpenForm<ShuttleDriveConnectedDialog>();
				program.OnUi(() => { ControllerTests.Find<Button>(connected, "btn_Ok").PerformClick(); return 0; });

				ShuttleDriveLoadedDialog loaded = program.OpenForm<ShuttleDriveLoadedDialog>();
				Assert.Equal(1, program.OnUi(() => loaded.Controls.OfType<DeviceInfoListControl>().Count()));
				using (smsExternalServiceClient client = smsExternalServiceClient.CreateHttps(User))
					Assert.True(client.getShuttleDriveList("").SelectMany(d => d.deviceList).Single(d => d.deviceId == deviceId).deviceLoaded);
				program.OnUi(() => { ControllerTests.Find<Button>(loaded, "btn_Ok").PerformClick(); return 0; });
			}
		}
}
}
