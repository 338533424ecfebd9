/*
 * Dispatch interface for writing text files with chosen encodings, where code pages are passed as
 * strings. The Save methods write data to a file, the SaveAs variants read fileIn and write
 * fileOut, and the Vb6 pair reads and writes UTF-8 text.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.disk
{
    [Guid("F3208998-995F-46E2-B329-9F3C5875B92F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _FileUtils
    {
        [DispId(10)]
        bool FileSaveWithSrcEncoding(string file, string data, string srcCP);

        /// <summary>
        /// The SrcDstEncoding variants add a dstCP argument, while the shorter forms take only
        /// srcCP.
        /// </summary>
        [DispId(11)]
        bool FileSaveWithSrcDstEncoding(string file, string data, string srcCP, string dstCP);

        [DispId(20)]
        bool FileSaveAsWithSrcEncoding(string fileIn, string fileOut, string srcCP);

        [DispId(21)]
        bool FileSaveAsWithSrcDstEncoding(string fileIn, string fileOut, string srcCP, string dstCP);

        [DispId(100)]
        string FileReadUtf8Vb6(string file);

        [DispId(110)]
        bool FileWriteUtf8Vb6(string file, string data);
    }
}
