/*
 * Declares a late-bound COM interface that lists certificates and loads one of them, with each
 * member reached through its fixed DispId.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace si.renvilio.net.utils.certificate
{
    /// <summary>
    /// LoadCertificateList returns thumbprints that can be passed to LoadCertificate.
    /// </summary>
    [Guid("DC8CC26C-B0EF-4A08-8CAB-B3E0CD8C7C09")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _CertificateService
    {
        [DispId(10)]
        string[] LoadCertificateList();

        /// <summary>
        /// The thumbprint comes back as a CertificateModel.
        /// </summary>
        [DispId(20)]
        CertificateModel LoadCertificate(string thumbprint);
    }
}
