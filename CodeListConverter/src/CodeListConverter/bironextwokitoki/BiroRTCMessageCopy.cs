/*
 * Defines the five-string message that BironextWokitoki sends and receives as JSON, visible to COM
 * through an IDispatch interface whose DispIds fix the late-bound member numbers. The lowercase
 * property names are the JSON field names, so renaming one changes the field it maps to.
 */
using System.Runtime.InteropServices;

namespace CodeListConverter.bironextwokitoki
{
    [ComVisible(true)]
    [Guid("9FA9953A-BFDE-4A1B-AB2C-835F99B8BC66")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IBiroRTCMessageCopy
    {
        [DispId(1)]
        string arguments { get; set; }
        [DispId(2)]
        string command { get; set; }
        [DispId(3)]
        string destination { get; set; }
        [DispId(4)]
        string source { get; set; }
        [DispId(5)]
        string type { get; set; }
    }

    [ComVisible(true)]
    [Guid("150FD456-BDD1-4103-B49D-30A77A92962A")]
    [ClassInterface(ClassInterfaceType.None)]
    public class BiroRTCMessageCopy : IBiroRTCMessageCopy
    {
        public string source { get; set; }
        public string destination { get; set; }
        public string type { get; set; }
        public string command { get; set; }
        public string arguments { get; set; }
    }
}
