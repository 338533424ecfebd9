/*
 * Dispatch interface for the value KnjigaGostovPoslji returns: a packet id and date, counts of
 * succeeded and failed rows, and a source string. Its DispIds match _MesecnoPorociloStatusModel
 * one for one.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [Guid("976DCBA6-BD79-45AB-AF98-2296EBE0A876")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _KnjigaGostovStatusModel
    {
        [DispId(10)]
        string packetId { get; set; }

        [DispId(20)]
        DateTime packetDate { get; set; }

        [DispId(30)]
        int successCount { get; set; }

        [DispId(40)]
        int failedCount { get; set; }

        [DispId(50)]
        string source { get; set; }
    }
}
