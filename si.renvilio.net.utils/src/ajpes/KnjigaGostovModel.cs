/*
 * A COM-visible record for one guest row: identity, travel document, stay dates, status and
 * tourist-tax fields, plus a list of per-row status entries. The list can be read or replaced
 * through knjigaGostovStatusList, and getStatus copies it into an array for callers that need an
 * array.
 */
using System;
using System.Collections.Generic;

using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
	[ComVisible(true)]
	[Guid("E716AD6A-28CA-4737-AE20-99FB97729364")]
	[ClassInterface(ClassInterfaceType.None)]
	public class KnjigaGostovModel : _KnjigaGostovModel
	{
		public int object_identifier { get; set; }
		public int guest_number { get; set; }
		public string first_name { get; set; }
		public string last_name { get; set; }
		public string gender { get; set; }
		public DateTime birthday { get; set; }
		public string country_code { get; set; }
		public string document_type { get; set; }
		public string identification_document { get; set; }
		public DateTime date_of_arrival { get; set; }
		public DateTime date_of_departure { get; set; }
		public int status { get; set; }
		public int tax_excuse { get; set; }
		public double tourist_tax { get; set; }

		public int rowId { get; set; }

		/** List of issues */
		private List<KnjigaGostovRowStatusModel> statusList = new List<KnjigaGostovRowStatusModel>();

		/// <summary>
		/// The setter swaps the whole list reference. After null is assigned, getStatus throws,
		/// because it calls ToArray on the field.
		/// </summary>
		public List<KnjigaGostovRowStatusModel> knjigaGostovStatusList
		{
			get { return statusList; }
			set { statusList = value; }
		}


		/** helper functions above internal data structure */
		public KnjigaGostovRowStatusModel[] getStatus() {
			// Returns a new array each call, so adding to or removing from the list later does not
			// change an array a caller already holds.
			return statusList.ToArray();
		}

		public bool success { get; set; }

	}
}
