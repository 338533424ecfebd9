/*
 * Holds proxy settings read from a text file of key|value lines. Any key absent from the file
 * keeps its empty or false default.
 */
using System;
using System.IO;

namespace si.renvilio.net.utils.general {
	public class ProxyConfigModel {
		public string address { get; set; } = "";
		public bool defaultCredentials { get; set; } = false;
		public string username { get; set; } = "";
		public string password { get; set; } = "";

		public bool LoadFromFile(string file) {
			string[] lines = File.ReadAllLines(file);
			foreach(string line in lines) {
				// A line "user|bob" gives ["user","bob"]. Lines without exactly two non-empty
				// parts are skipped, including values that contain another '|', and unknown keys
				// are ignored.
				string[] pair = line.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
				if(pair.Length != 2) continue;
				switch(pair[0]) {
					case "addr": this.address = pair[1]; break;
					// bool.Parse accepts only true or false, in any case; anything else throws and
					// stops the load.
					case "cred": this.defaultCredentials = bool.Parse(pair[1]); break;
					case "user": this.username = pair[1]; break;
					case "pass": this.password = pair[1]; break;
				}
			}
			return true;
		}

	}

}
