/*
 * Dispatch interface implemented by SifrantNapakModel, exposing errorId and description.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [Guid("D80DA78C-468E-4118-A8D9-BA8BC738B307")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _SifrantNapakModel
    {
        [DispId(10)]
        int errorId { get; set; }

        [DispId(20)]
        string description { get; set; }
    }
}
