using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.email
{
    /// <summary>
    /// Describes one file to attach to an e-mail.
    /// </summary>
    [Guid("C5D81401-ED5B-472B-B299-E443180AA094")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _EmailAttachementModel
    {
        [DispId(1)]
        string name { get; set; }//name of the file

        [DispId(2)]
        string fullPath { get; set; }//path fullpath and configured filename
    }
}
