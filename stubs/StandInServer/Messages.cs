// Stand-in for the message server: POST /renviliopushmessage queues the JSON message for its
// destination; GET /renviliogetmessage?guid= answers and removes the oldest one queued for that guid,
// or an empty body when there is none.
using System.Collections.Generic;
using System.Net;
using System.Web.Script.Serialization;

namespace StandInServer
{
	public static class Messages
	{
		private static readonly Dictionary<string, Queue<string>> queues = new Dictionary<string, Queue<string>>();

		public static void Handle(HttpListenerContext context, string path)
		{
			lock (queues)
			{
				if (path == "/renviliopushmessage" && context.Request.HttpMethod == "POST")
				{
					string json = Program.BodyText(context.Request);
					var message = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(json);
					string destination = message != null && message.ContainsKey("destination") ? message["destination"] as string : null;
					if (string.IsNullOrEmpty(destination)) { Program.Reply(context, 400, "Sporočilo nima prejemnika"); return; }
					if (!queues.ContainsKey(destination)) queues[destination] = new Queue<string>();
					queues[destination].Enqueue(json);
					Program.Reply(context, 200, "OK");
				}
				else if (path == "/renviliogetmessage")
				{
					string guid = context.Request.QueryString["guid"] ?? "";
					bool any = queues.ContainsKey(guid) && queues[guid].Count > 0;
					Program.Reply(context, 200, any ? queues[guid].Dequeue() : "", "application/json");
				}
				else Program.Reply(context, 404, "Ni najdeno");
			}
		}
	}
}
