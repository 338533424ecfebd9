/*
 * Dispatch interface implemented by SifrantStatusPorocilModel, exposing statusId and description.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [Guid("7CB563F0-0CEB-490E-BB1D-7D8A6DFD276E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _SifrantStatusPorocilModel
    {
        [DispId(10)]
        int statusId { get; set; }

        [DispId(20)]
        string description{ get; set; }
    }
}
