/*
 * Looks up an EU VAT number through an HTTP JSON service and maps the reply onto a COM-visible
 * VatEUModel. Callers pass either a country code and number separately, or one string whose first
 * two characters are the country code; both paths trim the input and end in loadFromService. Any
 * failure inside the lookup, from a network error to a missing JSON key, yields a model with
 * success false instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Web.Script.Serialization;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.vateu {

	// ---------------------------------
	// --- VatEU
	// ---------------------------------

	[Guid("E14C26F2-2C46-4733-A3A7-E0B92DAC78ED")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class VatEUModel : _VatEUModel {
		public bool success { get; set; } = false;
		public bool valid { get; set; } = false;
		public string memberStateCode { get; set; } = "";
		public string vatNumber { get; set; } = "";
		public string name { get; set; } = "";
		public string address { get; set; } = "";
	}


	[Guid("8C4D3951-D069-4B4B-8B16-5089F2F22EA4")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class VatEUService : _VatEUService {
		public VatEUModel VatEUGetByCountryAndVat(string countryCode, string vatNumber) {
			// These Trim calls sit outside the try, so null arguments throw here rather than
			// returning an unsuccessful model.
			countryCode = countryCode.Trim();
			vatNumber = vatNumber.Trim();
			return this.loadFromService(countryCode, vatNumber);
		}
		public VatEUModel VatEUGetByFullVat(string vatNumber) {
			vatNumber = vatNumber.Trim();
			// Input shorter than four characters after trimming returns an unsuccessful model
			// without a request. "XX 1234" splits into "XX" and " 1234", which the next method
			// trims to "1234".
			if(string.IsNullOrEmpty(vatNumber) || vatNumber.Length < 4) return new VatEUModel { success = false };

			string countryCode = vatNumber.Substring(0, 2);
			string vatRSNumber = vatNumber.Substring(2);
			return VatEUGetByCountryAndVat(countryCode, vatRSNumber);
		}

		private VatEUModel loadFromService(string countryCode, string vatNumber) {
			VatEUModel vatEu = new VatEUModel();
			try {
				string url = @"http://vat-registry.example/ZavezanciEU/" + countryCode + "/" + vatNumber;

				string resZavez;
				HttpWebRequest reqZavez = (HttpWebRequest)WebRequest.Create(url);
				reqZavez.Method = "GET";
				// GetResponse throws a WebException for error statuses, which the catch turns into
				// an unsuccessful model.
				using (WebResponse resZavezResp = reqZavez.GetResponse()) {
					using (Stream resStr = resZavezResp.GetResponseStream()) { using (StreamReader sr = new StreamReader(resStr)) { resZavez = sr.ReadToEnd(); } }
					resZavezResp.Close();
				}

				JavaScriptSerializer serializer = new JavaScriptSerializer();
				// The cast fails unless the reply is a JSON object, and each indexer below throws
				// on a missing key; both cases land in the catch.
				Dictionary<string, object> jsonObjZavez = (Dictionary<string, object>)serializer.Deserialize<dynamic>(resZavez);

				// A JSON null converts to false here, and to an empty string for the text fields.
				vatEu.success = Convert.ToBoolean(jsonObjZavez["success"]);
				vatEu.valid = Convert.ToBoolean(jsonObjZavez["valid"]);
				vatEu.memberStateCode = Convert.ToString(jsonObjZavez["memberStateCode"]);
				vatEu.vatNumber = Convert.ToString(jsonObjZavez["vatNumber"]);
				vatEu.name = Convert.ToString(jsonObjZavez["name"]);
				vatEu.address = Convert.ToString(jsonObjZavez["address"]);
			} catch {
				// Replaces the partly filled model so a failure never mixes reply values with
				// defaults.
				vatEu = new VatEUModel { success = false };
			}

			return vatEu;
		}

	}



}
