/*
 * Declares an IDispatch COM interface with a Setup call taking a file name and SQL connection
 * settings, and a parameterless Run call.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using System.Web.Script.Serialization;
namespace si.renvilio.net.utils.zavezanci
{
    [ComVisible(true)]
    [Guid("B73F2563-79B4-41C9-91E6-629E3892707E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _ZavezanciImport
    {
        /// <summary>
        /// Defaults select integrated login with empty user and password.
        /// </summary>
        [DispId(10)]
        void Setup(string fileName, string sqlName, string sqlDatabase = "Renvilio", bool sqlIntegrated = true, string sqlUser = "", string sqlPass = "");

        [DispId(100)]
        void Run();
    }
}
