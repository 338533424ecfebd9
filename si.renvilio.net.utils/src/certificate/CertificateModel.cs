/*
 * A COM-visible data holder for seven descriptive certificate fields. All of them are strings, and
 * each is read and written through a property over a private backing field.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.certificate {

    /// <summary>
    /// The class is exposed to COM with a fixed GUID and no generated class interface, so COM
    /// clients reach its members only through the _CertificateModel interface it implements.
    /// </summary>
    [ComVisible(true)]
    [Guid("F0CA15B4-2711-4836-986B-85D558AE47F9")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CertificateModel : _CertificateModel {

        /// <summary>
        /// Each backing field starts as string.Empty, so a field that is never set reads as an
        /// empty string rather than null, though a setter can still store null.
        /// </summary>
        private string _friendly_name = string.Empty;
        public string friendly_name {
            get { return( _friendly_name ); }
            set { _friendly_name = value; }
        }

        private string _serial_number = string.Empty;
        public string serial_number {
            get { return( _serial_number ); }
            set { _serial_number = value; }
        }

        private string _thumbprint = string.Empty;
        public string thumbprint {
            get { return( _thumbprint ); }
            set { _thumbprint = value; }
        }

        private string _issuer_common_name = string.Empty;
        public string issuer_common_name {
            get { return( _issuer_common_name ); }
            set { _issuer_common_name = value; }
        }

        private string _issuer_organization = string.Empty;
        public string issuer_organization {
            get { return( _issuer_organization ); }
            set { _issuer_organization = value; }
        }

        private string _subject_common_name = string.Empty;
        public string subject_common_name {
            get { return( _subject_common_name ); }
            set { _subject_common_name = value; }
        }

        private string _subject_organization = string.Empty;
        public string subject_organization {
            get { return( _subject_organization ); }
            set { _subject_organization = value; }
        }
    }
}
