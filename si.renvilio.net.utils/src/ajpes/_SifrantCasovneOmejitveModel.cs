/*
 * Dispatch interface implemented by SifrantCasovneOmejitveModel, exposing limitId, description and
 * value as DispIds 10, 20 and 30.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.ajpes
{
    [Guid("CF21EF5D-2B22-4083-A81C-A09527236B65")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _SifrantCasovneOmejitveModel
    {
        [DispId(10)]
        int limitId { get; set; }

        [DispId(20)]
        string description { get; set; }

        [DispId(30)]
        int value { get; set; }
    }
}
