/*
 * A COM-visible result shared by the BizBox services. It carries the input-validity flag, the
 * success flag, the HTTP status as text, the status line or validation messages, and the response
 * text.
 */
using System;
using System.Runtime.InteropServices;


namespace si.renvilio.net.utils.bizbox {
	[ComVisible(true)]
	[Guid("AA940EF8-1653-4715-B866-819C4E7FA083")]
	[ClassInterface(ClassInterfaceType.None)]
	public class BizBoxResponseStringModel : _BizBoxResponseStringModel {
		public BizBoxResponseStringModel() {
		}

		public string data { get; set; }
		public bool isInputValid { get; set; }

		public bool success { get; set; }
		public string errorCode { get; set; }
		public string errorMessage { get; set; }
	}
}
