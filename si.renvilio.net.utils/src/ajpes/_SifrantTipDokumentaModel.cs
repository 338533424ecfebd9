/*
 * Dispatch interface implemented by SifrantTipDokumentaModel, exposing code and description as
 * strings.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [Guid("28CE0EC2-C127-4536-81A8-EDD9406FEEEA")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _SifrantTipDokumentaModel
    {
        [DispId(10)]
        string code { get; set; }

        [DispId(20)]
        string description { get; set; }
    }
}
