/*
 * Wraps one HttpClient that sends requests described by HttpRequestModel and returns the results
 * as HttpResponseModel. Open must run before ExecuteRequest. ExecuteRequest applies any supplied
 * headers to the client's defaults, picks one of the private execute helpers by method, and passes
 * each HttpResponseMessage through httpBuildResponseAsync. The client and its default headers are
 * state shared by every call until Close disposes the client. HttpOptionsModel supplies the
 * handler flags, the timeout and the TLS protocols that Open applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using System.Net.Http;

namespace si.renvilio.net.utils.general {
	/// <summary>
	/// Describes one request. GET and DELETE send no body, the text and JSON variants send
	/// bodyString, and the multipart variants send bodyMultipart.
	/// </summary>
	public class HttpRequestModel {
		public string url { get; set; } = "";
		public HttpMethodEnum method { get; set; } = HttpMethodEnum.GET;
		/// <summary>
		/// Null leaves the client's current default headers untouched. Any non-null dictionary
		/// clears them first, so an empty dictionary removes every previously set header.
		/// </summary>
		public Dictionary<string, List<string>> requestHeaders { get; set; } = null;
		public string bodyString { get; set; } = "";
		/// <summary>
		/// Only POSTMULTIPART and PUTMULTIPART read this. The caller builds it, and it is sent as
		/// is.
		/// </summary>
		public MultipartFormDataContent bodyMultipart { get; set; } = null;

		public bool readAsJson { get; set; } = false;
		/// <summary>
		/// The byte-array flag is read independently, so setting both makes httpBuildResponseAsync
		/// read the content twice, once per form.
		/// </summary>
		public bool readAsString { get; set; } = true;
		public bool readAsByteArray { get; set; } = false;

		public HttpRequestModel() { }
	}

	/// <summary>
	/// url, method and requestHeaders echo the request; requestHeaders is the same dictionary
	/// object, not a copy.
	/// </summary>
	public class HttpResponseModel {
		public string url { get; set; } = "";
		public HttpMethodEnum method { get; set; } = HttpMethodEnum.GET;
		public Dictionary<string, List<string>> requestHeaders { get; set; } = null;
		public Dictionary<string, List<string>> responseHeaders { get; set; } = null;
		public bool success { get; set; } = false;
		/// <summary>
		/// httpBuildResponseAsync always overwrites this default with the real status.
		/// </summary>
		public System.Net.HttpStatusCode statusCode { get; set; } = HttpStatusCode.BadRequest;
		public string statusLine { get; set; } = "";
		/// <summary>
		/// Stays null when the request's readAsString is false.
		/// </summary>
		public string contentString { get; set; } = null;
		public byte[] contentByteArray { get; set; } = null;
		public object contentObject { get; set; } = null;
		public HttpResponseModel() { }
	}

	public class HttpService {
		private readonly HttpOptionsModel options;
		/// <summary>
		/// Null before Open and after Close; ExecuteRequest checks this field before doing anything
		/// else.
		/// </summary>
		private HttpClient client = null;

		public HttpService(HttpOptionsModel options) {
			this.options = options;
		}

		/// <summary>
		/// A second Open keeps the existing client and only clears its default headers, so handler
		/// options and timeout keep their first values.
		/// </summary>
		public void Open() {
			if(client != null) {
				Reset();
			} else {
				HttpClientHandler httpHandler = new HttpClientHandler() {
					UseProxy = options.useProxyServer,
					UseCookies = options.useCookies,
					UseDefaultCredentials = options.useDefaultCredentials,
				};
				// The handler is handed to the client, so disposing the client in Close also ends
				// the handler's use.
				client = new HttpClient(httpHandler);
				client.Timeout = options.timeout;
			}
			// Process-wide setting that affects every ServicePointManager-based connection in the
			// process, not only this client.
			ServicePointManager.SecurityProtocol = options.sslProtocols;
		}
		/// <summary>
		/// After Close, a later Open builds a fresh client, which picks up the current option
		/// values.
		/// </summary>
		public void Close() {
			if(client != null) client.Dispose();
			client = null;
		}

		/// <summary>
		/// Only the default headers are cleared; the client, its handler and its timeout stay as
		/// built.
		/// </summary>
		public void Reset() {
			if(client != null) client.DefaultRequestHeaders.Clear();
		}

		public async System.Threading.Tasks.Task<HttpResponseModel> ExecuteRequest(HttpRequestModel request) {
			// Returns null when Open has not been called or the client was closed.
			if(client == null) return null;
			// Headers go on before dispatch so this request carries them. Because they sit on the
			// shared client, concurrent calls all send whichever set was applied last.
			httpSetRequestHeaders(request);

			HttpResponseModel response = null;
			// An undefined enum value falls through and returns null.
			switch(request.method) {
				case HttpMethodEnum.DELETE: response = await executeDelete(request); break;
				case HttpMethodEnum.GET: response = await executeGet(request); break;
				case HttpMethodEnum.POSTTEXT: response = await executePostText(request); break;
				case HttpMethodEnum.POSTJSON: response = await executePostJson(request); break;
				case HttpMethodEnum.POSTMULTIPART: response = await executePostMultipart(request); break;
				case HttpMethodEnum.PUTTEXT: response = await executePutText(request); break;
				case HttpMethodEnum.PUTJSON: response = await executePutJson(request); break;
				case HttpMethodEnum.PUTMULTIPART: response = await executePutMultipart(request); break;
			}
			// A non-success status does not throw; it is reported through success and statusCode.
			// Network failures and timeouts from HttpClient propagate to the caller as exceptions.
			return response;
		}

		/// <summary>
		/// Keys and values are percent-encoded and joined with "&amp;", e.g. {a:"1 2", b:"x"} gives
		/// "a=1%202&amp;b=x". A null value throws.
		/// </summary>
		public static string GenerateQueryString(Dictionary<string, string> parameters) {
			string queryString = "";
			foreach (KeyValuePair<string, string> item in parameters) {
				queryString += string.Format("{0}={1}&", Uri.EscapeDataString(item.Key), Uri.EscapeDataString(item.Value));
			}
			// EscapeDataString turns any '&' inside a key or value into %26, so TrimEnd strips
			// only the final separator. An empty dictionary yields an empty string.
			return queryString.TrimEnd(new char[] { '&' });
		}

		/// <summary>
		/// bodyString and bodyMultipart are ignored here, as they are in executeGet.
		/// </summary>
		private async System.Threading.Tasks.Task<HttpResponseModel> executeDelete(HttpRequestModel request) {
			HttpResponseMessage httpResponse = await client.DeleteAsync(request.url);
			return await httpBuildResponseAsync(request, httpResponse);
		}
		private async System.Threading.Tasks.Task<HttpResponseModel> executeGet(HttpRequestModel request) {
			HttpResponseMessage httpResponse = await client.GetAsync(request.url);
			return await httpBuildResponseAsync(request, httpResponse);
		}
		private async System.Threading.Tasks.Task<HttpResponseModel> executePostText(HttpRequestModel request) {
			// The text and JSON helpers differ only in media type. With UTF-8, the header becomes
			// text/plain; charset=utf-8.
			HttpContent content = new StringContent(request.bodyString, Encoding.UTF8, "text/plain");
			HttpResponseMessage httpResponse = await client.PostAsync(request.url, content);
			return await httpBuildResponseAsync(request, httpResponse);
		}
		private async System.Threading.Tasks.Task<HttpResponseModel> executePostJson(HttpRequestModel request) {
			HttpContent content = new StringContent(request.bodyString, Encoding.UTF8, "application/json");
			HttpResponseMessage httpResponse = await client.PostAsync(request.url, content);
			return await httpBuildResponseAsync(request, httpResponse);
		}
		private async System.Threading.Tasks.Task<HttpResponseModel> executePostMultipart(HttpRequestModel request) {
			// No content is built here; the caller's multipart object, with its boundary and
			// parts, goes out unchanged.
			HttpResponseMessage httpResponse = await client.PostAsync(request.url, request.bodyMultipart);
			return await httpBuildResponseAsync(request, httpResponse);
		}
		private async System.Threading.Tasks.Task<HttpResponseModel> executePutText(HttpRequestModel request) {
			HttpContent content = new StringContent(request.bodyString, Encoding.UTF8, "text/plain");
			HttpResponseMessage httpResponse = await client.PutAsync(request.url, content);
			return await httpBuildResponseAsync(request, httpResponse);
		}
		private async System.Threading.Tasks.Task<HttpResponseModel> executePutJson(HttpRequestModel request) {
			HttpContent content = new StringContent(request.bodyString, Encoding.UTF8, "application/json");
			HttpResponseMessage httpResponse = await client.PutAsync(request.url, content);
			return await httpBuildResponseAsync(request, httpResponse);
		}
		private async System.Threading.Tasks.Task<HttpResponseModel> executePutMultipart(HttpRequestModel request) {
			HttpResponseMessage httpResponse = await client.PutAsync(request.url, request.bodyMultipart);
			return await httpBuildResponseAsync(request, httpResponse);
		}

		/// <summary>
		/// Only headers on the response itself are copied; content headers such as Content-Type are
		/// not. readAsJson is never consulted, so contentObject stays null.
		/// </summary>
		private async System.Threading.Tasks.Task<HttpResponseModel> httpBuildResponseAsync(HttpRequestModel request, HttpResponseMessage httpResponse) {
			// A new model is created for each call, so no result state carries over between
			// requests.
			HttpResponseModel response = new HttpResponseModel();
			response.url = request.url;
			response.method = request.method;
			response.requestHeaders = request.requestHeaders;
			foreach (var header in httpResponse.Headers) {
				// The dictionary is created only when at least one header exists, so
				// responseHeaders stays null for a header-less response.
				if(response.responseHeaders == null) response.responseHeaders = new Dictionary<string, List<string>>();
				// A repeated key appends its values instead of replacing them. Each value stays a
				// separate list entry, unlike the comma-joined request side.
				if(!response.responseHeaders.ContainsKey(header.Key)) response.responseHeaders.Add(header.Key, header.Value.ToList());
				else response.responseHeaders[header.Key].AddRange(header.Value.ToList());
			}
			response.statusCode = httpResponse.StatusCode;
			response.statusLine = httpResponse.ReasonPhrase;
			// True for status codes 200 to 299. For example, 404 gives false with statusCode
			// NotFound.
			response.success = httpResponse.IsSuccessStatusCode;
			if(request.readAsString) response.contentString = await httpResponse.Content.ReadAsStringAsync();
			if(request.readAsByteArray) response.contentByteArray = await httpResponse.Content.ReadAsByteArrayAsync();
			return response;
		}

		private void httpSetRequestHeaders(HttpRequestModel request) {
			if(request.requestHeaders != null) {
				// Headers live on the shared client, so they persist into later requests that pass
				// null headers. Each list is sent as one comma-joined value.
				client.DefaultRequestHeaders.Clear();
				// For example, {"Accept": ["a","b"]} is sent as Accept: a,b. Add validates header
				// names, so a content header such as Content-Type throws here.
				foreach(KeyValuePair<string, List<string>> items in request.requestHeaders) client.DefaultRequestHeaders.Add(items.Key, string.Join(",", items.Value));
			}
		}



	}

	/// <summary>
	/// Open reads these values when it first builds the client.
	/// </summary>
	public class HttpOptionsModel {
		public string baseUrl { get; set; } = "";
		public bool useProxyServer { get; set; } = false;
		public bool useCookies { get; set; } = false;
		public bool useDefaultCredentials { get; set; } = false;
		/// <summary>
		/// Default timeout of one minute, with TLS 1.1 and 1.2 allowed.
		/// </summary>
		public System.Net.SecurityProtocolType sslProtocols { get; set; } = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
		public TimeSpan timeout { get; set; } = new TimeSpan(0, 1, 0);
	}



}
