/*
 * Loads every embedded resource whose name ends in .dll from the concrete subclass's assembly and
 * returns those assemblies when the runtime fails to resolve one by name. The constructor hooks
 * AssemblyResolve before it loads anything. Loaded assemblies go into a static dictionary keyed by
 * full name, which all instances share. Load failures are passed to OnException rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace si.renvilio.net.utils.other {
	public abstract class AssemblyResourceLoaderBase {

		/// <summary>
		/// Invoked with the exception from a failed Assembly.Load; when it is null, failures are
		/// silently skipped.
		/// </summary>
		public EventHandler<Exception> OnException;

		/// <summary>
		/// Static, so assemblies loaded by any instance are visible to every handler that is
		/// hooked.
		/// </summary>
		public static IDictionary<string, Assembly> assemblyList = new Dictionary<string, Assembly>();

		public AssemblyResourceLoaderBase() : this(AppDomain.CurrentDomain) { }

		public AssemblyResourceLoaderBase(AppDomain appDomain) {
			// Each new instance adds another handler to the domain. Every handler consults the
			// same shared dictionary.
			appDomain.AssemblyResolve += appDomainOnAssemblyResolve;
			this.appDomainLoadResourceDlls();
		}

		private void appDomainLoadResourceDlls() {
			// Reads resources from the assembly that declares the derived class.
			Assembly currentAssembly = this.GetType().Assembly;
			string[] names = currentAssembly.GetManifestResourceNames();
			foreach (string name in names) {
				if (name.EndsWith(".dll")) {
					using (Stream stream = currentAssembly.GetManifestResourceStream(name)) {
						if (stream == null) {
							continue;
						}
						byte[] buffer = new byte[stream.Length];
						stream.Read(buffer, 0, buffer.Length);
						try {
							Assembly assembly = Assembly.Load(buffer);
							// A duplicate full name keeps the assembly loaded first.
							if (assemblyList.ContainsKey(assembly.FullName)) {
								continue;
							}
							assemblyList.Add(assembly.FullName, assembly);
						} catch (Exception ex) {
							this.OnException?.Invoke(this, ex);
						}
					}
				}
			}
		}

		private Assembly appDomainOnAssemblyResolve(object sender, ResolveEventArgs args) {
			// Matching is exact on the requested display name. A request for another version or
			// culture returns null, leaving resolution to other handlers.
			if (assemblyList.ContainsKey(args.Name)) {
				return assemblyList[args.Name];
			}
			return null;
		}

	}

}
