using System;
using System.Collections.Generic;

using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
	/// <summary>
	/// One monthly report row plus the issues found for it.
	/// </summary>
	[ComVisible(true)]
	[Guid("6BFADE20-1DA9-43DA-9B88-9F521CE4DAB0")]
	[ClassInterface(ClassInterfaceType.None)]
	public class MesecnoPorociloModel : _MesecnoPorociloModel
	{
		public int object_identifier { get; set; }
		public int year { get; set; }
		public int month { get; set; }
		public int status { get; set; }
		public int additional_bed_count { get; set; }
		public int units_sold { get; set; }
		public int opened_days { get; set; }

		/// <summary>
		/// Row position used to tie issues in mesecnoPorociloStatusList back to this row.
		/// </summary>
		public int rowId { get; set; }

		/** List of issues */
		private List<MesecnoPorociloRowStatusModel> statusList = new List<MesecnoPorociloRowStatusModel>();

		public List<MesecnoPorociloRowStatusModel> mesecnoPorociloStatusList
		{
			get { return statusList; }
			set { statusList = value; }
		}

		/** helper functions above internal data structure */
		public MesecnoPorociloRowStatusModel[] getStatus() {
			return statusList.ToArray();
		}

		public bool success { get; set; }

	}
}
