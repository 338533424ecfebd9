/*
 * COM-visible holder for one row of the array returned by GetSifrantNapak, pairing an integer
 * errorId with its description behind _SifrantNapakModel.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("3D1705E0-3AFA-4A3D-A123-440AE92F0D41")]
    [ComVisible(true)]
    public class SifrantNapakModel : _SifrantNapakModel
    {
        public SifrantNapakModel() { }

        public SifrantNapakModel(
            int errorId,
            string description
        ) {
            this.errorId = errorId;
            this.description = description;
        }

        public int errorId { get; set; }
        public string description { get; set; }
    }
}
