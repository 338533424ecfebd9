/*
 * Sends a login to a BizBox REST endpoint: userName and password go as query parameters in a POST
 * to BaseUrl + "/login", and the plain-text reply comes back in a BizBoxResponseStringModel. Login
 * is a blocking wrapper around LoginAsync. BaseUrl comes from the constructor or the property. The
 * test and production URL constants are only exposed through read-only properties and are never
 * applied on their own, so a caller must pass one of them in. Null credentials return an
 * invalid-input response without any network call.
 */
using System.Net.Http;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using si.renvilio.net.utils.general;

namespace si.renvilio.net.utils.bizbox {
	[ComVisible(true)]
	[Guid("B2D53376-0172-49C7-AD82-6D31D9D874CC")]
	[ClassInterface(ClassInterfaceType.None)]
	public class BizBoxAccountService : _BizBoxAccountService {

		public const string BIZBOX_URL_TEST = "https://demo.zzi.si/eStoritveRest/EStoritveRest";
		public const string BIZBOX_URL_PROD = "https://ws.zzi.si/eStoritveRest/EStoritveRest";

		/// <summary>
		/// Starts empty, so after the parameterless constructor BaseUrl must be set before Login is
		/// called.
		/// </summary>
		private string bizboxApiUrl = "";

		public BizBoxAccountService() {
		}

		public BizBoxAccountService(string baseUrl) {
			this.bizboxApiUrl = baseUrl;
		}

		public string BaseUrl {
			get { return bizboxApiUrl; }
			set { bizboxApiUrl = value; }
		}

		public string BizBoxUrlTest {
			get { return BIZBOX_URL_TEST; }
		}

		public string BizBoxUrlProd {
			get { return BIZBOX_URL_PROD; }
		}

		public BizBoxResponseStringModel Login(string userName, string password) {
			// Synchronous entry point: blocks the calling thread until LoginAsync completes and
			// returns its result.
			return this.LoginAsync(userName, password).ConfigureAwait(false).GetAwaiter().GetResult();
		}

		public async System.Threading.Tasks.Task<BizBoxResponseStringModel> LoginAsync(string userName, string password) {
			string commandPath = "/login";

			BizBoxResponseStringModel response = new BizBoxResponseStringModel();

			// Both values are checked before returning, so errorMessage can hold two lines. For
			// example, if both are null it gets the userName line followed by the password line.
			if (userName == null || password == null) {
				response.isInputValid = false;
				response.success = false;

				if (userName == null) {
					response.errorMessage += "userName je zahtevan podatek" + System.Environment.NewLine;
				}

				if (password == null) {
					response.errorMessage += "password je zahtevan podatek" + System.Environment.NewLine;
				}

				return response;
			}

			response.isInputValid = true;

			System.UriBuilder uriBuild = new System.UriBuilder(this.bizboxApiUrl + commandPath);

			Dictionary<string, string> queryParams = new Dictionary<string, string>();
			queryParams.Add("userName", userName);
			queryParams.Add("password", password);

			// The credentials travel in the query string, not in the request body, which is sent
			// empty.
			uriBuild.Query = HttpService.GenerateQueryString(queryParams);

			HttpOptionsModel httpOptions = new HttpOptionsModel();
			httpOptions.baseUrl = this.bizboxApiUrl;

			// Each call builds and opens its own HttpService from the current BaseUrl. Nothing is
			// kept between calls.
			HttpService httpService = new HttpService(httpOptions);

			httpService.Open();

			HttpRequestModel httpRequest = new HttpRequestModel() {
				url = uriBuild.ToString(),
				method = HttpMethodEnum.POSTTEXT,
				bodyString = "",
			};

			httpRequest.requestHeaders = new Dictionary<string, List<string>>();
			httpRequest.requestHeaders.Add("Accept", new List<string>() { "text/plain" });

			HttpResponseModel httpResponse = await httpService.ExecuteRequest(httpRequest);

			response.success = httpResponse.success;
			// Holds the numeric HTTP status even on success, for example "200", while errorMessage
			// receives the status line.
			response.errorCode = ((int)httpResponse.statusCode).ToString();
			response.errorMessage = httpResponse.statusLine;

			// data is filled only on success. On failure it stays null and the status fields carry
			// the outcome.
			if (response.success) response.data = httpResponse.contentString;

			return response;
		}



	}
}
