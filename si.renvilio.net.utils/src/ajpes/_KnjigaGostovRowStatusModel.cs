/*
 * Dispatch interface implemented by KnjigaGostovRowStatusModel. Each object ties a rowId to an
 * error id, message and text, and getStatus on a guest row returns an array of these.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [Guid("F11C86D4-FF1F-43A2-9FF4-8BB49899F0A8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _KnjigaGostovRowStatusModel
    {
        [DispId(10)]
        int rowId { get; set; }

        [DispId(20)]
        string errorMessage { get; set; }

        [DispId(30)]
        int errorId { get; set; }

        [DispId(40)]
        string errorText { get; set; }
    }
}
