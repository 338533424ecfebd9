/*
 * Checks the certificate service against a freshly generated certificate in the user store: the
 * store listing, lookup by thumbprint, the description fields, loading from the PFX file, and null
 * for an unknown thumbprint.
 */
using System.IO;
using si.renvilio.net.utils.certificate;
using Xunit;

namespace Backend.Tests
{
	public class CertificateServiceTests
	{
		[Fact]
		public void ListsTheStoreAndDescribesACertificateByThumbprintAndFromAFile()
		{
			using (TempDir dir = new TempDir())
			{
				string pfx = TestCertificates.MakePfx(dir.Path, "Janez Novak");
				var cert = TestCertificates.AddToStore(pfx);
				try
				{
					CertificateService service = new CertificateService();
					// The list holds upper-case thumbprints while the lookup below passes lower
					// case, so matching is expected to ignore case.
					Assert.Contains(cert.Thumbprint.ToUpper(), service.LoadCertificateList());

					CertificateModel model = service.LoadCertificate(cert.Thumbprint.ToLower());
					Assert.Equal("Janez Novak", model.subject_common_name);
					Assert.Equal("Test Org", model.subject_organization);
					Assert.Equal("Janez Novak (Janez Novak)", model.friendly_name);
					Assert.Equal(cert.SerialNumber, model.serial_number);
					Assert.Equal(cert.Thumbprint, service.LoadCertificateX509(cert.Thumbprint).Thumbprint);

					CertificateModel fromFile = service.LoadCertificateFromFile(dir.Path, Path.GetFileName(pfx), TestCertificates.Password);
					Assert.Equal(model.thumbprint, fromFile.thumbprint);
					Assert.Equal("Test Org", fromFile.issuer_organization);
					Assert.Equal(cert.Thumbprint, service.LoadCertificateX509FromFile(dir.Path, Path.GetFileName(pfx), TestCertificates.Password).Thumbprint);

					// A thumbprint that matches nothing yields null rather than an exception.
					Assert.Null(service.LoadCertificate("00"));
					Assert.Null(service.LoadCertificateX509("00"));
				}
				finally { TestCertificates.Remove(cert); }
			}
		}
	}
}
