/*
 * COM-visible SMTP settings that default to port 587 with SSL off and an empty server, username
 * and password; an empty username means no credentials are sent.
 */
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.email {

    [ComVisible(true)]
    [Guid("4527C39B-5294-42D7-A3DD-20AE724B81FE")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EmailSmtpModel : _EmailSmtpModel {
        public string server { get; set; } = "";
        public int port { get; set; } = 587;
        public string username { get; set; } = "";
        public string password { get; set; } = "";
        public bool enableSsl { get; set; } = false;
    }
}
