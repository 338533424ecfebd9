/*
 * Dispatch interface for one row passed to MesecnoPorociloDodaj and returned by
 * MesecnoPorociloOdgovor. It follows the guest-row layout: data members sit at DispIds 10 to 70,
 * with rowId, success and getStatus at 500, 510 and 600.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [Guid("7F850619-97D3-4539-A4F6-CC9E8911F110")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _MesecnoPorociloModel
    {
        [DispId(10)]
        int object_identifier { get; set; }

        [DispId(20)]
        int year { get; set; }

        /// <summary>
        /// year and month are plain ints, and the interface places no range on them.
        /// </summary>
        [DispId(30)]
        int month { get; set; }

        [DispId(40)]
        int status { get; set; }

        [DispId(50)]
        int additional_bed_count { get; set; }

        [DispId(60)]
        int units_sold { get; set; }

        [DispId(70)]
        int opened_days { get; set; }


        [DispId(500)]
        int rowId { get; set; }

        [DispId(510)]
        bool success { get; set; }

        /// <summary>
        /// Returns MesecnoPorociloRowStatusModel objects marshalled as a SAFEARRAY of IDispatch so
        /// late-bound callers can iterate them.
        /// </summary>
        [DispId(600)]
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)]
        MesecnoPorociloRowStatusModel[] getStatus();
    }
}
