// Stand-ins for the e-invoice exchange (login, document transform) and the eSLOG converter.
// Both build their documents from the eSLOG 1.6 input's invoice number and date.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace StandInServer
{
	public static class EInvoice
	{
		private const string ESLOG_2_0 = "ESLOG.2_0", ESLOG_1_6 = "ESLOG.E", UBL_2_1 = "UBL.2_1";
		private static readonly HashSet<string> issuedGuids = new HashSet<string>();

		private class Invoice { public string Number, Date; }

		public static void Exchange(HttpListenerContext context, string path)
		{
			var query = context.Request.QueryString;
			if (path.EndsWith("/login"))
			{
				string user = query["userName"], password = query["password"];
				if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password)) { Program.Reply(context, 401, "Napačno uporabniško ime ali geslo"); return; }
				// The same user gets the same guid each time.
				string guid;
				using (MD5 md5 = MD5.Create()) guid = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(user))).ToString();
				lock (issuedGuids) issuedGuids.Add(guid);
				Program.Reply(context, 200, guid);
			}
			else if (path.EndsWith("/documents/transform"))
			{
				bool known;
				lock (issuedGuids) known = query["guid"] != null && issuedGuids.Contains(query["guid"]);
				if (!known) { Program.Reply(context, 401, "Neveljaven guid"); return; }
				string format = query["docFormatOut"], eAddress = query["eAddress"] ?? "";
				if (format != ESLOG_2_0 && format != ESLOG_1_6 && format != UBL_2_1) { Program.Reply(context, 400, "Neznan format: " + format); return; }
				Invoice invoice;
				try { invoice = Read16(Convert.FromBase64String(Program.BodyText(context.Request))); }
				catch (FormatException) { invoice = null; }
				if (invoice == null) { Program.Reply(context, 400, "Dokument ni račun eSLOG 1.6"); return; }
				byte[] output = format == ESLOG_2_0 ? Eslog20(invoice, eAddress, false) : format == UBL_2_1 ? Ubl21(invoice, eAddress) : Eslog16(invoice, eAddress);
				Program.Reply(context, 200, Convert.ToBase64String(output));
			}
			else Program.Reply(context, 404, "Ni najdeno");
		}

		public static void Converter(HttpListenerContext context, string path)
		{
			if (path != "/api/Data/ESlogConvert" || context.Request.HttpMethod != "POST") { Program.Reply(context, 404, "Ni najdeno"); return; }
			Dictionary<string, byte[]> fields = Multipart(context.Request);
			Invoice invoice = fields.ContainsKey("formFile") ? Read16(fields["formFile"]) : null;
			if (invoice == null) { Program.Reply(context, 400, "Datoteka ni račun eSLOG 1.6."); return; }
			bool comments = fields.ContainsKey("addComments") && Encoding.UTF8.GetString(fields["addComments"]) == "True";
			Program.Reply(context, 200, Eslog20(invoice, null, comments), "application/xml");
		}

		/// <summary>IzdaniRacunEnostavni/Racun/GlavaRacuna/StevilkaRacuna and Racun/DatumiRacuna/DatumRacuna, or null.</summary>
		private static Invoice Read16(byte[] bytes)
		{
			XmlDocument doc = new XmlDocument();
			try { doc.Load(new MemoryStream(bytes)); }
			catch (XmlException) { return null; }
			XmlElement root = doc.DocumentElement;
			if (root.LocalName != "IzdaniRacunEnostavni") return null;
			XmlNode number = Child(root, "Racun", "GlavaRacuna", "StevilkaRacuna");
			XmlNode date = Child(root, "Racun", "DatumiRacuna", "DatumRacuna");
			if (number == null || date == null) return null;
			string day = date.InnerText.Trim();
			return new Invoice { Number = number.InnerText.Trim(), Date = day.Length > 10 ? day.Substring(0, 10) : day };
		}

		private static XmlNode Child(XmlNode node, params string[] names)
		{
			foreach (string name in names)
			{
				XmlNode next = null;
				foreach (XmlNode child in node.ChildNodes) if (child.LocalName == name) { next = child; break; }
				if (next == null) return null;
				node = next;
			}
			return node;
		}

		private static byte[] Write(Encoding encoding, Action<XmlWriter> body)
		{
			MemoryStream buffer = new MemoryStream();
			using (XmlWriter writer = XmlWriter.Create(buffer, new XmlWriterSettings { Encoding = encoding, Indent = true }))
			{
				writer.WriteStartDocument();
				body(writer);
				writer.WriteEndDocument();
			}
			return buffer.ToArray();
		}

		private static void WritePath(XmlWriter writer, string ns, string value, string comment, params string[] names)
		{
			if (comment != null) writer.WriteComment(" " + comment + " ");
			foreach (string name in names) writer.WriteStartElement(name, ns);
			writer.WriteString(value);
			foreach (string name in names) writer.WriteEndElement();
		}

		private static byte[] Eslog20(Invoice invoice, string eAddress, bool comments)
		{
			const string ns = "urn:eslog:2.00";
			return Write(new UTF8Encoding(false), w =>
			{
				w.WriteStartElement("Invoice", ns);
				w.WriteStartElement("M_INVOIC", ns);
				WritePath(w, ns, invoice.Number, comments ? "IzdaniRacunEnostavni/Racun/GlavaRacuna/StevilkaRacuna" : null, "S_BGM", "C_C106", "D_1004");
				WritePath(w, ns, invoice.Date, comments ? "IzdaniRacunEnostavni/Racun/DatumiRacuna/DatumRacuna" : null, "S_DTM", "C_C507", "D_2380");
				if (!string.IsNullOrEmpty(eAddress)) WritePath(w, ns, eAddress, null, "G_SG2", "S_NAD", "C_C082", "D_3039");
				w.WriteEndElement();
				w.WriteEndElement();
			});
		}

		private static byte[] Ubl21(Invoice invoice, string eAddress)
		{
			const string ns = "urn:oasis:names:specification:ubl:schema:xsd:Invoice-2";
			const string cbc = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
			const string cac = "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2";
			return Write(new UTF8Encoding(false), w =>
			{
				w.WriteStartElement("Invoice", ns);
				w.WriteAttributeString("xmlns", "cbc", null, cbc);
				w.WriteAttributeString("xmlns", "cac", null, cac);
				w.WriteElementString("ID", cbc, invoice.Number);
				w.WriteElementString("IssueDate", cbc, invoice.Date);
				w.WriteStartElement("AccountingCustomerParty", cac);
				w.WriteStartElement("Party", cac);
				w.WriteElementString("EndpointID", cbc, eAddress);
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteEndElement();
			});
		}

		private static byte[] Eslog16(Invoice invoice, string eAddress)
		{
			return Write(Encoding.GetEncoding(1250), w =>
			{
				w.WriteStartElement("IzdaniRacunEnostavni");
				w.WriteStartElement("Racun");
				WritePath(w, null, invoice.Number, null, "GlavaRacuna", "StevilkaRacuna");
				WritePath(w, null, invoice.Date, null, "DatumiRacuna", "DatumRacuna");
				WritePath(w, null, eAddress, null, "PodatkiKupca", "ElektronskiNaslov");
				w.WriteEndElement();
				w.WriteEndElement();
			});
		}

		/// <summary>The fields of a multipart/form-data body by name.</summary>
		private static Dictionary<string, byte[]> Multipart(HttpListenerRequest request)
		{
			Encoding latin1 = Encoding.GetEncoding(28591);
			string boundary = "--" + Regex.Match(request.ContentType ?? "", "boundary=\"?([^\";]+)").Groups[1].Value;
			var fields = new Dictionary<string, byte[]>();
			foreach (string part in latin1.GetString(Program.Body(request)).Split(new[] { boundary }, StringSplitOptions.None))
			{
				int split = part.IndexOf("\r\n\r\n");
				Match name = split < 0 ? Match.Empty : Regex.Match(part.Substring(0, split), "\\bname=\"?([^\";\r\n]+)");
				if (!name.Success) continue;
				string content = part.Substring(split + 4);
				if (content.EndsWith("\r\n")) content = content.Substring(0, content.Length - 2);
				fields[name.Groups[1].Value] = latin1.GetBytes(content);
			}
			return fields;
		}
	}
}
