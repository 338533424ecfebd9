/*
 * Dispatch interface for a transformation result: data holds the returned string, isInputValid and
 * success are separate flags, and errorCode and errorMessage carry failure details as strings.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.bizbox
{
    [Guid("65EC0B7D-94BB-497F-A56F-8A07D2B4BD4C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _BizBoxResponseStringModel
    {
        [DispId(10)]
        string data { get; set; }
        [DispId(20)]
        bool isInputValid { get; set; }
        [DispId(30)]
        bool success { get; set; }
        [DispId(40)]
        string errorCode { get; set; }
        [DispId(50)]
        string errorMessage { get; set; }
    }
}
