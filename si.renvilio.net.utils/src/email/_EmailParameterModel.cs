/*
 * Dispatch interface for a code and value string pair, the type that messageParamaterAdd accepts.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.email
{
    [Guid("79E4A389-F3E6-4E3B-846C-3F1FD0856F93")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _EmailParameterModel
    {
        [DispId(1)]
        string code { get; set; }

        [DispId(2)]
        string value { get; set; }
    }
}
