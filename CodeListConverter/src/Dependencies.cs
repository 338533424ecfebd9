/*
 * Turns a BiroLang grid, delivered as JSON rows of raw string cells, into a styled table model,
 * and adds general conversion helpers. FromBiroLang deserializes the input into AdoRS and takes a
 * row whose first cell starts with the width marker as the column widths. In every other row it
 * reads the cells in pairs of value and metadata. The metadata lines set alignment, bold and
 * colors on a DataColumn, whose color setters recognize header and sum markers and otherwise
 * convert OLE color numbers through ColorConverter and TypeConverter. Serializer, EncodingUtils
 * and the other TypeConverter methods are standalone helpers for JSON, cultures and encodings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Dependencies
{
    public class Data
    {
        /// <summary>
        /// Rows starts as an empty list so that AddRow works on a new Data.
        /// </summary>
        public List<DataRow> Rows { get; set; } = new List<DataRow>();
        /// <summary>
        /// Stays null until the input contains a width row.
        /// </summary>
        public List<int> ColumnWidths { get; set; }

        public void AddRow(DataRow row)
        {
            this.Rows.Add(row);
        }
    }

    public class DataRow
    {
        public List<DataColumn> Columns { get; set; } = new List<DataColumn>();

        public void AddColumn(DataColumn column)
        {
            this.Columns.Add(column);
        }
    }

    public class DataColumn
    {
        /// <summary>
        /// Becomes "Header" or "Sum" only through the two color setters.
        /// </summary>
        public string Type { get; set; } = "Normal";

        public string Value
        {
            get { return this._value; }
            // Only the exact Environment.NewLine sequence is replaced, so on Windows "\r\n"
            // becomes one space while a lone "\n" stays. A null value throws.
            set { this._value = value.Replace(Environment.NewLine, " "); }

        }

        public string HorizontalAlignment
        {
            get { return this._horizontalAlignment; }
            set
            {
                // Unknown codes are ignored and the previous value stays. "3" gives "center",
                // while "1" leaves the default "left".
                if (this._horizontalAlignments.ContainsKey(value))
                {
                    this._horizontalAlignment = this._horizontalAlignments[value];
                }
            }
        }

        public string VerticalAlignment
        {
            get { return this._verticalAlignment; }
            set
            {
                // "0" or any other code outside 1 to 3 leaves the default "middle".
                if (this._verticalAlignments.ContainsKey(value))
                {
                    this._verticalAlignment = this._verticalAlignments[value];
                }
            }
        }

        public bool FontBold { get; set; }

        public string ForegroundColor
        {
            get { return this._foregroundColor; }
            set
            {
                // A marker only sets Type and leaves the color at its default. For example,
                // BackgroundColor = "ctlSumBgd" gives Type "Sum" and background "#FFFFFF". Both
                // color setters check both marker lists.
                if (Array.IndexOf(this._header_indicators, value) >= 0)
                {
                    this.Type = "Header";

                    return;
                }

                if (Array.IndexOf(this._sum_indicators, value) >= 0)
                {
                    this.Type = "Sum";

                    return;
                }

                // Any other text must be a number for TypeConverter.StringToInteger, or the setter
                // throws.
                this._foregroundColor = ColorConverter.OleToHex(value);
            }
        }
        public string BackgroundColor
        {
            get { return this._backgroundColor; }
            set
            {
                if (Array.IndexOf(this._header_indicators, value) >= 0)
                {
                    this.Type = "Header";

                    return;
                }

                if (Array.IndexOf(this._sum_indicators, value) >= 0)
                {
                    this.Type = "Sum";

                    return;
                }

                this._backgroundColor = ColorConverter.OleToHex(value);
            }
        }

        private string _value = string.Empty;
        private string _horizontalAlignment = "left";
        private string _verticalAlignment = "middle";
        private string _foregroundColor = "#000000";
        private string _backgroundColor = "#FFFFFF";

        private readonly Dictionary<string, string> _horizontalAlignments = new Dictionary<string, string>()
        {
            {"2", "left"},
            {"3", "center"},
            {"4", "right"}
        };

        private readonly Dictionary<string, string> _verticalAlignments = new Dictionary<string, string>()
        {
            {"1", "top"},
            {"2", "middle"},
            {"3", "bottom"}
        };

        private readonly string[] _header_indicators = new string[]
        {
            "clrHdrFnt",
            "clrHdrBgd"
        };

        private readonly string[] _sum_indicators = new string[]
        {
            "ctlSumFont",
            "ctlSumBgd"
        };

        public void SetFontBold(string value)
        {
            // Only "-1" means bold, so "1" or "True" give false.
            this.FontBold = value == "-1";
        }
    }

    public static class ColorConverter
    {
        public static string OleToHex(string value)
        {
            var ole = TypeConverter.StringToInteger(value);
            // An OLE color keeps red in the low byte, then green, then blue, so 255 gives
            // "#FF0000" and 16711680 gives "#0000FF".
            var color = ColorTranslator.FromOle(ole);

            return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }
    }

    public static class DataConverter
    {
        private const string COLUMN_WIDTHS_INDICATOR = "#$#$#$";

        public static Data FromBiroLang(string value)
        {
            var rawData = Serializer.FromJson<AdoRS>(value);
            var data = new Data();

            foreach (var rawRow in rawData.Rows)
            {
                // Each row needs at least one cell, or Columns[0] throws.
                var col0 = rawRow.Columns[0].Value;

                if (col0.StartsWith(COLUMN_WIDTHS_INDICATOR))
                {
                    // When there are several width rows, the last one wins.
                    data.ColumnWidths = GenerateColumnWidths(col0, rawRow.Columns.Count);

                    continue;
                }

                var row = new DataRow();

                GenerateColumns(row, rawRow);

                data.AddRow(row);
            }

            return data;
        }

        private static List<int> GenerateColumnWidths(string rawColumnWidths, int columnCount)
        {
            // The marker and the final character are cut off before splitting, so the text must
            // end with one extra character such as ';'. "#$#$#$1440;720;" gives "1440;720" and
            // then ["1440", "720"]. double.Parse uses the current culture.
            var widths =
                rawColumnWidths.Substring(COLUMN_WIDTHS_INDICATOR.Length, rawColumnWidths.Length - COLUMN_WIDTHS_INDICATOR.Length - 1)
                    .Split(';');

            // 1440 twips times 1/15 gives 96, times 1.5 gives 144. 225 twips give 15, then 22.5,
            // which Convert.ToInt32 rounds to even as 22.
            return widths
                .Select(width => double.Parse(width))
                .Select(val => Convert.ToInt32(1.5 * Math.Round(DimensionsConverter.TwipsToPixels(val))))
                .ToList();
        }

        private static void GenerateColumns(DataRow row, AdoRSRow rawRow)
        {
            // Even-indexed cells hold values and the next cell holds their metadata, so 4 cells
            // give 2 columns. An odd cell count makes Columns[i + 1] throw.
            for (var i = 0; i < rawRow.Columns.Count; i += 2)
            {
                var column = new DataColumn()
                {
                    Value = rawRow.Columns[i].Value,
                };

                GenerateMetadata(column, rawRow.Columns[i + 1].Value);

                row.AddColumn(column);
            }
        }

        private static void GenerateMetadata(DataColumn column, string rawMetadata)
        {
            // Empty metadata keeps the defaults: left, middle, not bold, #000000 on #FFFFFF, type
            // "Normal".
            if (string.IsNullOrEmpty(rawMetadata))
                return;

            // Each newline character is a separator and empty entries are dropped, so "\r\n", a
            // lone "\n" and blank lines all just separate lines. At least five lines must remain,
            // or indexing throws.
            var splitters = Environment.NewLine.ToCharArray();
            var metadata = rawMetadata.Split(splitters, StringSplitOptions.RemoveEmptyEntries);

            column.HorizontalAlignment = metadata[0];
            column.VerticalAlignment = metadata[1];
            column.SetFontBold(metadata[2]);
            // Order matters when both colors are markers: a foreground "clrHdrFnt" followed by a
            // background "ctlSumBgd" leaves Type "Sum". For "3\r\n2\r\n-1\r\n255\r\nclrHdrBgd" the
            // column gets center, middle, bold, foreground #FF0000 and Type "Header".
            column.ForegroundColor = metadata[3];
            column.BackgroundColor = metadata[4];
        }
    }

    public static class DimensionsConverter
    {
        public static double TwipsToPixels(double twips)
        {
            return twips * 0.066666666666667;
        }
    }

    /// <summary>
    /// The input shape for FromBiroLang is {"Rows":[{"Columns":[{"Value":"..."}]}]}, and the list
    /// initializers leave missing parts empty instead of null.
    /// </summary>
    public class AdoRS
    {
        public List<AdoRSRow> Rows { get; set; } = new List<AdoRSRow>();
    }

    public class AdoRSRow
    {
        public List<AdoRSColumn> Columns { get; set; } = new List<AdoRSColumn>();
    }

    public class AdoRSColumn
    {
        public string Value { get; set; } = string.Empty;
    }

    public static class Serializer
    {
        public static string ToJson(object data, bool indented = false)
        {
            return JsonConvert.SerializeObject(data, indented ? Formatting.Indented : Formatting.None);
        }

        public static T FromJson<T>(string data)
        {
            return JsonConvert.DeserializeObject<T>(data);
        }

        public static T FromJson<T>(object data)
        {
            // The argument must already be a JObject, or the cast throws.
            return ((JObject)data).ToObject<T>();
        }

        public static JObject FromJsonAnonymous(string data)
        {
            return JObject.Parse(data);
        }
    }

    public static class TypeConverter
    {
        public static bool StringToBoolean(string data)
        {
            return bool.Parse(data);
        }

        public static string BooleanToString(bool data)
        {
            return data.ToString();
        }

        public static byte StringToByte(string data)
        {
            return byte.Parse(data);
        }

        public static string ByteToString(byte data)
        {
            return data.ToString();
        }

        public static short StringToShort(string data)
        {
            return short.Parse(data);
        }

        public static string ShortToString(short data)
        {
            return data.ToString();
        }

        public static int StringToInteger(string data)
        {
            int result = 0;

            // A whole number that overflows Int32 is clamped to MaxValue or MinValue according to
            // its sign. Any other text throws, and an empty string throws on data[0].
            if (!Int32.TryParse(data, out result))
            {
                // For example, "99999999999" returns 2147483647, "-99999999999" returns
                // -2147483648, and "1.5" or "12a" throws.
                bool positive = true;
                if (data[0] == '-')
                    positive = false;
                if (!data.Trim().TrimStart('-', '+').All(char.IsDigit))
                    throw new Exception("The input was not a number");
                else
                    return positive ? System.Int32.MaxValue : System.Int32.MinValue;
            }
            else
            {
                return result;
            }
        }

        public static string IntegerToString(int data)
        {
            return data.ToString();
        }

        public static long StringToLong(string data)
        {
            return long.Parse(data);
        }

        public static string LongToString(long data)
        {
            return data.ToString();
        }

        public static float StringToFloat(string data, bool slovene = false)
        {
            // sl-SI uses ',' for decimals and '.' for groups, so "1.234,5" parses as 1234.5 there,
            // while en-US expects "1,234.5".
            var culture = slovene ? new CultureInfo("sl-SI") : new CultureInfo("en-US");

            return float.Parse(data, culture);
        }

        /// <summary>
        /// The default format groups thousands and always shows two decimals, so 1234.5 gives
        /// "1,234.50" in en-US.
        /// </summary>
        public static string FloatToString(float data, string format = "###,###,##0.00", bool slovene = false)
        {
            var culture = slovene ? new CultureInfo("sl-SI") : new CultureInfo("en-US");

            return data.ToString(format, culture);
        }

        public static string FloatToEur(float data)
        {
            // Always formats with en-US, so 1234.5 gives "1,234.50 €".
            return FloatToString(data, "###,###,##0.00") + " €";
        }

        public static double StringToDouble(string data, bool slovene = false)
        {
            var culture = slovene ? new CultureInfo("sl-SI") : new CultureInfo("en-US");

            return double.Parse(data, culture);
        }

        public static string DoubleToString(double data, string format = "###,###,##0.00", bool slovene = false)
        {
            var culture = slovene ? new CultureInfo("sl-SI") : new CultureInfo("en-US");

            return data.ToString(format, culture);
        }

        public static string DoubleToEur(double data)
        {
            return DoubleToString(data, "###,###,##0.00") + " €";
        }

        public static decimal StringToDecimal(string data, bool slovene = false)
        {
            var culture = slovene ? new CultureInfo("sl-SI") : new CultureInfo("en-US");

            return decimal.Parse(data, culture);
        }

        public static string DecimalToString(decimal data, string format = "###,###,##0.00", bool slovene = false, bool writeAllDecimalPlaces = false)
        {
            var culture = slovene ? new CultureInfo("sl-SI") : new CultureInfo("en-US");
            // Used only when writeAllDecimalPlaces is set. It asks for at least two decimals, or
            // more when the value has more, so 1.2345 is formatted with "###,###,##0.0000" as
            // "1.2345".
            var decimalCount = new string('0', Math.Max(2, GetDecimalPlaces(data)));

            if (writeAllDecimalPlaces)
            {
                format = "###,###,##0." + decimalCount;
            }

            return data.ToString(format, culture);
        }

        public static int GetDecimalPlaces(decimal n)
        {    // make it work for negative numbers
            n = Math.Abs(n);
            // remove the integer part of the number
            n -= Math.Truncate(n);
            // store the decimal places in this variable
            Int32 decimalPlaces = 0;
            // Each pass shifts one digit into the integer part and drops it. 0.125 goes 1.25 →
            // 0.25, 2.5 → 0.5, 5 → 0, which gives 3. Trailing zeros count for nothing, so 1.500
            // gives 1. The loop ends because a decimal holds a finite number of fractional digits.
            while (n > 0)
            {
                // increment the decimal places
                decimalPlaces++;
                // advance the next decimal to the first position of the number
                n *= 10;
                // remove the integer part of the number
                n -= (int)n;
            }
            return decimalPlaces;
        }

        public static string DecimalToEur(decimal data)
        {
            return DecimalToString(data, "###,###,##0.00", false, false) + " €";
        }

        public static DateTime StringToDateTime(string data, string format)
        {
            if (DateTime.TryParseExact(data, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsedDate)) return parsedDate;
            // When the given format fails, "dd/MM/yyyy" is tried, and a mismatch there throws a
            // FormatException.
            return DateTime.ParseExact(data, "dd/MM/yyyy", CultureInfo.InvariantCulture);
        }

        public static string DateTimeToString(DateTime? data, string format)
        {
            // A null input gives an empty string. Otherwise the current culture is used.
            return data != null ? data.Value.ToString(format) : string.Empty;
        }

        public static string ReformatDateTime(string data, string fromFormat, string toFormat)
        {
            return StringToDateTime(data, fromFormat).ToString(toFormat);
        }

        public static string ReencodeString(string value, Encoding sourceEncoding = null, Encoding targetEncoding = null)
        {
            if (sourceEncoding == null)
                sourceEncoding = Encoding.Default;
            if (targetEncoding == null)
                targetEncoding = Encoding.UTF8;
            // The bytes of one encoding are read back as another, which reinterprets them rather
            // than converting the text. "č" is byte 0xE8 in code page 1250, and that byte alone
            // decodes as UTF-8 to the replacement character.
            byte[] sourceArray = sourceEncoding.GetBytes(value);
            return targetEncoding.GetString(sourceArray);
        }

        public static string ReencodeString(string value, string sourceEncodingName = "", string targetEncodingName = "utf-8")
        {
            var sourceEncoding = string.IsNullOrEmpty(sourceEncodingName) ? Encoding.Default : EncodingUtils.FindByName(encodingName: sourceEncodingName);
            var targetEncoding = EncodingUtils.FindByName(targetEncodingName);

            return ReencodeString(value: value, sourceEncoding: sourceEncoding, targetEncoding: targetEncoding);

        }

        public static string ReencodeString(string value, int sourceEncodingCodePage = -1, int targetEncodingCodePage = 65001)
        {
            // -1 selects Encoding.Default as the source, and 65001 is the UTF-8 code page.
            var sourceEncoding = sourceEncodingCodePage == -1 ? Encoding.Default : EncodingUtils.FindByCodePage(encodingCodePage: sourceEncodingCodePage);
            var targetEncoding = EncodingUtils.FindByCodePage(encodingCodePage: targetEncodingCodePage);

            return ReencodeString(value: value, sourceEncoding: sourceEncoding, targetEncoding: targetEncoding);

        }
    }

    public static class EncodingUtils
    {

        public static Encoding FindByName(string encodingName)
        {
            // Code-page encodings can be found by name or number only after the provider is
            // registered, and unknown ones throw.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            return Encoding.GetEncoding(name: encodingName);
        }

        public static Encoding FindByCodePage(int encodingCodePage)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            return Encoding.GetEncoding(codepage: encodingCodePage);
        }

    }
}
