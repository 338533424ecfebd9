/*
 * Runs the exchange, eSLOG conversion and EU VAT clients against an HTTP service. It covers login,
 * invoice transformation between formats and code pages, conversion of a file, and VAT number
 * lookup, each with its refusals.
 */
using System;
using System.IO;
using System.Text;
using si.renvilio.net.utils.bizbox;
using si.renvilio.net.utils.eslog;
using si.renvilio.net.utils.vateu;
using Xunit;

namespace Backend.Tests
{
	/// <summary>Against the stand-in server that test.sh starts.</summary>
	public class WebServicesTests
	{
		/// <summary>
		/// A minimal eSLOG 1.6 invoice holding only the number and the invoice date, which is
		/// enough for the transformations to map.
		/// </summary>
		public const string Eslog16 = "<IzdaniRacunEnostavni><Racun><GlavaRacuna><StevilkaRacuna>RAČ-2026-7</StevilkaRacuna></GlavaRacuna><DatumiRacuna><DatumRacuna>2026-12-13T00:00:00</DatumRacuna></DatumiRacuna></Racun></IzdaniRacunEnostavni>";

		/// <summary>
		/// Logs in on the test URL and returns the user GUID from data; success and code 200 are
		/// required.
		/// </summary>
		private static string Login()
		{
			BizBoxAccountService account = new BizBoxAccountService();
			account.BaseUrl = account.BizBoxUrlTest;
			BizBoxResponseStringModel login = account.Login("uporabnik", "geslo");
			Assert.True(login.success, login.errorMessage);
			Assert.Equal("200", login.errorCode);
			return login.data;
		}

		[Fact]
		public void ExchangeLoginGivesTheUsersGuidAndRefusesBadOnes()
		{
			// Two logins of the same user must return the same GUID.
			Assert.Equal(Login(), Login());
			BizBoxAccountService account = new BizBoxAccountService(BizBoxAccountService.BIZBOX_URL_TEST);
			BizBoxResponseStringModel refused = account.Login("uporabnik", "");
			Assert.False(refused.success);
			Assert.Equal("401", refused.errorCode);
			Assert.Null(refused.data);
			// Null credentials fail input validation, with one message per missing field.
			BizBoxResponseStringModel invalid = account.Login(null, null);
			Assert.False(invalid.isInputValid);
			Assert.Contains("userName je zahtevan podatek", invalid.errorMessage);
			Assert.Contains("password je zahtevan podatek", invalid.errorMessage);
		}

		[Fact]
		public void ExchangeTransformsAnInvoiceInUtf8AndInTheCodePage()
		{
			BizBoxDocumentService documents = new BizBoxDocumentService { BaseUrl = BizBoxAccountService.BIZBOX_URL_TEST, UserGuid = Login() };
			BizBoxResponseStringModel eslog20 = documents.TransformEslog("kupec@example.com", documents.DocumentTypeEslog20, Eslog16);
			Assert.True(eslog20.success, eslog20.data);
			Assert.Contains("urn:eslog:2.00", eslog20.data);
			Assert.Contains("<D_1004>RAČ-2026-7</D_1004>", eslog20.data);
			// The source date-time keeps only its date part in the 2.0 element.
			Assert.Contains("<D_2380>2026-12-13</D_2380>", eslog20.data);
			Assert.Contains("kupec@example.com", eslog20.data);
			Assert.Contains("<cbc:ID>RAČ-2026-7</cbc:ID>", documents.TransformEslog("kupec@example.com", documents.DocumentTypeUbl21, Eslog16).data);
			// The code-page variant sends the invoice in windows-1250 and must still return Č
			// intact.
			BizBoxResponseStringModel eslog16 = documents.TransformEslogCP(1250, "kupec@example.com", documents.DocumentTypeEslog16, Eslog16);
			Assert.Contains("<StevilkaRacuna>RAČ-2026-7</StevilkaRacuna>", eslog16.data);

			BizBoxResponseStringModel badFormat = documents.TransformEslog("kupec@example.com", "PDF", Eslog16);
			Assert.Equal("400", badFormat.errorCode);
			// A wrong target format and an XML whose root is not an eSLOG 1.6 invoice both give
			// 400; an unknown user GUID gives 401.
			Assert.Equal("400", documents.TransformEslog("kupec@example.com", documents.DocumentTypeEslog20, "<Invoice/>").errorCode);
			documents.UserGuid = Guid.NewGuid().ToString();
			Assert.Equal("401", documents.TransformEslog("kupec@example.com", documents.DocumentTypeEslog20, Eslog16).errorCode);
			Assert.False(documents.TransformEslogCP(1250, null, null, Eslog16).isInputValid);
		}

		[Fact]
		public void ConverterTurnsAnEslog16FileInto20AndRaisesItsRefusal()
		{
			using (TempDir dir = new TempDir())
			{
				// The file is written as windows-1250 bytes with a matching declaration, so the
				// converter must honour the declared encoding.
				File.WriteAllBytes(dir.File("racun16.xml"), Encoding.GetEncoding(1250).GetBytes("<?xml version=\"1.0\" encoding=\"windows-1250\"?>" + Eslog16));
				EslogConverterService converter = new EslogConverterService();
				Assert.True(converter.ConvertESlog16FileTo20File(dir.File("racun16.xml"), dir.File("racun20.xml")));
				string eslog20 = File.ReadAllText(dir.File("racun20.xml"));
				Assert.Contains("<D_1004>RAČ-2026-7</D_1004>", eslog20);
				// The output notes the 1.6 source path of a mapped element in a comment.
				Assert.Contains("<!-- IzdaniRacunEnostavni/Racun/GlavaRacuna/StevilkaRacuna -->", eslog20);

				File.WriteAllText(dir.File("other.xml"), "<Racun/>");
				Exception refused = Assert.Throws<Exception>(() => converter.ConvertESlog16FileTo20File(dir.File("other.xml"), dir.File("out.xml")));
				// A file of another kind raises an Exception with this message and leaves no
				// output file.
				Assert.Equal("Datoteka ni račun eSLOG 1.6.", refused.Message);
				Assert.False(File.Exists(dir.File("out.xml")));
			}
		}

		[Fact]
		public void VatLookupByCountryAndNumberOrByFullNumber()
		{
			VatEUService vat = new VatEUService();
			// Surrounding spaces are trimmed from the full VAT number.
			VatEUModel found = vat.VatEUGetByFullVat(" SI12345678 ");
			Assert.True(found.success);
			Assert.True(found.valid);
			Assert.Equal("Trgovina Lipa d.o.o.", found.name);
			Assert.Equal("Cankarjeva ulica 5, 1000 Ljubljana", found.address);
			// success means the lookup answered; valid tells whether the number is registered.
			VatEUModel unknown = vat.VatEUGetByCountryAndVat("SI", "11111111");
			Assert.True(unknown.success);
			Assert.False(unknown.valid);
			// A number too short to check fails the lookup itself.
			Assert.False(vat.VatEUGetByFullVat("SI1").success);
		}
	}
}
