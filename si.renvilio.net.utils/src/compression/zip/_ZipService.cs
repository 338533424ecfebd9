/*
 * Dispatch interface for stateful zip handling in two halves. The OutZip members create an archive
 * at a compression level, with an optional password, then add files to it and save it. The InZip
 * members open an archive from a file, list its directories and files, extract all entries or one
 * entry to disk, and close it. Because no member after the create or open step takes an archive
 * argument, calls must follow that order on the same object.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.compression.zip
{
    [Guid("AE9D05F0-19C9-4CA5-999E-D3570B416A69")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _ZipService
    {
        [DispId(100)]
        bool OutZipCreate(int zipLevel);

        [DispId(110)]
        bool OutZipCreateWithPassword(int zipLevel, string password);

        [DispId(120)]
        string OutZipAddFile(string rootPath, string relativePath, string fileName);

        [DispId(130)]
        string OutZipSaveToFile(string path, string file);

        [DispId(200)]
        bool InZipOpenFromFile(string path, string file);

        [DispId(210)]
        bool InZipOpenFromFileWithPassword(string path, string file, string password);

        [DispId(220)]
        string[] InZipArrayDirectories();

        [DispId(230)]
        string[] InZipArrayFiles();

        [DispId(240)]
        string[] InZipArrayExtractAllDisk(string rootPath);

        [DispId(250)]
        string InZipExtractFileToDisk(string rootPath, string zipFileName);

        [DispId(260)]
        bool InZipClose();
    }
}
