using System;
using System.IO;
using System.Linq;
using Win32.Kernel32;
using Xunit;

namespace Tests
{
	public class Win32Tests
	{
		[Fact]
		public void GetDirectoryInfo_And_GetFileInfo_DescribeAFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "Win32Tests-" + Guid.NewGuid());
			string file = Path.Combine(dir, "a.bin");
			DateTime modified = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Local);
			Directory.CreateDirectory(Path.Combine(dir, "sub"));
			File.WriteAllBytes(file, new byte[1234]);
			File.SetLastWriteTime(file, modified);
			try
			{
				var list = ConvenienceMethods.GetDirectoryInfo(dir).OrderBy(f => f.Name).ToList();
				Assert.Equal(new[] { "a.bin", "sub" }, list.Select(f => f.Name));
				Assert.Equal(1234UL, list[0].Length);
				Assert.Equal((FileAttributes)0, list[0].Attributes & FileAttributes.Directory);
				Assert.Equal(FileAttributes.Directory, list[1].Attributes & FileAttributes.Directory);
				// Callers send ModifyTime.ToUniversalTime() to the server.
				Assert.Equal(modified.ToUniversalTime(), list[0].ModifyTime.ToUniversalTime());

				// Callers join paths with backslashes, as on Windows.
				MMFileInfo info = ConvenienceMethods.GetFileInfo(dir + "\\a.bin");
				Assert.Equal("a.bin", info.Name);
				Assert.Equal(modified, info.ModifyTime);
				Assert.Equal(FileAttributes.Directory, ConvenienceMethods.GetFileInfo(Path.Combine(dir, "sub")).Attributes & FileAttributes.Directory);

				Assert.Throws<FileNotFoundException>(() => ConvenienceMethods.GetFileInfo(Path.Combine(dir, "missing")));
				Assert.Throws<FileNotFoundException>(() => ConvenienceMethods.GetDirectoryInfo(Path.Combine(dir, "missing")));
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}
	}
}
