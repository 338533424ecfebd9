/*
 * Dispatch interface for a monthly row's status entries, with the same members and DispIds as
 * _KnjigaGostovRowStatusModel: rowId, errorMessage, errorId and errorText.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [Guid("C2933E70-960B-45EC-9878-4AC6A16B392B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _MesecnoPorociloRowStatusModel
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
