/*
 * Gives late-bound COM callers a single call that parses BiroLang grid JSON with
 * Dependencies.DataConverter.FromBiroLang and returns the resulting table model as JSON.
 */
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace CodeListConverter
{
    [ComVisible(true)]
    [Guid("89C018C6-AF13-4B66-B6BB-91575D89566D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ICodeListConverter
    {
        [DispId(1)]
        string DataFromBiroLang(string value);
    }

    [ComVisible(true)]
    [Guid("1F28C04A-735D-4572-9AF5-64901CB63508")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CodeListConverter : ICodeListConverter
    {
        public CodeListConverter()
        {
        }

        public string DataFromBiroLang(string value)
        {
            var data = Dependencies.DataConverter.FromBiroLang(value);

            // Newtonsoft's default settings keep the declared property names (Rows, ColumnWidths,
            // Columns and so on). ColumnWidths comes out null when the input had no width row.
            return JsonConvert.SerializeObject(data);
        }
    }
}
