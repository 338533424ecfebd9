/*
 * COM-visible wrapper returning the process's current working directory, which need not be where
 * the assembly lives; EslogConverterService uses it to locate proxy.config.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace si.renvilio.net.utils.general {
	// ---------------------------------
	// --- InfoService
	// ---------------------------------

	// COM
	[Guid("0E23DEC6-079E-4752-948E-EEFC536FB257")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class InfoService : _InfoService {

		public InfoService() {}

		public string GetCurrentDirectory() {
			return Directory.GetCurrentDirectory();
		}

	}
}
