/*
 * Dispatch interface describing one certificate, the type CertifikatLoad returns. It exposes the
 * friendly name, serial number and thumbprint, plus a common name and organization for both the
 * issuer and the subject, all as strings.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.certificate
{
    [Guid("6F243D48-85C0-4497-8B2A-BD108D147B98")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _CertificateModel
    {
        [DispId(10)]
        string friendly_name { get; set; }

        [DispId(20)]
        string serial_number { get; set; }

        /// <summary>
        /// thumbprint is a string, the same type that CertifikatList returns and that
        /// CertifikatLoad and CertifikatAktiviraj accept.
        /// </summary>
        [DispId(30)]
        string thumbprint { get; set; }

        [DispId(40)]
        string issuer_common_name { get; set; }

        [DispId(50)]
        string issuer_organization { get; set; }

        [DispId(60)]
        string subject_common_name { get; set; }

        [DispId(70)]
        string subject_organization { get; set; }
    }
}
