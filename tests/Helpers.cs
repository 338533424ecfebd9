/*
 * Shared fixtures. TempDir gives each test its own folder, and TestCertificates creates
 * self-signed PFX files through the openssl command line, then adds them to or removes them from
 * the current user's personal store.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;

// The tests share the certificate store, the environment and the stand-ins: one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Backend.Tests
{
	/// <summary>A fresh temporary folder per test, removed afterwards.</summary>
	public class TempDir : IDisposable
	{
		/// <summary>
		/// The GUID in N format adds 32 hex digits without dashes, so runs do not share a folder.
		/// </summary>
		public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "backend-" + Guid.NewGuid().ToString("N"));
		public TempDir() { Directory.CreateDirectory(Path); }
		public string File(string name) { return System.IO.Path.Combine(Path, name); }
		/// <summary>
		/// Cleanup errors are swallowed so that a file still held open does not fail the test.
		/// </summary>
		public void Dispose() { try { Directory.Delete(Path, true); } catch { } }
	}

	/// <summary>Self-signed test certificates made with openssl, added to and removed from the current user's store.</summary>
	public static class TestCertificates
	{
		public const string Password = "geslo";

		public static string MakePfx(string dir, string commonName)
		{
			// Spaces become underscores because the paths are passed unquoted in the openssl
			// arguments.
			string name = System.IO.Path.Combine(dir, commonName.Replace(' ', '_'));
			Run("req -x509 -newkey rsa:2048 -nodes -days 30 -keyout " + name + ".key -out " + name + ".pem -subj \"/O=Test Org/CN=" + commonName + "\"");
			// SHA1 and 3DES protection keeps the PFX readable by loaders that lack the newer
			// PKCS#12 algorithms.
			Run("pkcs12 -export -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -in " + name + ".pem -inkey " + name + ".key -out " + name + ".pfx -passout pass:" + Password);
			return name + ".pfx";
		}

		public static X509Certificate2 AddToStore(string pfx)
		{
			// PersistKeySet keeps the private key after this object goes away, so the copy in the
			// store can still be used with it.
			X509Certificate2 cert = new X509Certificate2(pfx, Password, X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.Exportable);
			Store(store => store.Add(cert));
			return cert;
		}

		public static void Remove(X509Certificate2 cert) { Store(store => store.Remove(cert)); }

		private static void Store(Action<X509Store> action)
		{
			X509Store store = new X509Store(StoreLocation.CurrentUser);
			store.Open(OpenFlags.ReadWrite);
			action(store);
			store.Close();
		}

		private static void Run(string args)
		{
			ProcessStartInfo info = new ProcessStartInfo("openssl", args) { UseShellExecute = false, RedirectStandardError = true };
			using (Process p = Process.Start(info))
			{
				// Standard error is read to the end before waiting, so a full pipe cannot block
				// openssl.
				string err = p.StandardError.ReadToEnd();
				p.WaitForExit();
				if (p.ExitCode != 0) throw new Exception("openssl " + args + ": " + err);
			}
		}
	}
}
