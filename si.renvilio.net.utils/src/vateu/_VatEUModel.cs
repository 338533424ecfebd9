/*
 * Declares the IDispatch COM view of a VAT lookup result: separate success and valid flags, plus
 * member state code, VAT number, name and address strings.
 */
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.vateu
{
    [ComVisible(true)]
    [Guid("355B87D6-3B42-4C68-9FDC-E14ABA26C497")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _VatEUModel
    {
        [DispId(100)]
        bool success { get; set; }

        [DispId(110)]
        bool valid { get; set; }

        [DispId(120)]
        string memberStateCode { get; set; }

        [DispId(130)]
        string vatNumber { get; set; }

        [DispId(140)]
        string name { get; set; }

        [DispId(150)]
        string address { get; set; }

    }
}
