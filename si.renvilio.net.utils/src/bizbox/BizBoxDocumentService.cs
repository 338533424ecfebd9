/*
 * Sends a document to a BizBox transform endpoint and returns the converted text. The body is
 * UTF-8 encoded and then Base64 encoded, and it is POSTed to BaseUrl + "/documents/transform" with
 * guid, eAddress and docFormatOut as query parameters. A successful reply is Base64 decoded. The
 * two variants differ only in how the decoded bytes become text: TransformEslog uses UTF-8, and
 * TransformEslogCP uses a caller-chosen code page. BaseUrl and UserGuid come from the constructor
 * or the properties, and each synchronous method blocks on its async counterpart.
 */
using System.Net.Http;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using si.renvilio.net.utils.general;

namespace si.renvilio.net.utils.bizbox {
	[ComVisible(true)]
	[Guid("F7F4D49C-85B0-49C9-93A4-2B421CB36D8B")]
	[ClassInterface(ClassInterfaceType.None)]
	public class BizBoxDocumentService : _BizBoxDocumentService {

		public const string DOCTYPE_ESLOG_2_0 = "ESLOG.2_0";
		public const string DOCTYPE_ESLOG_1_6 = "ESLOG.E";
		public const string DOCTYPE_UBL_2_1 = "UBL.2_1";

		private string bizboxApiUrl = "";
		/// <summary>
		/// Defaults to "" rather than null, so the null check below fails for the GUID only when a
		/// caller has explicitly assigned null.
		/// </summary>
		private string bizboxGuid = "";

		public BizBoxDocumentService() {
		}

		public BizBoxDocumentService(string baseUrl, string userGuid) {
			this.bizboxApiUrl = baseUrl;
			this.bizboxGuid = userGuid;
		}

		public string BaseUrl {
			get { return bizboxApiUrl; }
			set { bizboxApiUrl = value; }
		}

		public string UserGuid {
			get { return bizboxGuid; }
			set { bizboxGuid = value; }
		}

		public string DocumentTypeEslog20 {
			get { return DOCTYPE_ESLOG_2_0; }
		}

		public string DocumentTypeEslog16 {
			get { return DOCTYPE_ESLOG_1_6; }
		}

		public string DocumentTypeUbl21 {
			get { return DOCTYPE_UBL_2_1; }
		}

		public BizBoxResponseStringModel TransformEslog(string eAddress, string documentFormat, string body) {
			// Blocks the calling thread until TransformEslogAsync completes and returns its
			// result.
			return this.TransformEslogAsync(eAddress, documentFormat, body).ConfigureAwait(false).GetAwaiter().GetResult();
		}

		public async System.Threading.Tasks.Task<BizBoxResponseStringModel> TransformEslogAsync(string eAddress, string documentFormat, string body) {
			string commandPath = "/documents/transform";

			BizBoxResponseStringModel response = new BizBoxResponseStringModel();

			// body is not part of this check. A null body reaches Encoding.UTF8.GetBytes, which
			// throws ArgumentNullException.
			if (this.bizboxGuid == null || eAddress == null || documentFormat == null) {
				response.isInputValid = false;
				response.success = false;

				if (bizboxGuid == null) {
					response.errorMessage += "userGuid je zahtevan podatek" + System.Environment.NewLine;
				}

				if (eAddress == null) {
					response.errorMessage += "eAddress je zahtevan podatek" + System.Environment.NewLine;
				}

				if (documentFormat == null) {
					response.errorMessage += "Format je zahtevan podatek" + System.Environment.NewLine;
				}
				return response;
			}

			response.isInputValid = true;

			System.UriBuilder uriBuild = new System.UriBuilder(this.bizboxApiUrl + commandPath);

			Dictionary<string, string> queryParams = new Dictionary<string, string>();
			queryParams.Add("guid", this.bizboxGuid);
			queryParams.Add("eAddress", eAddress);
			// documentFormat is passed through unchanged as docFormatOut, for example "UBL.2_1"
			// from DOCTYPE_UBL_2_1.
			queryParams.Add("docFormatOut", documentFormat);

			uriBuild.Query = HttpService.GenerateQueryString(queryParams);

			HttpOptionsModel httpOptions = new HttpOptionsModel();
			httpOptions.baseUrl = this.bizboxApiUrl;

			HttpService httpService = new HttpService(httpOptions);

			httpService.Open();

			// The body becomes UTF-8 bytes and then Base64 text. For example, "abc" is sent as
			// "YWJj".
			HttpRequestModel httpRequest = new HttpRequestModel() {
				url = uriBuild.ToString(),
				method = HttpMethodEnum.POSTTEXT,
				bodyString = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(body)),
			};

			httpRequest.requestHeaders = new Dictionary<string, List<string>>();
			httpRequest.requestHeaders.Add("Accept", new List<string>() { "text/plain" });

			HttpResponseModel httpResponse = await httpService.ExecuteRequest(httpRequest);

			response.success = httpResponse.success;
			response.errorCode = ((int)httpResponse.statusCode).ToString();
			response.errorMessage = httpResponse.statusLine;

			// On success the content is treated as Base64 and decoded to UTF-8; content that is
			// not valid Base64 makes Convert.FromBase64String throw FormatException. On failure
			// the raw reply text is kept in data.
			if (httpResponse.success) response.data = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(httpResponse.contentString));
			else response.data = httpResponse.contentString;

			return response;
		}

		public BizBoxResponseStringModel TransformEslogCP(int codePage, string eAddress, string documentFormat, string body) {
			return this.TransformEslogCPAsync(codePage, eAddress, documentFormat, body).ConfigureAwait(false).GetAwaiter().GetResult();
		}

		/// <summary>
		/// Same request as TransformEslogAsync. codePage affects only how the decoded response
		/// bytes are read, and the request body is still encoded as UTF-8.
		/// </summary>
		public async System.Threading.Tasks.Task<BizBoxResponseStringModel> TransformEslogCPAsync(int codePage, string eAddress, string documentFormat, string body) {
			string commandPath = "/documents/transform";

			BizBoxResponseStringModel response = new BizBoxResponseStringModel();

			if (this.bizboxGuid == null || eAddress == null || documentFormat == null) {
				response.isInputValid = false;
				response.success = false;

				if (bizboxGuid == null) {
					response.errorMessage += "userGuid je zahtevan podatek" + System.Environment.NewLine;
				}

				if (eAddress == null) {
					response.errorMessage += "eAddress je zahtevan podatek" + System.Environment.NewLine;
				}

				if (documentFormat == null) {
					response.errorMessage += "Format je zahtevan podatek" + System.Environment.NewLine;
				}
				return response;
			}

			response.isInputValid = true;

			System.UriBuilder uriBuild = new System.UriBuilder(this.bizboxApiUrl + commandPath);

			Dictionary<string, string> queryParams = new Dictionary<string, string>();
			queryParams.Add("guid", this.bizboxGuid);
			queryParams.Add("eAddress", eAddress);
			queryParams.Add("docFormatOut", documentFormat);

			uriBuild.Query = HttpService.GenerateQueryString(queryParams);

			HttpOptionsModel httpOptions = new HttpOptionsModel();
			httpOptions.baseUrl = this.bizboxApiUrl;

			HttpService httpService = new HttpService(httpOptions);

			httpService.Open();

			HttpRequestModel httpRequest = new HttpRequestModel() {
				url = uriBuild.ToString(),
				method = HttpMethodEnum.POSTTEXT,
				bodyString = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(body)),
			};

			httpRequest.requestHeaders = new Dictionary<string, List<string>>();
			httpRequest.requestHeaders.Add("Accept", new List<string>() { "text/plain" });

			HttpResponseModel httpResponse = await httpService.ExecuteRequest(httpRequest);

			response.success = httpResponse.success;
			response.errorCode = ((int)httpResponse.statusCode).ToString();
			response.errorMessage = httpResponse.statusLine;

			// Encoding.GetEncoding throws when codePage names an encoding that is not available,
			// so an unknown code page fails only after the request has already run.
			if (httpResponse.success) response.data = System.Text.Encoding.GetEncoding(codePage).GetString(System.Convert.FromBase64String(httpResponse.contentString));
			else response.data = httpResponse.contentString;

			return response;
		}

	}
}
