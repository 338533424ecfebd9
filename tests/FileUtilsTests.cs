/*
 * Checks the FileUtils code-page conversions, the read and write helpers named for VB6 with their
 * failure results, and that InfoService reports the process's working directory.
 */
using System.IO;
using System.Linq;
using System.Text;
using si.renvilio.net.utils.disk;
using si.renvilio.net.utils.general;
using Xunit;

namespace Backend.Tests
{
	public class FileUtilsTests
	{
		[Fact]
		public void MovesTextBetweenCodePagesAndReadsWritesForTheOlderProgram()
		{
			using (TempDir dir = new TempDir())
			{
				FileUtils utils = new FileUtils();
				Assert.True(utils.FileSaveWithSrcDstEncoding(dir.File("cp.txt"), "Čaša žita", "utf-8", "windows-1250"));
				// In windows-1250 Č is 0xC8 and š is 0x9A, so these four bytes show the file is in
				// that code page.
				Assert.Equal(new byte[] { 0xC8, 0x61, 0x9A, 0x61 }, File.ReadAllBytes(dir.File("cp.txt")).Take(4));

				Assert.True(utils.FileSaveAsWithSrcEncoding(dir.File("cp.txt"), dir.File("utf.txt"), "windows-1250"));
				Assert.Equal("Čaša žita", File.ReadAllText(dir.File("utf.txt"), Encoding.UTF8));
				Assert.True(utils.FileSaveAsWithSrcDstEncoding(dir.File("utf.txt"), dir.File("852.txt"), "utf-8", "ibm852"));
				Assert.Equal("Čaša žita", File.ReadAllText(dir.File("852.txt"), Encoding.GetEncoding(852)));
				Assert.True(utils.FileSaveWithSrcEncoding(dir.File("s.txt"), "Šola", "windows-1250"));
				Assert.Equal("Šola", File.ReadAllText(dir.File("s.txt"), Encoding.UTF8));

				Assert.True(utils.FileWriteUtf8Vb6(dir.File("vb6.txt"), "Žaba 日"));
				// A character the conversion cannot carry, here the CJK one, is written as a
				// question mark.
				Assert.Equal("Žaba ?", File.ReadAllText(dir.File("vb6.txt"), Encoding.UTF8));
				File.WriteAllText(dir.File("in.txt"), "Čebela 日", new UTF8Encoding(false));
				Assert.Equal("Čebela ?", utils.FileReadUtf8Vb6(dir.File("in.txt")));

				// An unknown code page name gives false and a missing file gives null; neither
				// throws.
				Assert.False(utils.FileSaveWithSrcEncoding(dir.File("x.txt"), "a", "no-such-page"));
				Assert.Null(utils.FileReadUtf8Vb6(dir.File("missing.txt")));
			}
		}

		[Fact]
		public void InfoServiceGivesTheWorkingDirectory()
		{
			string before = Directory.GetCurrentDirectory();
			using (TempDir dir = new TempDir())
			{
				try
				{
					// The working directory belongs to the whole process, so it is restored in
					// finally.
					Directory.SetCurrentDirectory(dir.Path);
					Assert.Equal(Path.GetFullPath(dir.Path), new InfoService().GetCurrentDirectory());
				}
				finally { Directory.SetCurrentDirectory(before); }
			}
		}
	}
}
