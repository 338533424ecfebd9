/*
 * Acts as a COM client for a key-protected store of text entries addressed by path over HTTP. A
 * caller first sets the base address and the API key, then searches, reads or writes entries.
 * Paths are escaped by fixpath and appended after the key in the query string. Reads arrive as
 * base64 that is decoded to text with code page 1250, and writes take the reverse route. Each
 * request builds its own HttpClient from the stored base address and blocks until the body
 * arrives, so SetBaseAddress must come before any request, or new Uri fails on a null address.
 */
using System;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;

namespace CodeListConverter.birobox
{
    [ComVisible(true)]
    [Guid("00375BB5-9C90-4217-90EB-DFB5B8EAED4D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IBirobox
    {
        [DispId(1)]
        void SetBaseAddress(string baseAddress);
        [DispId(2)]
        void SetApiKey(string key);
        [DispId(3)]
        string Search(string path);
        [DispId(4)]
        string Read(string path);
        [DispId(5)]
        bool Write(string path, string content);
    }

    [ComVisible(true)]
    [Guid("5CBA5B1B-0B7F-4EF4-8F31-9AE3071F0283")]
    [ClassInterface(ClassInterfaceType.None)]
    public class Birobox : IBirobox
    {
        /// <summary>
        /// Both fields keep whatever the setters last stored and are read again on every request.
        /// They have no defaults.
        /// </summary>
        string baseAddress;
        string apiKey;

        public Birobox() { }

        public void SetBaseAddress(string baseAddress) { this.baseAddress = baseAddress; }

        public void SetApiKey(string key) { this.apiKey = key; }

        public string Search(string path)
        {
            // For key "K" and path "a b", the request goes to "api/data/search?key=K/a%20b"
            // relative to the base address.
            string uri = "api/data/search?key=" + apiKey + "/" + fixpath(path);
            return FetchString(uri);
        }

        public string Read(string path)
        {
            string uri = "api/data/get?key=" + apiKey + "/" + fixpath(path);
            // The body must be valid base64, or FromBase64String throws a FormatException.
            byte[] content_bytes = Convert.FromBase64String(FetchString(uri));
            return GetString(content_bytes);
        }

        public bool Write(string path, string content)
        {
            string uri = "api/data/post?key=" + apiKey + "/" + fixpath(path);
            byte[] content_bytes = GetBytes(content);
            string content_base64 = Convert.ToBase64String(content_bytes);
            // Returns true only when the server answers with exactly "Success".
            return Post(uri, content_base64);
        }

        private static byte[] GetBytes(string content)
        {
            // Code page 1250 is available on .NET Core and later only after the code-pages
            // provider is registered, so each conversion registers it first. Characters that code
            // page 1250 lacks are encoded as '?'.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            return Encoding.GetEncoding(1250).GetBytes(content);
        }

        private static string GetString(byte[] bytes)
        {
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            return Encoding.GetEncoding(1250).GetString(bytes);
        }

        private string FetchString(string uri)
        {
            // No timeout is set, so the HttpClient default applies.
            using (var client = new HttpClient { BaseAddress = new Uri(baseAddress) })
            using (var response = client.GetAsync(uri).GetAwaiter().GetResult())
            {
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
        }

        private bool Post(string uri, string content)
        {
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(baseAddress);
                // Without a media type StringContent sends text/plain. The base64 payload is pure
                // ASCII, so its encoding makes no difference.
                using (var stringContent = new StringContent(content))
                using (var response = client.PostAsync(uri, stringContent).GetAwaiter().GetResult())
                {
                    var resultContent = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                    // The comparison is exact and case-sensitive, so "Success" with a trailing
                    // newline yields false.
                    return resultContent == "Success";
                }
            }
        }

        /// <summary>
        /// Order matters here: backslashes become "/" first, so that both kinds of separator end up
        /// as %2F, and "%" goes before the others so that their escapes stay. For example, "a\b c"
        /// becomes "a%2Fb%20c". Only these characters are escaped.
        /// </summary>
        private static string fixpath(string key)
        {
            key = key.Replace("%", "%25");

            key = key.Replace("\\", "/");

            key = key.Replace("/", "%2F");

            key = key.Replace(" ", "%20");

            // In a query string '+' decodes to a space, '&' starts a new parameter and '#' ends
            // the query, so each of them must be escaped.
            key = key.Replace("+", "%2B");

            key = key.Replace("&", "%26");

            key = key.Replace("#", "%23");

            return key;
        }
    }
}
