/*
 * Exposes two COM calls, through an IDispatch interface, that move a BiroRTCMessageCopy over HTTP
 * as JSON. Send posts the serialized message to a push endpoint under the given base address, and
 * Receive asks a get endpoint for one by guid and deserializes the reply. Each call builds and
 * disposes its own HttpClient with a one-second timeout and blocks on the async operations, so the
 * calls share no state and may come in any order.
 */
using System;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;
using CodeListConverter.bironextwokitoki;
using Newtonsoft.Json;

namespace CodeListConverter
{
    [ComVisible(true)]
    [Guid("1648CF6E-043B-4114-AC5A-0000CF882A56")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IBironextWokitoki
    {
        void Send(string address, string guid, BiroRTCMessageCopy msg);
        BiroRTCMessageCopy Receive(string address, string guid);
    }

    [ComVisible(true)]
    [Guid("6C3D8C2C-4BC3-4FE6-A5B9-7E0E2B7B4823")]
    [ClassInterface(ClassInterfaceType.None)]
    public class BironextWokitoki : IBironextWokitoki
    {
        /// <summary>
        /// Posts the message as JSON to "renviliopushmessage" under the given address. The guid
        /// argument is never sent.
        /// </summary>
        public void Send(string address, string guid, BiroRTCMessageCopy msg)
        {
            var url = new Uri(address);

            var msgJson = JsonConvert.SerializeObject(msg);

            using (var httpClient = new HttpClient()
            {
                BaseAddress = url,
            })
            {
                // A server slower than one second makes the blocking GetResult throw instead of
                // returning.
                httpClient.Timeout = new TimeSpan(0, 0, 1);

                using (var content = new StringContent(msgJson, Encoding.UTF8, "application/json"))
                {
                    using (var httpResponseMessage = httpClient.PostAsync("renviliopushmessage", content).GetAwaiter().GetResult())
                    {
                        // The body is read and then dropped, and the status code is not inspected,
                        // so only transport errors and timeouts reach the caller.
                        httpResponseMessage.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    }
                }
            }
        }

        public BiroRTCMessageCopy Receive(string address, string guid)
        {
            var url = new Uri(address);

            using (var httpClient = new HttpClient()
            {
                BaseAddress = url,
            })
            {
                httpClient.Timeout = new TimeSpan(0, 0, 1);

                using (var httpResponseMessage =
                    httpClient.GetAsync("renviliogetmessage?guid=" + guid).GetAwaiter().GetResult())
                {
                    var msgJson = httpResponseMessage.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                    // JSON property names are matched against the five message properties. A body
                    // that is not JSON makes this throw.
                    return JsonConvert.DeserializeObject<BiroRTCMessageCopy>(msgJson);
                }
            }
        }
    }
}
