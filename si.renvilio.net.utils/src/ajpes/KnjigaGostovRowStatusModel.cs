/*
 * COM-visible class behind the _KnjigaGostovRowStatusModel dispatch interface. It holds a rowId
 * together with an error id, message and text, and _KnjigaGostovModel.getStatus returns an array
 * of these to late-bound callers.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    /// <summary>
    /// ClassInterfaceType.None means COM clients see only the _KnjigaGostovRowStatusModel
    /// interface, so a new member is reachable only once it is added there too.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("475863B0-50B5-4AC2-B8C1-648C2FB5EBEC")]
    [ComVisible(true)]
    public class KnjigaGostovRowStatusModel : _KnjigaGostovRowStatusModel
    {
        /// <summary>
        /// A public parameterless constructor lets COM create the object; every property then stays
        /// at its default of 0 or null.
        /// </summary>
        public KnjigaGostovRowStatusModel() { }

        public KnjigaGostovRowStatusModel(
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
