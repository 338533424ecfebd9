/*
 * Dispatch interface for the value MesecnoPorociloPoslji returns: packet id and date, success and
 * failure counts, and a source string, in the same layout as the guest-book status.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [Guid("BDF1263D-F714-41FD-82C1-9E6541578248")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _MesecnoPorociloStatusModel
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
