/*
 * Dispatch interface with one member, which takes an input file name and an output file name and
 * returns a bool.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.eslog
{
    [Guid("BBBA4FC9-3A4E-40D3-BDB9-DF15FDD87DC0")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _EslogConverterService
    {
        [DispId(10)]
        bool ConvertESlog16FileTo20File(String eslog16FileName, String eslog20FileName);
    }
}
