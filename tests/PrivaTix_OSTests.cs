using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PrivaTix_OS;
using Xunit;

namespace Tests
{
	public class PrivaTix_OSTests
	{
		[Fact]
		public void DeviceStream_ReadsAndWritesSectorsOfAnImageAtAnOffset()
		{
			string image = Path.GetTempFileName();
			File.WriteAllBytes(image, Enumerable.Repeat((byte)0xEE, 8 * 512).ToArray());
			byte[] data = Enumerable.Range(0, 2 * 512).Select(i => (byte)i).ToArray();
			try
			{
				using (DeviceStream device = new DeviceStream(image))
				{
					Assert.Equal(8 * 512L, device.Length);
					device.Seek(2 * device.SectorSize, SeekOrigin.Begin);
					device.Write(data, 0, data.Length);
					// A write of a few bytes inside a sector keeps the rest of that sector.
					device.Seek(5 * device.SectorSize + 44, SeekOrigin.Begin);
					device.Write(new byte[] { 0x30, 0x31 }, 0, 2);
					Assert.Equal(5 * 512L + 46, device.Position);
					device.Flush();
				}

				byte[] back = new byte[data.Length];
				using (DeviceStream device = new DeviceStream(image))
				{
					device.Seek(2 * 512, SeekOrigin.Begin);
					Assert.Equal(back.Length, device.Read(back, 0, back.Length));
				}
				Assert.Equal(data, back);

				byte[] file = File.ReadAllBytes(image);
				Assert.Equal(8 * 512, file.Length);
				Assert.Equal(0xEE, file[2 * 512 - 1]);
				Assert.Equal(0xEE, file[4 * 512]);
				Assert.Equal(new byte[] { 0xEE, 0x30, 0x31, 0xEE }, file.Skip(5 * 512 + 43).Take(4));
			}
			finally
			{
				File.Delete(image);
			}
		}

		[Fact]
		public void RsyncWrapper_CreateDelta_PatchesTheOldFileIntoTheNewOne()
		{
			string dir = Path.Combine(Path.GetTempPath(), "RsyncTests-" + Guid.NewGuid());
			Directory.CreateDirectory(dir);
			string oldFile = Path.Combine(dir, "old"), newFile = Path.Combine(dir, "new"), signature = Path.Combine(dir, "sig"), patched = Path.Combine(dir, "patched");
			string delta = RsyncWrapper.GetDeltaFilename(Guid.NewGuid().ToString());
			byte[] oldBytes = new byte[300000];
			new Random(1).NextBytes(oldBytes);
			byte[] newBytes = oldBytes.Take(100000).Concat(new byte[] { 1, 2, 3 }).Concat(oldBytes.Skip(150000)).ToArray();
			File.WriteAllBytes(oldFile, oldBytes);
			File.WriteAllBytes(newFile, newBytes);
			try
			{
				Rdiff("signature", oldFile, signature);
				RsyncWrapper.CreateDelta(signature, newFile, delta);
				Rdiff("patch", oldFile, delta, patched);

				Assert.Equal(newBytes, File.ReadAllBytes(patched));
				Assert.True(new FileInfo(delta).Length < newBytes.Length / 10);
			}
			finally
			{
				Directory.Delete(dir, true);
				File.Delete(delta);
			}
		}

		private static void Rdiff(params string[] args)
		{
			using (Process p = Process.Start(new ProcessStartInfo("rdiff", string.Join(" ", args.Select(a => "\"" + a + "\""))) { UseShellExecute = false }))
			{
				p.WaitForExit();
				Assert.Equal(0, p.ExitCode);
			}
		}
	}
}
