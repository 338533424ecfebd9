/*
 * Declares the late-bound COM interface through which callers set the service address and log in;
 * the two built-in addresses are exposed as read-only values.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using si.renvilio.net.utils.bizbox;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.bizbox
{
    /// <summary>
    /// Callers set BaseUrl before Login, for example to BizBoxUrlTest or BizBoxUrlProd.
    /// </summary>
    [Guid("7E46489A-B76C-4D27-9D93-3E96D0AFE325")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _BizBoxAccountService
    {
        [DispId(10)]
        string BaseUrl { set; get; }

        /// <summary>
        /// Blocks until the reply arrives, and missing credentials are reported in the result
        /// instead of being thrown.
        /// </summary>
        [DispId(100)]
        BizBoxResponseStringModel Login(string userName, string password);

        [DispId(5000)]
        string BizBoxUrlTest { get; }

        [DispId(5010)]
        string BizBoxUrlProd { get; }
    }
}
