/*
 * COM-visible holder for one row of GetSifrantTipDokumenta's result, where both code and
 * description are strings, unlike the integer ids of the other lists.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("A0C67821-FA65-4351-88EB-73D1ED314129")]
    [ComVisible(true)]
    public class SifrantTipDokumentaModel : _SifrantTipDokumentaModel
    {
        public SifrantTipDokumentaModel() { }

        public SifrantTipDokumentaModel(
            string code,
            string description
        ) {
            this.code = code;
            this.description = description;
        }

        public string code { get; set; }
        public string description { get; set; }
    }
}
