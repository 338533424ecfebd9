// Zips the files named on the command line with ZipService, then lists the archive back.
using System;
using System.IO;
using si.renvilio.net.utils.compression.zip;

class Program
{
	static void Main(string[] args)
	{
		ZipService zip = new ZipService();
		zip.OutZipCreate(6);
		foreach (string file in args)
			Console.WriteLine("dodano: " + zip.OutZipAddFile(Path.GetDirectoryName(Path.GetFullPath(file)), "", Path.GetFileName(file)));
		string archive = zip.OutZipSaveToFile(Directory.GetCurrentDirectory(), "example.zip");
		Console.WriteLine("arhiv: " + archive);
		zip.InZipOpenFromFile(Directory.GetCurrentDirectory(), "example.zip");
		foreach (string entry in zip.InZipArrayFiles()) Console.WriteLine("  " + entry);
		zip.InZipClose();
	}
}
