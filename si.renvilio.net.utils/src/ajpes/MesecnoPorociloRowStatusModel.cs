/*
 * Holds one error reported for a monthly report row: the row number, the service's message, the
 * error code, and that code's description taken from the error code list.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    /// <summary>
    /// Ties one submitted monthly row, by rowId, to the error returned for it.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("BA5F76C2-1E63-4FE8-8259-68D305A359BF")]
    [ComVisible(true)]
    public class MesecnoPorociloRowStatusModel : _MesecnoPorociloRowStatusModel
    {
        public MesecnoPorociloRowStatusModel() { }

        /// <summary>
        /// errorText is null when the error code is missing from the fetched error code list.
        /// </summary>
        public MesecnoPorociloRowStatusModel(
            int rowId,
            string errorMessage,
            int errorId,
            string errorText
        ) {
            this.rowId = rowId;
            this.errorMessage = errorMessage;
            this.errorId = errorId;
            this.errorText = errorText;
        }
        public int rowId { get; set; }
        public string errorMessage { get; set; }
        public int errorId { get; set; }
        public string errorText { get; set; }
    }
}
