/*
 * Writes a minimal spreadsheet by hand and checks that ExcelToJpg renders its first sheet as a
 * JPEG of plausible size.
 */
using System.Drawing;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace Backend.Tests
{
	public class ExcelToJpgTests
	{
		/// <summary>A minimal .xlsx whose first sheet holds the given rows of inline strings.</summary>
		private static void WriteXlsx(string file, string[][] rows)
		{
			// Each cell is an inline string, so no shared-strings part is needed. The column
			// letter is 'A' plus the index, which holds for up to 26 columns.
			string sheet = "";
			for (int r = 0; r < rows.Length; r++)
			{
				sheet += "<row r=\"" + (r + 1) + "\">";
				for (int c = 0; c < rows[r].Length; c++)
					sheet += "<c r=\"" + (char)('A' + c) + (r + 1) + "\" t=\"inlineStr\"><is><t>" + rows[r][c] + "</t></is></c>";
				sheet += "</row>";
			}
			const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
			const string pkg = "http://schemas.openxmlformats.org/package/2006/relationships";
			// Five parts are written: content types, the package relationship to the workbook, the
			// workbook with its one sheet, the workbook relationship to that sheet, and the sheet
			// itself.
			using (ZipArchive zip = new ZipArchive(File.Create(file), ZipArchiveMode.Create))
			{
				void Add(string name, string xml) { using (StreamWriter w = new StreamWriter(zip.CreateEntry(name).Open())) w.Write(xml); }
				Add("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
				Add("_rels/.rels", "<Relationships xmlns=\"" + pkg + "\"><Relationship Id=\"rId1\" Type=\"" + rel + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
				Add("xl/workbook.xml", "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"" + rel + "\"><sheets><sheet name=\"List1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
				Add("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"" + pkg + "\"><Relationship Id=\"rId1\" Type=\"" + rel + "/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
				Add("xl/worksheets/sheet1.xml", "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>" + sheet + "</sheetData></worksheet>");
			}
		}

		[Fact]
		public void FirstWorksheetBecomesAJpeg()
		{
			using (TempDir dir = new TempDir())
			{
				WriteXlsx(dir.File("cenik.xlsx"), new[] { new[] { "Artikel", "Cena" }, new[] { "Kruh", "2,10" }, new[] { "Mleko", "1,05" } });
				new CodeListConverter.ExcelToJpg().Execute(dir.File("cenik.xlsx"), dir.File("cenik.jpg"));
				byte[] bytes = File.ReadAllBytes(dir.File("cenik.jpg"));
				// Every JPEG file opens with FF D8 FF.
				Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF }, new[] { bytes[0], bytes[1], bytes[2] });
				using (Image image = Image.FromFile(dir.File("cenik.jpg")))
				{
					// Two columns of 64 px against three rows of 20 px give 128 by 60 px at 96
					// DPI, so the image is wider than it is tall.
					Assert.True(image.Width > image.Height);
					// The crop takes only page margin: a small sheet renders at 300 DPI, where a default
					// cell is 64 x 20 px at 96 DPI; at 1000 DPI the used range alone is larger.
					Assert.InRange(image.Width, 2 * 64 * 300 / 96, 2 * 64 * 1000 / 96);
					// Likewise, 3 * 20 * 300 / 96 is 187 and 3 * 20 * 1000 / 96 is 625.
					Assert.InRange(image.Height, 3 * 20 * 300 / 96, 3 * 20 * 1000 / 96);
				}
			}
		}
	}
}
