/*
 * Lists certificates in the current user's personal store and summarises them. Each certificate is
 * cached by its upper-cased thumbprint, and CertificateModel receives the issuer and subject CN
 * and O values, a friendly name, the serial number and the thumbprint. The thumbprint lookups fill
 * the cache on first use when it is empty, and LoadCertificateList rebuilds it. The file-based
 * methods open a certificate file with a password and leave the cache alone. The X509 variants
 * return the certificate object itself instead of a summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace si.renvilio.net.utils.certificate
{
    [ComVisible(true)]
    [Guid("1A04EE65-F5DF-4124-8011-E33CA6694493")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CertificateService : _CertificateService
    {        
        /// <summary>
        /// Keyed by upper-cased thumbprint and shared by every lookup on this instance until
        /// LoadCertificateList clears and refills it.
        /// </summary>
        private  Dictionary<string, X509Certificate2> _certificateDictionary = new Dictionary<string, X509Certificate2>();

        /// <summary>
        /// Returns the thumbprints in the order the store enumerates them. X509Store created with
        /// only a location opens that location's personal ("My") store.
        /// </summary>
        public string[] LoadCertificateList()
        {
            List<string> thumbprints = new List<string>();

            _certificateDictionary.Clear();
            X509Store store = new X509Store(StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);

            foreach(X509Certificate2 cert in store.Certificates)
            {
                // Dictionary.Add throws ArgumentException if the same upper-cased thumbprint is
                // added twice.
                _certificateDictionary.Add(cert.Thumbprint.ToUpper(), cert);
                thumbprints.Add(cert.Thumbprint.ToUpper());
            }

            store.Close();

            return thumbprints.ToArray();
        }

        public CertificateModel LoadCertificate(string thumbprint)
        {
            // The cache is filled only when it is empty. If the store holds no certificates, every
            // call reads the store again.
            if (_certificateDictionary.Count < 1)
                LoadCertificateList();

            // Matches the upper-cased keys, so lookups ignore case. A null thumbprint throws
            // NullReferenceException here.
            thumbprint = thumbprint.ToUpper();

            // Stays null when the thumbprint is not in the cache, and null is what the caller then
            // receives.
            CertificateModel certificateModel = null;

            if (_certificateDictionary.ContainsKey(thumbprint))
            {
                X509Certificate2 cert = _certificateDictionary[thumbprint];

                certificateModel = new CertificateModel();
                
                int i;

                string name = cert.IssuerName.Name;
                string s;

                // Takes the text after the first "CN=" up to the next comma, or to the end if
                // there is none. For "CN=Test CA, O=Example, C=SI" this gives "Test CA" and,
                // below, "Example". A value containing a comma is cut at that comma.
                i = name.IndexOf("CN=");
                if (i > -1)
                {
                    s = name.Substring(i + 3);
                    i = s.IndexOf(",");
                    if (i > -1)
                        s = s.Substring(0, i);
                    certificateModel.issuer_common_name = s;
                }

                // Uses the first "O=" found anywhere in the name, so the search starts again from
                // the whole string, not from after the CN value.
                i = name.IndexOf("O=");
                if (i > -1)
                {
                    s = name.Substring(i + 2);
                    i = s.IndexOf(",");
                    if (i > -1)
                        s = s.Substring(0, i);
                    certificateModel.issuer_organization = s;
                }

                name = cert.SubjectName.Name;

                i = name.IndexOf("CN=");
                if (i > -1)
                {
                    s = name.Substring(i + 3);
                    i = s.IndexOf(",");
                    if (i > -1)
                        s = s.Substring(0, i);
                    certificateModel.subject_common_name = s;
                }

                i = name.IndexOf("O=");
                if (i > -1)
                {
                    s = name.Substring(i + 2);
                    i = s.IndexOf(",");
                    if (i > -1)
                        s = s.Substring(0, i);
                    certificateModel.subject_organization = s;
                }

                // The subject CN is preferred, with the subject O as fallback, and the issuer is
                // added in parentheses the same way. For example, "Server1" and "Test CA" give
                // "Server1 (Test CA)". If all four values are missing, the result is " ()".
                certificateModel.friendly_name = (String.IsNullOrEmpty(certificateModel.subject_common_name) ? certificateModel.subject_organization : certificateModel.subject_common_name);
                certificateModel.friendly_name += " (";
                certificateModel.friendly_name += (String.IsNullOrEmpty(certificateModel.issuer_common_name) ? certificateModel.issuer_organization : certificateModel.issuer_common_name);
                certificateModel.friendly_name += ")";

                certificateModel.serial_number = cert.SerialNumber;

                // Stored as the certificate reports it, without the ToUpper applied to the cache
                // keys.
                certificateModel.thumbprint = cert.Thumbprint;
            }


            return certificateModel;
        }

        /// <summary>
        /// Reads the file at Path.Combine(path, file) with the given password and builds the same
        /// summary as LoadCertificate. The result is not added to the cache. A wrong password or an
        /// unreadable file makes the X509Certificate2 constructor throw CryptographicException.
        /// </summary>
        public CertificateModel LoadCertificateFromFile(string path, string file, string pass)
        {
            X509Certificate2 cert = new X509Certificate2(System.IO.Path.Combine(path,file), pass);

            CertificateModel certificateModel = new CertificateModel();
            
            int i;

            string name = cert.IssuerName.Name;
            string s;

            i = name.IndexOf("CN=");
            if (i > -1)
            {
                s = name.Substring(i + 3);
                i = s.IndexOf(",");
                if (i > -1)
                    s = s.Substring(0, i);
                certificateModel.issuer_common_name = s;
            }

            i = name.IndexOf("O=");
            if (i > -1)
            {
                s = name.Substring(i + 2);
                i = s.IndexOf(",");
                if (i > -1)
                    s = s.Substring(0, i);
                certificateModel.issuer_organization = s;
            }

            name = cert.SubjectName.Name;

            i = name.IndexOf("CN=");
            if (i > -1)
            {
                s = name.Substring(i + 3);
                i = s.IndexOf(",");
                if (i > -1)
                    s = s.Substring(0, i);
                certificateModel.subject_common_name = s;
            }

            i = name.IndexOf("O=");
            if (i > -1)
            {
                s = name.Substring(i + 2);
                i = s.IndexOf(",");
                if (i > -1)
                    s = s.Substring(0, i);
                certificateModel.subject_organization = s;
            }

            certificateModel.friendly_name = (String.IsNullOrEmpty(certificateModel.subject_common_name) ? certificateModel.subject_organization : certificateModel.subject_common_name);
            certificateModel.friendly_name += " (";
            certificateModel.friendly_name += (String.IsNullOrEmpty(certificateModel.issuer_common_name) ? certificateModel.issuer_organization : certificateModel.issuer_common_name);
            certificateModel.friendly_name += ")";

            certificateModel.serial_number = cert.SerialNumber;

            certificateModel.thumbprint = cert.Thumbprint;

            return certificateModel;
        }


        /// <summary>
        /// Same cache lookup as LoadCertificate, but it returns the cached X509Certificate2 object
        /// itself, or null when the thumbprint is not present.
        /// </summary>
        public X509Certificate2 LoadCertificateX509(string thumbprint)
        {
            if (_certificateDictionary.Count < 1)
                LoadCertificateList();

            thumbprint = thumbprint.ToUpper();

            if (_certificateDictionary.ContainsKey(thumbprint))
            {
                return _certificateDictionary[thumbprint];
            }

            return null;
        }


        /// <summary>
        /// Builds a new certificate object from the file on every call. Nothing is cached.
        /// </summary>
        public X509Certificate2 LoadCertificateX509FromFile(string path, string file, string pass)
        {
            return new X509Certificate2(System.IO.Path.Combine(path,file), pass);
        }

    }
}
