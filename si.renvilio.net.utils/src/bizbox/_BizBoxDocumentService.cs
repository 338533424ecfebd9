/*
 * Dispatch interface for a document transformation service. Callers set BaseUrl and UserGuid, then
 * call TransformEslog or TransformEslogCP with an email address, a document format and a body, and
 * read the outcome from a BizBoxResponseStringModel. Three read-only DocumentType properties
 * supply format strings.
 */
using System.Runtime.InteropServices;
using si.renvilio.net.utils.bizbox;
using System.Net.Http;
using System.Net.Http.Headers;

namespace si.renvilio.net.utils.bizbox
{
    [Guid("6A9C6E1A-7F1F-43FD-8941-33502A3A8800")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _BizBoxDocumentService
    {
        [DispId(10)]
        string BaseUrl { set; get; }

        [DispId(20)]
        string UserGuid { set; get; }

        [DispId(100)]
        BizBoxResponseStringModel TransformEslog(string emailAddress, string documentFormat, string body);

        /// <summary>
        /// TransformEslogCP takes the same three arguments as TransformEslog, preceded by an
        /// integer codePage.
        /// </summary>
        [DispId(110)]
        BizBoxResponseStringModel TransformEslogCP(int codePage, string emailAddress, string documentFormat, string body);

        [DispId(5000)]
        string DocumentTypeEslog20 { get; }

        [DispId(5010)]
        string DocumentTypeEslog16 { get; }

        [DispId(5020)]
        string DocumentTypeUbl21 { get; }
    }
}
