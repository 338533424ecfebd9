/*
 * Dispatch interface implemented by SifrantDrzavModel, exposing code, code3 and name as strings.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [Guid("9CA0018E-E511-498D-9210-50240CE5F417")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _SifrantDrzavModel
    {
        [DispId(10)]
        string code { get; set; }

        [DispId(20)]
        string code3 { get; set; }

        [DispId(30)]
        string name{ get; set; }
    }
}
