// Stand-in for the EU VAT register: GET /ZavezanciEU/{country}/{number}, looked up in data/vat-register.txt
// (country|number|name|address a line); a number that is not in it answers valid false.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web.Script.Serialization;

namespace StandInServer
{
	public static class VatRegister
	{
		public static void Lookup(HttpListenerContext context, string path)
		{
			string[] parts = path.Trim('/').Split('/');
			if (parts.Length != 3 || parts[0] != "ZavezanciEU") { Program.Reply(context, 404, "Ni najdeno"); return; }
			var answer = new Dictionary<string, object> {
				{ "success", true }, { "valid", false }, { "memberStateCode", parts[1] }, { "vatNumber", parts[2] }, { "name", "" }, { "address", "" },
			};
			foreach (string line in File.ReadAllLines(System.IO.Path.Combine(Program.DataDir, "vat-register.txt")))
			{
				string[] fields = line.Split('|');
				if (fields.Length == 4 && fields[0] == parts[1].ToUpper() && fields[1] == parts[2])
				{
					answer["valid"] = true;
					answer["name"] = fields[2];
					answer["address"] = fields[3];
				}
			}
			Program.Reply(context, 200, new JavaScriptSerializer().Serialize(answer), "application/json");
		}
	}
}
