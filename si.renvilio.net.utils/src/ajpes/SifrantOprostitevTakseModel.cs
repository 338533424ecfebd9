/*
 * COM-visible holder for one row of GetSifrantOprostitveTakse's result: an integer id and a
 * description.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("28F5711B-8CF8-4A73-B5AC-B98B1C704378")]
    [ComVisible(true)]
    public class SifrantOprostitevTakseModel : _SifrantOprostitevTakseModel
    {
        public SifrantOprostitevTakseModel() { }

        public SifrantOprostitevTakseModel(
            int idTakse,
            string opis
        ) {
            // The idTakse and opis arguments land in idTax and description, the names exposed
            // through _SifrantOprostitevTakseModel.
            this.idTax = idTakse;
            this.description = opis;
        }

        public int idTax { get; set; }
        public string description { get; set; }
    }
}
