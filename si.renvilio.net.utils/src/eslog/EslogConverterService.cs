/*
 * Sends a file to a remote conversion endpoint and writes the converted bytes it returns to a
 * second path. The constructor settles the proxy once. A proxy.config file in the process's
 * current directory wins; otherwise the system default proxy for the service address is used.
 * zbsConvert reads that state on every call to build its HttpClientHandler, and
 * ConvertESlog16FileTo20File wraps it with file reading and writing.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

using System.Net;
using System.Net.Http;
using si.renvilio.net.utils.general;

namespace si.renvilio.net.utils.eslog {
	// ---------------------------------
	// --- EslogConverterService
	// ---------------------------------
	[Guid("D5DCC60C-5CD8-4CBA-B9B7-5ED422E555D2")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class EslogConverterService : _EslogConverterService {

		/// <summary>
		/// Resolved through InfoService, so it is the working directory at construction time, not
		/// the assembly's folder.
		/// </summary>
		private string currentDirectory = "";
		private string proxyConfigPath = "";
		/// <summary>
		/// Only set when no proxy.config exists; null means no explicit proxy is configured.
		/// </summary>
		Uri proxyUri = null;
		/// <summary>
		/// Only set when proxy.config exists; it then takes precedence over proxyUri in zbsConvert.
		/// </summary>
		ProxyConfigModel proxyConfig = null;

		private static readonly string zbsConverterUrl = @"https://www.pretvornik-eracun.si/";
		private static readonly string zbsProductVersion = "1.20.0921.39231";
		private static readonly string zbsAppID = "YOUR_CONVERTER_APP_ID";
		private static readonly string proxyConfigFile = "proxy.config";

		public EslogConverterService() {
			this.currentDirectory = new si.renvilio.net.utils.general.InfoService().GetCurrentDirectory();
			this.proxyConfigPath = Path.Combine(currentDirectory, proxyConfigFile);
			if(File.Exists(this.proxyConfigPath)) {
				this.proxyConfig = new ProxyConfigModel();
				this.proxyConfig.LoadFromFile(this.proxyConfigPath);
			} else {
				// GetProxy returns the destination itself when no proxy applies to it.
				this.proxyUri = System.Net.WebRequest.DefaultWebProxy.GetProxy(new Uri(zbsConverterUrl));
				// A result equal to the service address therefore means "no proxy", so the field
				// is cleared and zbsConvert leaves the handler's proxy untouched.
				if(this.proxyUri.AbsoluteUri == new Uri(zbsConverterUrl).AbsoluteUri) this.proxyUri = null;
			}
		}

		public bool ConvertESlog16FileTo20File(string eslog16, string eslog20) {

			// A missing input file or any failure in zbsConvert throws, so the method only ever
			// returns true.
			byte[] fileBytes = File.ReadAllBytes(eslog16);
			byte[] res = zbsConvert(fileBytes, Path.GetFileName(eslog16), true);
			// Overwrites eslog20 if it exists. Nothing is written when the conversion throws.
			File.WriteAllBytes(eslog20, res);

			return true;
		}

		private byte[] zbsConvert(byte[] fileBytes, string fileName, bool withComments) {
			byte[] bytes = null;

			HttpClientHandler httpClientHandler = new HttpClientHandler();
			if(this.proxyConfig != null) {
				httpClientHandler.Proxy = new WebProxy {
					Address = new Uri(this.proxyConfig.address),
					UseDefaultCredentials = this.proxyConfig.defaultCredentials,
				};
				// With defaultCredentials false, the username and password from proxy.config are
				// attached instead of the process's credentials.
				if(!this.proxyConfig.defaultCredentials) {
					httpClientHandler.Proxy.Credentials = new NetworkCredential(this.proxyConfig.username, this.proxyConfig.password);
				}
			} else if(this.proxyUri != null) {
				httpClientHandler.Proxy = new WebProxy {
					Address = this.proxyUri,
					UseDefaultCredentials = true,
				};
			}
			// Disposing the HttpClient also disposes the handler passed to it, so a new handler is
			// built for every call.
			using(HttpClient httpClient = new HttpClient(httpClientHandler)) {

				using(MultipartFormDataContent multipartContent = new MultipartFormDataContent()) {

					// Send ESlog16 file to convert
					multipartContent.Add(new ByteArrayContent(fileBytes), "formFile", fileName);
					// Send boolean
					multipartContent.Add(new StringContent(withComments.ToString()), "addComments");
					multipartContent.Add(new StringContent(zbsAppID), "mehString");
					multipartContent.Add(new StringContent(zbsProductVersion), "version");

					// call to conversion service
					Uri url = new Uri(zbsConverterUrl.TrimEnd(new char[] { '/' }) + "/api/Data/ESlogConvert", UriKind.Absolute);


					// .Result blocks until the request completes. Transport failures surface
					// wrapped in an AggregateException.
					using(HttpResponseMessage response = httpClient.PostAsync(url.ToString(), multipartContent).Result) {
						// Any status other than 200, including other 2xx codes, counts as failure,
						// and the response body becomes the exception message.
						if(response.StatusCode != System.Net.HttpStatusCode.OK) {
							throw new Exception(response.Content.ReadAsStringAsync().Result);
						} else {
							bytes = response.Content.ReadAsByteArrayAsync().Result;
						}
					}
				}
			}
			return bytes;
		}

	} // eofc
} // eons
