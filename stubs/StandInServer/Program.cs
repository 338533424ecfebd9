// Stand-in server for the web services that the libraries call and that are not on this machine:
// the e-invoice exchange (demo.zzi.si, ws.zzi.si), the eSLOG converter (www.pretvornik-eracun.si),
// the EU VAT register (vat-registry.example), the tourism authority (wwwt.ajpes.si, www.ajpes.si) and, at 127.0.0.1, the
// message server and the file box. HTTPS on 443 and HTTP on 80, by the request's host name; run it
// with mono as root after stubs/setup.sh:
//   mono StandInServer.exe --filebox-key KEY --filebox-dir DIR
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace StandInServer
{
	public static class Program
	{
		public static readonly string DataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

		public static void Main(string[] args)
		{
			var options = new Dictionary<string, string>();
			for (int i = 0; i + 1 < args.Length; i += 2) options[args[i]] = args[i + 1];
			FileBox fileBox = new FileBox(options["--filebox-key"], options["--filebox-dir"]);

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://*:80/");
			listener.Prefixes.Add("https://*:443/");
			listener.Start();
			Console.WriteLine("stand-in server: listening on 80 and 443");
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				ThreadPool.QueueUserWorkItem(_ => Handle(context, fileBox));
			}
		}

		private static void Handle(HttpListenerContext context, FileBox fileBox)
		{
			try
			{
				string host = context.Request.Url.Host;
				string path = context.Request.Url.AbsolutePath;
				if (host == "demo.zzi.si" || host == "ws.zzi.si") EInvoice.Exchange(context, path);
				else if (host == "www.pretvornik-eracun.si") EInvoice.Converter(context, path);
				else if (host == "vat-registry.example") VatRegister.Lookup(context, path);
				else if (Array.IndexOf(Ajpes.Hosts, host) >= 0) Ajpes.Handle(context, path);
				else if (path.StartsWith("/api/data/")) fileBox.Handle(context, path);
				else Messages.Handle(context, path);
			}
			catch (Exception ex)
			{
				Console.WriteLine(context.Request.Url + ": " + ex.Message);
				try { Reply(context, 500, ex.Message); } catch (Exception) { }
			}
		}

		public static byte[] Body(HttpListenerRequest request)
		{
			using (MemoryStream buffer = new MemoryStream())
			{
				request.InputStream.CopyTo(buffer);
				return buffer.ToArray();
			}
		}

		public static string BodyText(HttpListenerRequest request) { return Encoding.UTF8.GetString(Body(request)); }

		public static void Reply(HttpListenerContext context, int status, string text, string contentType = "text/plain; charset=utf-8")
		{
			Reply(context, status, Encoding.UTF8.GetBytes(text ?? ""), contentType);
		}

		public static void Reply(HttpListenerContext context, int status, byte[] body, string contentType)
		{
			context.Response.StatusCode = status;
			context.Response.ContentType = contentType;
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}
}
