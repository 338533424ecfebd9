// Stand-in for WMI, the Windows host's device service, which Mono's System.Management lacks.
// It answers from a plain text file named by the environment variable WMI_DATA_FILE, one object
// a line: Class|Property=Value|Property=Value...  Only the members UsbInfo calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
	public class ManagementBaseObject : IDisposable
	{
		internal readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		// A property that the object lacks reads as null, as WMI gives.
		public object this[string propertyName]
		{
			get { string value; return properties.TryGetValue(propertyName, out value) ? value : null; }
		}

		public void Dispose() { }

		internal static IEnumerable<ManagementBaseObject> Query(string className, string property, string value)
		{
			string file = Environment.GetEnvironmentVariable("WMI_DATA_FILE");
			if (string.IsNullOrEmpty(file) || !File.Exists(file)) yield break;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] parts = line.Split('|');
				if (!string.Equals(parts[0].Trim(), className, StringComparison.OrdinalIgnoreCase)) continue;
				ManagementBaseObject item = new ManagementBaseObject();
				foreach (string part in parts.Skip(1))
				{
					int eq = part.IndexOf('=');
					if (eq > 0) item.properties[part.Substring(0, eq).Trim()] = part.Substring(eq + 1);
				}
				if (property == null || (string)item[property] == value) yield return item;
			}
		}
	}

	public class ManagementObject : ManagementBaseObject
	{
		// path: Class.Property='Value'; the object is the first of that class with that value.
		public ManagementObject(string path)
		{
			Match m = Regex.Match(path, @"^\s*(\w+)\.(\w+)\s*=\s*'(.*)'\s*$");
			if (!m.Success) throw new ArgumentException("Invalid object path: " + path);
			ManagementBaseObject found = Query(m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value).FirstOrDefault();
			if (found != null) foreach (var p in found.properties) properties[p.Key] = p.Value;
		}
	}

	public class ManagementObjectCollection : IEnumerable<ManagementBaseObject>, IDisposable
	{
		private readonly List<ManagementBaseObject> items;
		internal ManagementObjectCollection(List<ManagementBaseObject> items) { this.items = items; }
		public int Count { get { return items.Count; } }
		public IEnumerator<ManagementBaseObject> GetEnumerator() { return items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
		public void Dispose() { }
	}

	public class ManagementObjectSearcher : IDisposable
	{
		private readonly string query;
		public ManagementObjectSearcher(string query) { this.query = query; }
		public void Dispose() { }

		// SELECT * FROM Class [WHERE Property='Value']
		public ManagementObjectCollection Get()
		{
			Match m = Regex.Match(query, @"^\s*SELECT\s+\*\s+FROM\s+(\w+)(?:\s+WHERE\s+(\w+)\s*=\s*'(.*)')?\s*$", RegexOptions.IgnoreCase);
			if (!m.Success) throw new ArgumentException("Unsupported query: " + query);
			string property = m.Groups[2].Success ? m.Groups[2].Value : null;
			return new ManagementObjectCollection(ManagementBaseObject.Query(m.Groups[1].Value, property, m.Groups[3].Value).ToList());
		}
	}
}
