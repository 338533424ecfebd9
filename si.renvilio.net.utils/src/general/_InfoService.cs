/*
 * Declares an IDispatch COM interface with one call that returns the current directory as a
 * string.
 */
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.general
{
    [ComVisible(true)]
    [Guid("5D0FEF4D-9A06-4F73-96C1-7771FD77AC75")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _InfoService
    {
        [DispId(100)]
        string GetCurrentDirectory();
    }
}
