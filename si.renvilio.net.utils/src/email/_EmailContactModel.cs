/*
 * Dispatch interface for an address and display name, used for emailFrom and for each recipient
 * passed to emailToAdd.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.email
{
    [Guid("07D397A0-CC56-459E-94E0-F3B902E1C7CA")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _EmailContactModel
    {
        [DispId(1)]
        string address { get; set; }

        [DispId(2)]
        string name { get; set; }
    }

}
