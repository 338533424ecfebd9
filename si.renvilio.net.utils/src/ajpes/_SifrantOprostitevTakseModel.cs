/*
 * Dispatch interface implemented by SifrantOprostitevTakseModel, exposing idTax and description.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [Guid("3E54E2CA-EA24-4EEC-8C9F-D6EF62F4D402")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _SifrantOprostitevTakseModel
    {
        [DispId(10)]
        int idTax { get; set; }

        [DispId(20)]
        string description { get; set; }
    }
}
