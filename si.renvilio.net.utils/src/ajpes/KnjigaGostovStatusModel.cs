/*
 * COM-visible record of a sent packet's id, date, success and failure counts and source; with
 * ClassInterfaceType.None, COM clients reach it only through _KnjigaGostovStatusModel.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("48DAF94D-9A74-438C-94F7-02217FDD2039")]
    [ComVisible(true)]
    public class KnjigaGostovStatusModel : _KnjigaGostovStatusModel
    {
        public KnjigaGostovStatusModel() { }

        public string packetId { get; set; }
        public DateTime packetDate { get; set; }
        public int successCount { get; set; }
        public int failedCount { get; set; }
        public string source { get; set; }
    }
}
