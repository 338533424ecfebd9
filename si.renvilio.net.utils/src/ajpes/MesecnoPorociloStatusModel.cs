using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    /// <summary>
    /// Summary of one sent monthly packet: how many rows succeeded and how many failed.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("9262D1DE-3162-4811-B2C7-CD6B9E610D9B")]
    [ComVisible(true)]
    public class MesecnoPorociloStatusModel : _MesecnoPorociloStatusModel
    {
        public MesecnoPorociloStatusModel() { }

        public string packetId { get; set; }
        public DateTime packetDate { get; set; }
        public int successCount { get; set; }
        public int failedCount { get; set; }
        public string source { get; set; }
    }
}
