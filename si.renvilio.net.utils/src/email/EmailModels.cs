/*
 * Two COM-visible data holders: one pairs a display name with a full file path for an attachment,
 * the other pairs an address with a name for a contact. Because of ClassInterfaceType.None, COM
 * clients reach these members only through the interface each class implements.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.email {
	// ---------------------------------
	// --- EmailAttachementModel
	// ---------------------------------

	// COM
	[Guid("3ED497F2-6864-48A1-AA25-4103D64089C2")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class EmailAttachementModel : _EmailAttachementModel {
		public string name { get; set; }
		public string fullPath { get; set; }
	}

	// ---------------------------------
	// --- EmailContactModel
	// ---------------------------------

	// COM
	[Guid("0E694DA8-AD40-4B59-AC5D-AB08DFBA97BD")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class EmailContactModel : _EmailContactModel {
		public string address { get; set; }
		public string name { get; set; }
	}



}
