// Stand-in for the tourism authority's service (AJPES): HTTP Basic with a non-empty user name and
// password; the code lists of data/ajpes-sifranti.json at /sifranti/{name}; /knjigaGostov and
// /mesecnoPorocilo check every row and answer a new packet with each row's errors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace StandInServer
{
	public static class Ajpes
	{
		public static readonly string[] Hosts = { "wwwt.ajpes.si", "www.ajpes.si" };
		private const string Root = "/eTurizem/api";
		private static int packets;

		public static void Handle(HttpListenerContext context, string path)
		{
			string user = "", password = "";
			string header = context.Request.Headers["Authorization"] ?? "";
			if (header.StartsWith("Basic "))
			{
				string[] pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))).Split(new[] { ':' }, 2);
				user = pair[0];
				password = pair.Length > 1 ? pair[1] : "";
			}
			if (user == "" || password == "") { Program.Reply(context, 401, "Napačno uporabniško ime ali geslo"); return; }

			JavaScriptSerializer json = new JavaScriptSerializer();
			var lists = json.Deserialize<Dictionary<string, ArrayList>>(File.ReadAllText(Path.Combine(Program.DataDir, "ajpes-sifranti.json")));
			if (path.StartsWith(Root + "/sifranti/") && lists.ContainsKey(path.Substring(Root.Length + 10)))
			{
				Program.Reply(context, 200, json.Serialize(lists[path.Substring(Root.Length + 10)]), "application/json");
				return;
			}
			if (path != Root + "/knjigaGostov" && path != Root + "/mesecnoPorocilo") { Program.Reply(context, 404, "Ni najdeno"); return; }

			var codes = lists.ToDictionary(l => l.Key, l => l.Value.Cast<Dictionary<string, object>>().ToList());
			var request = json.Deserialize<Dictionary<string, ArrayList>>(Program.BodyText(context.Request));
			var rows = new List<object>();
			foreach (Dictionary<string, object> row in request["rows"])
			{
				var errors = new List<object>();
				Action<int, string> error = (id, detail) => errors.Add(new Dictionary<string, object> {
					{ "errorId", id },
					{ "errorMessage", codes["napake"].First(n => Convert.ToInt32(n["errorId"]) == id)["description"] + ": " + detail },
				});
				if (path == Root + "/knjigaGostov") CheckGuest(row, codes, error);
				else CheckMonth(row, error);
				rows.Add(new Dictionary<string, object> { { "rowId", row["rowId"] }, { "errors", errors } });
			}
			var packet = new Dictionary<string, object> {
				{ "packetId", "P" + System.Threading.Interlocked.Increment(ref packets).ToString("D6") },
				{ "packetDate", DateTime.Now.ToString("s", CultureInfo.InvariantCulture) },
				{ "rows", rows },
			};
			Program.Reply(context, 200, json.Serialize(packet), "application/json");
		}

		private static void CheckGuest(Dictionary<string, object> row, Dictionary<string, List<Dictionary<string, object>>> codes, Action<int, string> error)
		{
			Func<string, string> text = name => Convert.ToString(row.ContainsKey(name) ? row[name] : null) ?? "";
			Func<string, DateTime> date = name => DateTime.ParseExact(text(name), "yyyy-MM-dd", CultureInfo.InvariantCulture);
			if (text("first_name").Trim() == "") error(1, "first_name");
			if (text("last_name").Trim() == "") error(2, "last_name");
			if (!codes["drzave"].Any(c => (string)c["code"] == text("country_code"))) error(3, text("country_code"));
			if (!codes["tipiDokumentov"].Any(c => (string)c["code"] == text("document_type"))) error(4, text("document_type"));
			int taxExcuse = Convert.ToInt32(row["tax_excuse"]);
			if (taxExcuse != 0 && !codes["oprostitveTakse"].Any(c => Convert.ToInt32(c["idTax"]) == taxExcuse)) error(5, taxExcuse.ToString());
			if (date("date_of_departure") < date("date_of_arrival")) error(6, text("date_of_departure"));
			if (date("birthday") >= date("date_of_arrival")) error(7, text("birthday"));
		}

		private static void CheckMonth(Dictionary<string, object> row, Action<int, string> error)
		{
			int year = Convert.ToInt32(row["year"]), month = Convert.ToInt32(row["month"]), opened = Convert.ToInt32(row["opened_days"]);
			if (month < 1 || month > 12) error(8, month.ToString());
			else if (opened < 0 || opened > DateTime.DaysInMonth(year, month)) error(9, opened.ToString());
			if (Convert.ToInt32(row["units_sold"]) < 0) error(10, row["units_sold"].ToString());
		}
	}
}
