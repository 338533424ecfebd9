/*
 * Dispatch interface for one guest row, the type KnjigaGostovDodaj accepts and KnjigaGostovOdgovor
 * returns as an array. DispIds 10 to 140 carry the row's data. A second group at 500, 510 and 600
 * holds rowId, a success flag and getStatus.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [Guid("14B91BC8-89F3-47C9-9ACE-81E5F411F3A8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _KnjigaGostovModel
    {
        [DispId(10)]
        int object_identifier { get; set; }

        [DispId(20)]
        int guest_number { get; set; }

        [DispId(30)]
        string first_name { get; set; }

        [DispId(40)]
        string last_name { get; set; }

        [DispId(50)]
        string gender { get; set; }

        /// <summary>
        /// DateTime crosses COM as an OLE DATE, so late-bound callers pass their native date values
        /// for birthday and the arrival and departure fields.
        /// </summary>
        [DispId(60)]
        DateTime birthday { get; set; }

        [DispId(70)]
        string country_code { get; set; }
        
        [DispId(80)]
        string document_type { get; set; }

        [DispId(90)]
        string identification_document { get; set; }

        [DispId(100)]
        DateTime date_of_arrival { get; set; }

        [DispId(110)]
        DateTime date_of_departure { get; set; }

        [DispId(120)]
        int status { get; set; }

        [DispId(130)]
        int tax_excuse { get; set; }

        /// <summary>
        /// tourist_tax is a double, so amounts are held as binary floating point and not as
        /// decimal.
        /// </summary>
        [DispId(140)]
        double tourist_tax { get; set; }


        /// <summary>
        /// DispIds must stay unchanged once published, because callers that bind by id would
        /// otherwise reach the wrong member.
        /// </summary>
        [DispId(500)]
        int rowId { get; set; }

        [DispId(510)]
        bool success { get; set; }

        /// <summary>
        /// MarshalAs returns the per-row status objects as a SAFEARRAY of VT_DISPATCH, so
        /// late-bound callers can iterate them.
        /// </summary>
        [DispId(600)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
        KnjigaGostovRowStatusModel[] getStatus();
    }
}
