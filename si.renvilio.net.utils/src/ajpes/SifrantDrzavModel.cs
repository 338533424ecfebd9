/*
 * COM-visible holder for one row of the array returned by GetSifrantDrzav, carrying code, code3
 * and name through the _SifrantDrzavModel dispatch interface.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("88678AE9-5F11-493E-B246-4D16F1ABE83F")]
    [ComVisible(true)]
    public class SifrantDrzavModel : _SifrantDrzavModel
    {
        public SifrantDrzavModel() { }

        public SifrantDrzavModel(
            string code,
            string code3,
            string sloName
        ) {
            this.code = code;
            this.code3 = code3;
            // The sloName argument is stored in the property name, which is the only name COM
            // callers see.
            this.name = sloName;
        }

        public string code { get; set; }
        public string code3 { get; set; }
        public string name { get; set; }
    }
}
