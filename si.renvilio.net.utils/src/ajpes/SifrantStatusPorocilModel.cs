/*
 * COM-visible holder for one row of the array returned by GetSifrantStatusPorocil, pairing an
 * integer statusId with a description through _SifrantStatusPorocilModel.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("5156A896-4466-4C0C-A4F0-332610CACD53")]
    [ComVisible(true)]
    public class SifrantStatusPorocilModel : _SifrantStatusPorocilModel
    {
        public SifrantStatusPorocilModel() { }

        public SifrantStatusPorocilModel(
            int statusId,
            string description
        ) {
            this.statusId = statusId;
            this.description = description;
        }

        public int statusId { get; set; }
        public string description { get; set; }
    }
}
