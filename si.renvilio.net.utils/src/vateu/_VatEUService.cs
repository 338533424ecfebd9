using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.vateu
{
    [ComVisible(true)]
    [Guid("D2CCB826-934D-4E78-A19E-BC5423DF0EDE")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _VatEUService
    {
        /// <summary>
        /// The Guid and DispIds are fixed for COM callers.
        /// </summary>
        [DispId(100)]
        VatEUModel VatEUGetByCountryAndVat(string countryCode, string vatNumber);

        [DispId(110)]
        VatEUModel VatEUGetByFullVat(string vatNumber);


    }
}
