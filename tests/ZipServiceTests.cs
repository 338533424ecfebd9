/*
 * Checks ZipService building archives from files and streams and saving them to a file or a
 * stream. It also covers listing and extracting, password handling, the refusal of entries that
 * would leave the target folder, and the embedded-assembly loader.
 */
using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using si.renvilio.net.utils.compression.zip;
using si.renvilio.net.utils.other;
using Xunit;

namespace Backend.Tests
{
	public class ZipServiceTests
	{
		[Fact]
		public void BuildsFromFilesAndStreamsThenListsAndExtracts()
		{
			using (TempDir dir = new TempDir())
			{
				Directory.CreateDirectory(dir.File("src/sub"));
				File.WriteAllText(dir.File("src/a.txt"), "prva");
				File.WriteAllText(dir.File("src/sub/b.txt"), "druga");

				ZipService zip = new ZipService();
				Assert.True(zip.OutZipCreate(6));
				// A second create while an output archive is open returns false.
				Assert.False(zip.OutZipCreate(6));
				// The returned entry name joins folder and file with a /, or is the bare file name
				// when the folder is empty.
				Assert.Equal("a.txt", zip.OutZipAddFile(dir.File("src"), "", "a.txt"));
				Assert.Equal("sub/b.txt", zip.OutZipAddFile(dir.File("src"), "sub", "b.txt"));
				// A file that does not exist yields null and adds nothing, as the listing of three
				// entries shows.
				Assert.Null(zip.OutZipAddFile(dir.File("src"), "", "missing.txt"));
				Assert.Equal("mem/c.txt", zip.OutZipAddStream("mem", "c.txt", new MemoryStream(Encoding.UTF8.GetBytes("tretja"))));
				string file = zip.OutZipSaveToFile(dir.Path, "out.zip");

				Assert.True(zip.InZipOpenFromFile(dir.Path, "out.zip"));
				Assert.Equal(new[] { "a.txt", "sub/b.txt", "mem/c.txt" }, zip.InZipArrayFiles());
				// No directory entries were added, so none are listed, even though b.txt sits
				// under sub.
				Assert.Empty(zip.InZipArrayDirectories());
				// Extraction recreates the sub folder and returns one path per file.
				string[] extracted = zip.InZipArrayExtractAllDisk(dir.File("out"));
				Assert.Equal(3, extracted.Length);
				Assert.Equal("druga", File.ReadAllText(dir.File("out/sub/b.txt")));
				Assert.Equal("tretja", File.ReadAllText(zip.InZipExtractFileToDisk(dir.File("one"), "mem/c.txt")));
				Assert.Null(zip.InZipExtractFileToDisk(dir.File("one"), "none.txt"));
				Assert.Equal("prva", Encoding.UTF8.GetString(zip.InZipExtractFileToStream("a.txt").ToArray()));
				Assert.True(zip.InZipClose());

				// After InZipClose the same service can build again, here at compression level 1
				// and into a stream.
				Assert.True(zip.OutZipCreate(1));
				zip.OutZipAddFile(dir.File("src"), "", "a.txt");
				Stream stream = zip.OutZipSaveToStream();
				Assert.True(zip.InZipOpenFromStream(stream));
				Assert.Equal(new[] { "a.txt" }, zip.InZipArrayFiles());
				zip.InZipClose();
			}
		}

		[Fact]
		public void PasswordArchiveNeedsItsPassword()
		{
			using (TempDir dir = new TempDir())
			{
				File.WriteAllText(dir.File("s.txt"), "skrivnost");
				ZipService zip = new ZipService();
				zip.OutZipCreateWithPassword(6, "geslo");
				zip.OutZipAddFile(dir.Path, "", "s.txt");
				zip.OutZipSaveToFile(dir.Path, "p.zip");

				Assert.True(zip.InZipOpenFromFile(dir.Path, "p.zip"));
				// Opening without the password succeeds, but reading the encrypted entry throws.
				Assert.ThrowsAny<Exception>(() => zip.InZipExtractFileToStream("s.txt"));
				zip.InZipClose();

				// With a password the open itself checks it, so a wrong one returns false.
				Assert.False(zip.InZipOpenFromFileWithPassword(dir.Path, "p.zip", ""));
				Assert.True(zip.InZipOpenFromFileWithPassword(dir.Path, "p.zip", "geslo"));
				Assert.Equal("skrivnost", File.ReadAllText(zip.InZipExtractFileToDisk(dir.File("x"), "s.txt")));
				zip.InZipClose();
			}
		}

		[Fact]
		public void EntriesThatWouldLeaveTheRootAreRefusedAndFoldersListed()
		{
			using (TempDir dir = new TempDir())
			{
				using (ZipOutputStream output = new ZipOutputStream(File.Create(dir.File("evil.zip"))))
				{
					// A directory entry, listed by InZipArrayDirectories rather than as a file.
					output.PutNextEntry(new ZipEntry("mapa/"));
					// An entry whose path climbs out of any extraction root.
					output.PutNextEntry(new ZipEntry("../evil.txt"));
					output.Write(new byte[] { 65 }, 0, 1);
				}
				ZipService zip = new ZipService();
				Assert.True(zip.InZipOpenFromFile(dir.Path, "evil.zip"));
				Assert.Equal(new[] { "mapa/" }, zip.InZipArrayDirectories());
				// Extracting that entry alone gives null and extracting all throws; either way
				// nothing lands in the parent folder.
				Assert.Null(zip.InZipExtractFileToDisk(dir.File("root"), "../evil.txt"));
				Assert.Throws<Exception>(() => zip.InZipArrayExtractAllDisk(dir.File("root")));
				Assert.False(File.Exists(dir.File("evil.txt")));
				zip.InZipClose();
			}
		}

		/// <summary>A loader of this assembly, which embeds Newtonsoft.Json.dll.</summary>
		private class TestsResourceLoader : AssemblyResourceLoaderBase { }

		[Fact]
		public void LoaderInAnotherAssemblyLoadsThatAssemblysDlls()
		{
			// Constructing a subclass in the test assembly registers the DLLs embedded there in
			// the shared assemblyList, keyed by assembly full name.
			new TestsResourceLoader();
			Assert.True(AssemblyResourceLoaderBase.assemblyList.ContainsKey(typeof(Newtonsoft.Json.JsonConvert).Assembly.FullName));
		}
	}
}
