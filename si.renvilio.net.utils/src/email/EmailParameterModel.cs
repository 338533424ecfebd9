/*
 * A COM-visible code and value pair; the value replaces each [%code%] placeholder when an email
 * body is built from a template.
 */
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.email {
    [ComVisible(true)]
    [Guid("D2B8177C-6318-48A8-9B47-1508F8B9DF56")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EmailParameterModel : _EmailParameterModel {
        public string code { get; set; }
        public string value { get; set; }
    }
}
