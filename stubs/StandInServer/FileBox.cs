// Stand-in for the file box: the query value key is "<api key>/<path>"; api/data/post stores the
// Base64 body's bytes under the path in the folder given at start, api/data/get answers Base64 of the
// stored bytes, api/data/search the stored paths under the given one, one a line.
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace StandInServer
{
	public class FileBox
	{
		private readonly string apiKey, folder;

		public FileBox(string apiKey, string folder)
		{
			this.apiKey = apiKey;
			this.folder = Path.GetFullPath(folder);
			Directory.CreateDirectory(this.folder);
		}

		public void Handle(HttpListenerContext context, string path)
		{
			string key = context.Request.QueryString["key"] ?? "";
			int slash = key.IndexOf('/');
			if (slash < 0 || key.Substring(0, slash) != apiKey) { Program.Reply(context, 403, "Napačen ključ"); return; }
			string relative = key.Substring(slash + 1).Replace('\\', '/').Trim('/');
			string file = Path.GetFullPath(Path.Combine(folder, relative));
			if (!file.StartsWith(folder)) { Program.Reply(context, 400, "Napačna pot"); return; }

			if (path == "/api/data/post")
			{
				byte[] content = Convert.FromBase64String(Program.BodyText(context.Request));
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllBytes(file, content);
				Program.Reply(context, 200, "Success");
			}
			else if (path == "/api/data/get")
			{
				if (!File.Exists(file)) Program.Reply(context, 404, "Datoteka ne obstaja");
				else Program.Reply(context, 200, Convert.ToBase64String(File.ReadAllBytes(file)));
			}
			else if (path == "/api/data/search")
			{
				var found = Directory.Exists(file)
					? Directory.GetFiles(file, "*", SearchOption.AllDirectories).Select(f => f.Substring(folder.Length + 1).Replace('\\', '/')).OrderBy(f => f)
					: Enumerable.Empty<string>();
				Program.Reply(context, 200, string.Join("\n", found));
			}
			else Program.Reply(context, 404, "Ni najdeno");
		}
	}
}
