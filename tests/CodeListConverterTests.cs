/*
 * Checks the conversion of a recordset JSON into rows of typed, styled cells, and the helper
 * converters for numbers, dates, money, code pages and JSON.
 */
using System;
using System.Globalization;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Backend.Tests
{
	public class CodeListConverterTests
	{
		/// <summary>
		/// Builds the recordset shape the converter reads: Rows, each with Columns of objects
		/// holding a Value string.
		/// </summary>
		private static string Recordset(params string[][] rows)
		{
			JArray jsonRows = new JArray();
			foreach (string[] row in rows)
			{
				JArray columns = new JArray();
				foreach (string value in row) columns.Add(new JObject { ["Value"] = value });
				jsonRows.Add(new JObject { ["Columns"] = columns });
			}
			return new JObject { ["Rows"] = jsonRows }.ToString();
		}

		[Fact]
		public void ConvertsARecordsetToRowsWithTypedCellsAndColumnWidths()
		{
			// The first row carries column widths, each divided by ten in the result (1500 gives
			// 150, 750 gives 75). Later rows alternate a value column with a format column of
			// newline-separated codes, so four columns give two cells, and a newline inside a
			// value becomes a space.
			string json = new CodeListConverter.CodeListConverter().DataFromBiroLang(Recordset(
				new[] { "#$#$#$1500;750;", "" },
				new[] { "Artikel", string.Join(Environment.NewLine, "3", "1", "-1", "clrHdrFnt", "255"), "Cena" + Environment.NewLine + "10", "" }));
			JObject data = JObject.Parse(json);
			Assert.Equal(new[] { 150, 75 }, data["ColumnWidths"].ToObject<int[]>());
			JArray cells = (JArray)data["Rows"][0]["Columns"];
			Assert.Equal(2, cells.Count);
			Assert.Equal("Artikel", (string)cells[0]["Value"]);
			Assert.Equal("Header", (string)cells[0]["Type"]);
			Assert.Equal("center", (string)cells[0]["HorizontalAlignment"]);
			Assert.Equal("top", (string)cells[0]["VerticalAlignment"]);
			Assert.True((bool)cells[0]["FontBold"]);
			Assert.Equal("#FF0000", (string)cells[0]["BackgroundColor"]);
			Assert.Equal("Cena 10", (string)cells[1]["Value"]);
			Assert.Equal("Normal", (string)cells[1]["Type"]);
			Assert.Equal("left", (string)cells[1]["HorizontalAlignment"]);
		}

		[Fact]
		public void CellCodesForColourAlignmentBoldAndType()
		{
			var cell = new Dependencies.DataColumn();
			cell.HorizontalAlignment = "4";
			cell.HorizontalAlignment = "9";
			cell.VerticalAlignment = "3";
			// Only "-1" turned bold on in the first test; "1" here leaves it false.
			cell.SetFontBold("1");
			// OLE colours keep red in the low byte, so the asserted hex lists the bytes in reverse
			// order.
			cell.ForegroundColor = "16711680";
			// A named colour code both sets the colour and gives the cell its Sum type.
			cell.BackgroundColor = "ctlSumBgd";
			Assert.Equal("right", cell.HorizontalAlignment);
			Assert.Equal("bottom", cell.VerticalAlignment);
			Assert.False(cell.FontBold);
			Assert.Equal("#0000FF", cell.ForegroundColor);
			Assert.Equal("#FFFFFF", cell.BackgroundColor);
			Assert.Equal("Sum", cell.Type);
			// An out-of-range number falls back to white, while non-digits throw.
			Assert.Equal("#FFFFFF", Dependencies.ColorConverter.OleToHex("99999999999"));
			Assert.Throws<Exception>(() => Dependencies.ColorConverter.OleToHex("12a"));
		}

		[Fact]
		public void ConversionHelpersForNumbersDatesMoneyEncodingsAndJson()
		{
			Assert.Equal("123456789012", Dependencies.TypeConverter.LongToString(123456789012L));
			// Values beyond the int range are expected to clamp to the nearest bound.
			Assert.Equal(int.MinValue, Dependencies.TypeConverter.StringToInteger("-99999999999"));
			// The flag selects Slovene separators: a dot for thousands and a comma for decimals.
			Assert.Equal(1234.5, Dependencies.TypeConverter.StringToDouble("1.234,5", true));
			Assert.Equal("1,234.50", Dependencies.TypeConverter.DoubleToString(1234.5));
			Assert.Equal("1.234,50", Dependencies.TypeConverter.DecimalToString(1234.5m, slovene: true));
			// Without the flag two places are written; with it all three places of 1.125 are kept.
			Assert.Equal("1.125", Dependencies.TypeConverter.DecimalToString(1.125m, writeAllDecimalPlaces: true));
			Assert.Equal("1,234.50 €", Dependencies.TypeConverter.DecimalToEur(1234.5m));
			Assert.Equal("3,000,000,000.50", Dependencies.TypeConverter.DecimalToString(3000000000.5m));
			Assert.Equal(new DateTime(2026, 12, 13), Dependencies.TypeConverter.StringToDateTime("13/12/2026", "yyyy-MM-dd"));
			Assert.Equal("2026-12-13", Dependencies.TypeConverter.ReformatDateTime("13.12.2026", "dd.MM.yyyy", "yyyy-MM-dd"));
			Assert.Equal(new byte[] { 0xE8 }, Dependencies.EncodingUtils.FindByCodePage(1250).GetBytes("č"));
			// UTF-8 bytes misread as code page 1252 are turned back into those bytes and decoded
			// as 65001, which restores the character.
			Assert.Equal("č", Dependencies.TypeConverter.ReencodeString(Encoding.GetEncoding(1252).GetString(Encoding.UTF8.GetBytes("č")), 1252, 65001));
			var row = Dependencies.Serializer.FromJson<Dependencies.AdoRSColumn>(Dependencies.Serializer.ToJson(new Dependencies.AdoRSColumn { Value = "x" }));
			Assert.Equal("x", row.Value);
			Assert.Equal("x", Dependencies.Serializer.FromJson<Dependencies.AdoRSColumn>((object)Dependencies.Serializer.FromJsonAnonymous("{\"Value\":\"x\"}")).Value);
		}
	}
}
