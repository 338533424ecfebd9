/*
 * Builds, sends and reports on two kinds of row packets for the tourism service, and fetches its
 * code lists. A caller starts a packet with Zacni, adds rows with Dodaj, sends them with Poslji,
 * reads each row's outcome with Odgovor, and then calls Zakljuci to drop the list. Dodaj and
 * Poslji do nothing useful until Zacni has run. Both Poslji methods turn the rows into
 * dictionaries and hand them to posljiPaket, which posts them through execute and groups the
 * returned errors by rowId; each row is then marked as a success or a failure. The credentials and
 * the activated certificate are kept on the instance and applied to every request that execute
 * builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web.Script.Serialization;
using si.renvilio.net.utils.certificate;

using ThumbprintModel = System.String;

namespace si.renvilio.net.utils.ajpes {
	/// <summary>
	/// COM-visible client of the tourism authority's service: the guest register and the monthly
	/// report, each sent as one packet of rows, and the code lists.
	/// </summary>
	[ComVisible(true)]
	[Guid("3D6606E6-FD5F-46D8-AC6B-3252FCEF55B6")]
	[ClassInterface(ClassInterfaceType.None)]
	public class AjpesTurizemService : _AjpesTurizemService {

		/// <summary>
		/// baseUrl picks one of these from AjpesTestMode, and each endpoint path is appended to it.
		/// </summary>
		public const string AJPES_URL_TEST = "https://wwwt.ajpes.si/eTurizem/api";
		public const string AJPES_URL_PROD = "https://www.ajpes.si/eTurizem/api";

		/// <summary>
		/// execute sends these as HTTP Basic credentials; AjpesUsernamePassword is the only method
		/// that sets them.
		/// </summary>
		private string username = "";
		private string password = "";
		/// <summary>
		/// Stays null until CertifikatAktiviraj succeeds, and while it is null execute attaches no
		/// client certificate.
		/// </summary>
		private X509Certificate2 certificate = null;
		private readonly CertificateService certificateService = new CertificateService();

		/// <summary>
		/// null until Zacni, and again after Zakljuci.
		/// </summary>
		private List<KnjigaGostovModel> knjigaGostov = null;
		/// <summary>
		/// Has the same lifecycle as knjigaGostov, driven by the MesecnoPorocilo methods.
		/// </summary>
		private List<MesecnoPorociloModel> mesecnoPorocilo = null;

		public AjpesTurizemService() {
		}

		/// <summary>
		/// Every request reads this through baseUrl, so changing it affects the next call with
		/// nothing to rebuild.
		/// </summary>
		public bool AjpesTestMode { get; set; }

		private string baseUrl {
			get { return AjpesTestMode ? AJPES_URL_TEST : AJPES_URL_PROD; }
		}

		public void AjpesUsernamePassword(String username, String password) {
			this.username = username;
			this.password = password;
		}

		#region CERTIFIKAT
		/// <summary>
		/// ThumbprintModel is an alias of string, so this is the certificate service's thumbprint
		/// list as it comes.
		/// </summary>
		public ThumbprintModel[] CertifikatList() {
			return certificateService.LoadCertificateList();
		}

		public CertificateModel CertifikatLoad(String thumbprint) {
			return certificateService.LoadCertificate(thumbprint);
		}

		/// <summary>
		/// The activated certificate is presented as the client certificate of every later call.
		/// </summary>
		public bool CertifikatAktiviraj(String thumbprint) {
			// A thumbprint that cannot be resolved returns false and leaves any certificate
			// activated earlier in place.
			X509Certificate2 cert = certificateService.LoadCertificateX509(thumbprint);
			if (cert == null) return false;
			certificate = cert;
			return true;
		}
		#endregion

		#region KNJIGA GOSTOV
		public bool KnjigaGostovZacni() {
			// Replaces any unsent rows, so calling it twice discards the rows already added.
			knjigaGostov = new List<KnjigaGostovModel>();
			return true;
		}

		/// <summary>
		/// The row's rowId becomes its 1-based position in the packet.
		/// </summary>
		public bool KnjigaGostovDodaj(KnjigaGostovModel vrstica) {
			if (knjigaGostov == null || vrstica == null) return false;
			// Any rowId the caller set is overwritten, and posljiPaket matches the service's reply
			// on this number.
			vrstica.rowId = knjigaGostov.Count + 1;
			knjigaGostov.Add(vrstica);
			return true;
		}

		public KnjigaGostovStatusModel KnjigaGostovPoslji() {
			// Without Zacni there is no packet, so null is returned and no request is sent.
			if (knjigaGostov == null) return null;
			// Dates go out as yyyy-MM-dd text, and the serializer receives the other fields as
			// they are.
			List<Dictionary<string, object>> rows = knjigaGostov.Select(r => new Dictionary<string, object> {
				{ "rowId", r.rowId },
				{ "object_identifier", r.object_identifier },
				{ "guest_number", r.guest_number },
				{ "first_name", r.first_name },
				{ "last_name", r.last_name },
				{ "gender", r.gender },
				{ "birthday", r.birthday.ToString("yyyy-MM-dd") },
				{ "country_code", r.country_code },
				{ "document_type", r.document_type },
				{ "identification_document", r.identification_document },
				{ "date_of_arrival", r.date_of_arrival.ToString("yyyy-MM-dd") },
				{ "date_of_departure", r.date_of_departure.ToString("yyyy-MM-dd") },
				{ "status", r.status },
				{ "tax_excuse", r.tax_excuse },
				{ "tourist_tax", r.tourist_tax },
			}).ToList();

			KnjigaGostovStatusModel status = new KnjigaGostovStatusModel();
			string packetId, source;
			DateTime packetDate;
			// The factory lets posljiPaket build this section's row status type without knowing
			// which type it is.
			Dictionary<int, List<KnjigaGostovRowStatusModel>> errors = posljiPaket("/knjigaGostov", rows, out packetId, out packetDate, out source,
				(rowId, message, errorId, text) => new KnjigaGostovRowStatusModel(rowId, message, errorId, text));
			status.packetId = packetId;
			status.packetDate = packetDate;
			status.source = source;
			foreach (KnjigaGostovModel row in knjigaGostov) {
				// A row missing from the error map gets an empty list and counts as a success, but
				// when errors is null because the send failed, every row fails. For example, with
				// 3 rows and a reply that gives row 2 one error, successCount is 2 and failedCount
				// is 1.
				row.knjigaGostovStatusList = errors != null && errors.ContainsKey(row.rowId) ? errors[row.rowId] : new List<KnjigaGostovRowStatusModel>();
				row.success = errors != null && row.knjigaGostovStatusList.Count == 0;
				if (row.success) status.successCount++;
				else status.failedCount++;
			}
			return status;
		}

		public KnjigaGostovModel[] KnjigaGostovOdgovor() {
			// The new array holds the same row objects, so the status lists filled in by Poslji
			// are visible; after Zakljuci it is empty.
			return knjigaGostov == null ? new KnjigaGostovModel[0] : knjigaGostov.ToArray();
		}

		public bool KnjigaGostovZakljuci() {
			// After this, Dodaj and Poslji fail until Zacni starts a new packet.
			knjigaGostov = null;
			return true;
		}
		#endregion

		#region MESECNO_POROCILO
		public bool MesecnoPorociloZacni() {
			mesecnoPorocilo = new List<MesecnoPorociloModel>();
			return true;
		}

		public bool MesecnoPorociloDodaj(MesecnoPorociloModel vrstica) {
			if (mesecnoPorocilo == null || vrstica == null) return false;
			// Uses the same numbering as KnjigaGostovDodaj, starting again at 1 for each packet.
			vrstica.rowId = mesecnoPorocilo.Count + 1;
			mesecnoPorocilo.Add(vrstica);
			return true;
		}

		public MesecnoPorociloStatusModel MesecnoPorociloPoslji() {
			if (mesecnoPorocilo == null) return null;
			// Monthly rows hold only integers, so no date formatting is needed.
			List<Dictionary<string, object>> rows = mesecnoPorocilo.Select(r => new Dictionary<string, object> {
				{ "rowId", r.rowId },
				{ "object_identifier", r.object_identifier },
				{ "year", r.year },
				{ "month", r.month },
				{ "status", r.status },
				{ "additional_bed_count", r.additional_bed_count },
				{ "units_sold", r.units_sold },
				{ "opened_days", r.opened_days },
			}).ToList();

			MesecnoPorociloStatusModel status = new MesecnoPorociloStatusModel();
			string packetId, source;
			DateTime packetDate;
			Dictionary<int, List<MesecnoPorociloRowStatusModel>> errors = posljiPaket("/mesecnoPorocilo", rows, out packetId, out packetDate, out source,
				(rowId, message, errorId, text) => new MesecnoPorociloRowStatusModel(rowId, message, errorId, text));
			status.packetId = packetId;
			status.packetDate = packetDate;
			status.source = source;
			foreach (MesecnoPorociloModel row in mesecnoPorocilo) {
				// The outcome rules match the guest register: a row missing from the map succeeds,
				// and a failed send fails every row.
				row.mesecnoPorociloStatusList = errors != null && errors.ContainsKey(row.rowId) ? errors[row.rowId] : new List<MesecnoPorociloRowStatusModel>();
				row.success = errors != null && row.mesecnoPorociloStatusList.Count == 0;
				if (row.success) status.successCount++;
				else status.failedCount++;
			}
			return status;
		}

		public MesecnoPorociloModel[] MesecnoPorociloOdgovor() {
			return mesecnoPorocilo == null ? new MesecnoPorociloModel[0] : mesecnoPorocilo.ToArray();
		}

		public bool MesecnoPorociloZakljuci() {
			mesecnoPorocilo = null;
			return true;
		}
		#endregion

		#region Sifranti
		public SifrantDrzavModel[] GetSifrantDrzav() {
			// Each code list is fetched by one GET under /sifranti/ using the given name.
			return getSifrant<SifrantDrzavModel>("drzave");
		}

		public SifrantOprostitevTakseModel[] GetSifrantOprostitveTakse() {
			return getSifrant<SifrantOprostitevTakseModel>("oprostitveTakse");
		}

		public SifrantTipDokumentaModel[] GetSifrantTipDokumenta() {
			return getSifrant<SifrantTipDokumentaModel>("tipiDokumentov");
		}

		public SifrantNapakModel[] GetSifrantNapak() {
			return getSifrant<SifrantNapakModel>("napake");
		}

		public SifrantStatusPorocilModel[] GetSifrantStatusPorocil() {
			return getSifrant<SifrantStatusPorocilModel>("statusiPorocil");
		}

		public SifrantCasovneOmejitveModel[] GetSifrantCasovnihOmejitev() {
			return getSifrant<SifrantCasovneOmejitveModel>("casovneOmejitve");
		}

		/// <summary>
		/// An empty list when the service does not answer with success.
		/// </summary>
		private T[] getSifrant<T>(string name) {
			string reply;
			// A failure gives an empty array instead of null, so callers such as posljiPaket can
			// search the result directly.
			if (!execute(HttpMethod.Get, "/sifranti/" + name, null, out reply)) return new T[0];
			return new JavaScriptSerializer().Deserialize<T[]>(reply);
		}
		#endregion

		#region private methods
		/// <summary>
		/// Posts the rows as one packet; source is the reply's text. Returns each row's errors by
		/// rowId, with errorText from the error code list, or null when the reply is not a success.
		/// </summary>
		private Dictionary<int, List<TStatus>> posljiPaket<TStatus>(string path, List<Dictionary<string, object>> rows,
			out string packetId, out DateTime packetDate, out string source, Func<int, string, int, string, TStatus> newStatus) {
			JavaScriptSerializer serializer = new JavaScriptSerializer();
			// The body is a JSON object whose only key, rows, holds the row dictionaries.
			bool success = execute(HttpMethod.Post, path, serializer.Serialize(new Dictionary<string, object> { { "rows", rows } }), out source);
			packetId = null;
			packetDate = DateTime.MinValue;
			// When the send fails, packetId and packetDate keep these defaults, while source still
			// holds the reply or the error text.
			if (!success) return null;

			Dictionary<string, object> packet = serializer.Deserialize<Dictionary<string, object>>(source);
			packetId = Convert.ToString(packet["packetId"]);
			// InvariantCulture makes the date parse independent of the machine's regional
			// settings.
			packetDate = DateTime.Parse(Convert.ToString(packet["packetDate"]), System.Globalization.CultureInfo.InvariantCulture);

			SifrantNapakModel[] napake = null;
			Dictionary<int, List<TStatus>> errors = new Dictionary<int, List<TStatus>>();
			// JavaScriptSerializer returns JSON arrays as ArrayList and JSON objects as
			// dictionaries, which is why these casts are needed.
			foreach (Dictionary<string, object> row in ((System.Collections.ArrayList)packet["rows"]).Cast<Dictionary<string, object>>()) {
				int rowId = Convert.ToInt32(row["rowId"]);
				// Every row in the reply gets an entry even when it has no errors, so an empty
				// list here means the row succeeded.
				errors[rowId] = new List<TStatus>();
				foreach (Dictionary<string, object> error in ((System.Collections.ArrayList)row["errors"]).Cast<Dictionary<string, object>>()) {
					int errorId = Convert.ToInt32(error["errorId"]);
					// The error code list is fetched at most once per packet, and only when some
					// row has an error. If that fetch fails, the array is empty and errorText
					// becomes null.
					if (napake == null) napake = GetSifrantNapak();
					SifrantNapakModel napaka = napake.FirstOrDefault(n => n.errorId == errorId);
					errors[rowId].Add(newStatus(rowId, Convert.ToString(error["errorMessage"]), errorId, napaka == null ? null : napaka.description));
				}
			}
			return errors;
		}

		/// <summary>
		/// Sends with HTTP Basic authorization and, once activated, the client certificate. Returns
		/// whether the reply is a success; reply is its text, or the error when none came.
		/// </summary>
		private bool execute(HttpMethod method, string path, string json, out string reply) {
			// Each call gets a new handler and client, and disposing the client also disposes the
			// handler.
			HttpClientHandler handler = new HttpClientHandler();
			if (certificate != null) {
				handler.ClientCertificateOptions = ClientCertificateOption.Manual;
				handler.ClientCertificates.Add(certificate);
			}
			try {
				using (HttpClient client = new HttpClient(handler)) {
					// The Basic value is the Base64 of username:password encoded as UTF-8.
					client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
						Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password)));
					HttpRequestMessage request = new HttpRequestMessage(method, baseUrl + path);
					// GET calls pass null for json, so they send no body.
					if (json != null) request.Content = new StringContent(json, Encoding.UTF8, "application/json");
					// Waits synchronously for the reply, and ConfigureAwait(false) keeps the
					// continuations off the caller's context.
					using (HttpResponseMessage response = client.SendAsync(request).ConfigureAwait(false).GetAwaiter().GetResult()) {
						// The body is read even when the status is an error, so the service's
						// error text reaches the caller.
						reply = response.Content.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter().GetResult();
						return response.IsSuccessStatusCode;
					}
				}
			} catch (HttpRequestException ex) {
				// Only HttpRequestException is caught here, and its message is returned as the
				// reply; any other exception propagates to the caller.
				reply = ex.Message;
				return false;
			}
		}
		#endregion

	}
}
