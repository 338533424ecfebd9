using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using si.renvilio.net.utils.ajpes;
using Xunit;

namespace Backend.Tests
{
	/// <summary>Against the tourism authority's stand-in that test.sh starts.</summary>
	public class AjpesTurizemServiceTests
	{
		private static AjpesTurizemService NewService(string password = "geslo")
		{
			AjpesTurizemService service = new AjpesTurizemService { AjpesTestMode = true };
			service.AjpesUsernamePassword("gostilna", password);
			return service;
		}

		private static KnjigaGostovModel Guest(string country, DateTime departure)
		{
			return new KnjigaGostovModel {
				object_identifier = 100, guest_number = 1, first_name = "Ana", last_name = "Kovač", gender = "F",
				birthday = new DateTime(1990, 5, 1), country_code = country, document_type = "P", identification_document = "PB123",
				date_of_arrival = new DateTime(2026, 12, 10), date_of_departure = departure, status = 1, tax_excuse = 0, tourist_tax = 2.5,
			};
		}

		private static void SendGuests(AjpesTurizemService service, out KnjigaGostovStatusModel status, out KnjigaGostovModel[] rows)
		{
			Assert.True(service.KnjigaGostovZacni());
			Assert.True(service.KnjigaGostovDodaj(Guest("SI", new DateTime(2026, 12, 12))));
			// Departure 9 December precedes arrival 10 December and XX is expected to be absent
			// from the country list, so this row gets errors 3 and 6 while the first passes.
			Assert.True(service.KnjigaGostovDodaj(Guest("XX", new DateTime(2026, 12, 9))));
			status = service.KnjigaGostovPoslji();
			rows = service.KnjigaGostovOdgovor();
			Assert.True(service.KnjigaGostovZakljuci());
		}

		[Fact]
		public void GuestRegisterReportsEachRowsErrorsWithTheirText()
		{
			KnjigaGostovStatusModel status;
			KnjigaGostovModel[] rows;
			SendGuests(NewService(), out status, out rows);
			Assert.False(string.IsNullOrEmpty(status.packetId));
			Assert.Equal(DateTime.Today, status.packetDate.Date);
			Assert.Equal(1, status.successCount);
			Assert.Equal(1, status.failedCount);
			Assert.Equal(new[] { 1, 2 }, rows.Select(r => r.rowId));
			Assert.True(rows[0].success);
			Assert.Empty(rows[0].getStatus());
			Assert.False(rows[1].success);
			KnjigaGostovRowStatusModel[] errors = rows[1].getStatus();
			Assert.Equal(new[] { 3, 6 }, errors.Select(e => e.errorId));
			Assert.Equal("Neznana država", errors[0].errorText);
			Assert.Equal(2, errors[0].rowId);
			Assert.Contains("XX", errors[0].errorMessage);
			// A fresh service on which KnjigaGostovZacni was never called must refuse a row.
			Assert.False(NewService().KnjigaGostovDodaj(Guest("SI", DateTime.Today)));
		}

		[Fact]
		public void WrongCredentialsLeaveEveryRowFailed()
		{
			KnjigaGostovStatusModel status;
			KnjigaGostovModel[] rows;
			SendGuests(NewService(""), out status, out rows);
			Assert.Equal(0, status.successCount);
			Assert.Equal(2, status.failedCount);
			Assert.Contains("Napačno uporabniško ime ali geslo", status.source);
			Assert.All(rows, r => { Assert.False(r.success); Assert.Empty(r.getStatus()); });
		}

		[Fact]
		public void MonthlyReportReportsEachRowsErrors()
		{
			AjpesTurizemService service = NewService();
			Assert.True(service.MesecnoPorociloZacni());
			service.MesecnoPorociloDodaj(new MesecnoPorociloModel { object_identifier = 100, year = 2026, month = 11, status = 1, units_sold = 40, opened_days = 30 });
			// February 2026 has 28 days, so 29 opened days gives error 9 and units_sold -1 gives
			// error 10, while November's 30 days allow 30.
			service.MesecnoPorociloDodaj(new MesecnoPorociloModel { object_identifier = 100, year = 2026, month = 2, status = 1, units_sold = -1, opened_days = 29 });
			MesecnoPorociloStatusModel status = service.MesecnoPorociloPoslji();
			Assert.Equal(1, status.successCount);
			Assert.Equal(1, status.failedCount);
			MesecnoPorociloModel[] rows = service.MesecnoPorociloOdgovor();
			Assert.True(rows[0].success);
			Assert.Equal(new[] { 9, 10 }, rows[1].getStatus().Select(e => e.errorId));
			Assert.Equal("Število prodanih enot je negativno", rows[1].getStatus()[1].errorText);
			Assert.True(service.MesecnoPorociloZakljuci());
			// Finishing is expected to clear the stored answer.
			Assert.Empty(service.MesecnoPorociloOdgovor());
		}

		[Fact]
		public void CodeListsAreRead()
		{
			AjpesTurizemService service = NewService();
			SifrantDrzavModel slovenia = service.GetSifrantDrzav().Single(d => d.code == "SI");
			Assert.Equal("SVN", slovenia.code3);
			Assert.Equal("Slovenija", slovenia.name);
			Assert.Contains(service.GetSifrantOprostitveTakse(), t => t.idTax == 1 && t.description != "");
			Assert.Contains(service.GetSifrantTipDokumenta(), t => t.code == "P" && t.description == "Potni list");
			Assert.Contains(service.GetSifrantNapak(), n => n.errorId == 3);
			Assert.Contains(service.GetSifrantStatusPorocil(), s => s.statusId == 1);
			Assert.Contains(service.GetSifrantCasovnihOmejitev(), c => c.limitId == 1 && c.value == 24);
			Assert.Empty(NewService("").GetSifrantDrzav());
		}

		[Fact]
		public void SigningCertificateIsListedLoadedAndActivated()
		{
			using (TempDir dir = new TempDir())
			{
				// The finally block removes the certificate from the store even when an assertion
				// fails.
				var cert = TestCertificates.AddToStore(TestCertificates.MakePfx(dir.Path, "Gostilna Lipa"));
				try
				{
					AjpesTurizemService service = NewService();
					string thumbprint = service.CertifikatList().Single(t => t == cert.Thumbprint.ToUpper());
					Assert.Equal("Gostilna Lipa", service.CertifikatLoad(thumbprint).subject_common_name);
					Assert.False(service.CertifikatAktiviraj("0000"));
					Assert.True(service.CertifikatAktiviraj(thumbprint));
					Assert.NotEmpty(service.GetSifrantDrzav());
					service.AjpesTestMode = false;
					Assert.NotEmpty(service.GetSifrantDrzav());
				}
				finally { TestCertificates.Remove(cert); }
			}
		}

		[Fact]
		public void ComInterfacesGiveEachMemberItsOwnDispIdAndReturnMarshalableArrays()
		{
			foreach (Type type in typeof(AjpesTurizemService).Assembly.GetTypes().Where(t => t.IsInterface && t.IsDefined(typeof(InterfaceTypeAttribute), false)))
			{
				int[] ids = type.GetMembers().Select(m => m.GetCustomAttribute<DispIdAttribute>()).Where(a => a != null).Select(a => a.Value).ToArray();
				Assert.True(ids.Length == ids.Distinct().Count(), type.Name + ": two members share a DispId");
				// A return without MarshalAsAttribute passes: the null-conditional gives null, and
				// null != UnmanagedType.AsAny is true, so only an AsAny return fails.
				foreach (MethodInfo method in type.GetMethods())
					Assert.True(method.ReturnParameter.GetCustomAttribute<MarshalAsAttribute>()?.Value != UnmanagedType.AsAny, type.Name + "." + method.Name);
			}
		}
	}
}
