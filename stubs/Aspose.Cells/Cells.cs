// Stand-in for Aspose.Cells, a paid and licensed spreadsheet renderer that is not used here.
// It holds only what ExcelToJpg calls: it reads the workbook with ExcelDataReader (.xlsx and
// .xls) and draws the first sheet's used range as a plain grid with each cell's text, inside a
// blank page margin as a printed page has it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ExcelDataReader;

namespace Aspose.Cells
{
	public class Workbook
	{
		public WorksheetCollection Worksheets { get; } = new WorksheetCollection();

		public Workbook(string file)
		{
			using (FileStream stream = File.OpenRead(file))
			using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
			{
				do
				{
					List<string[]> rows = new List<string[]>();
					while (reader.Read())
					{
						string[] row = new string[reader.FieldCount];
						for (int c = 0; c < row.Length; c++) row[c] = Convert.ToString(reader.GetValue(c));
						rows.Add(row);
					}
					Worksheets.Add(new Worksheet(rows));
				} while (reader.NextResult());
			}
		}
	}

	public class WorksheetCollection : List<Worksheet> { }

	public class Worksheet
	{
		public Cells Cells { get; }
		internal Worksheet(List<string[]> rows) { Cells = new Cells(rows); }
	}

	public class Cells
	{
		private readonly List<string[]> rows;
		internal Cells(List<string[]> rows) { this.rows = rows; }

		internal string Text(int row, int column)
		{
			return row < rows.Count && column < rows[row].Length ? rows[row][column] : "";
		}

		/// <summary>0-based index of the last column that holds data, -1 for an empty sheet.</summary>
		public int MaxDataColumn
		{
			get
			{
				int max = -1;
				for (int r = 0; r < rows.Count; r++)
					for (int c = 0; c < rows[r].Length; c++)
						if (Text(r, c) != "" && c > max) max = c;
				return max;
			}
		}

		/// <summary>0-based index of the last row that holds data, -1 for an empty sheet.</summary>
		public int MaxDataRow
		{
			get
			{
				for (int r = rows.Count - 1; r >= 0; r--)
					for (int c = 0; c < rows[r].Length; c++)
						if (Text(r, c) != "") return r;
				return -1;
			}
		}
	}
}

namespace Aspose.Cells.Drawing
{
	public enum ImageType { Bmp }
}

namespace Aspose.Cells.Rendering
{
	public class ImageOrPrintOptions
	{
		public bool OnePagePerSheet { get; set; }
		public Aspose.Cells.Drawing.ImageType ImageType { get; set; }
		public int HorizontalResolution { get; set; } = 96;
		public int VerticalResolution { get; set; } = 96;
	}

	public class SheetRender
	{
		// Default column width and row height in pixels at 96 DPI.
		private const int COLUMN_WIDTH = 64, ROW_HEIGHT = 20;
		// Excel's normal page margins in inches.
		private const float MARGIN_LEFT_RIGHT = 0.7f, MARGIN_TOP_BOTTOM = 0.75f;

		private readonly Worksheet sheet;
		private readonly ImageOrPrintOptions options;

		public SheetRender(Worksheet sheet, ImageOrPrintOptions options)
		{
			this.sheet = sheet;
			this.options = options;
		}

		/// <summary>The whole used range as one page with margins; page is the page index.</summary>
		public Bitmap ToImage(int page)
		{
			if (page != 0) throw new ArgumentOutOfRangeException(nameof(page));
			int columns = Math.Max(1, sheet.Cells.MaxDataColumn + 1), rows = Math.Max(1, sheet.Cells.MaxDataRow + 1);
			int cellWidth = COLUMN_WIDTH * options.HorizontalResolution / 96, cellHeight = ROW_HEIGHT * options.VerticalResolution / 96;

			int left = (int)(MARGIN_LEFT_RIGHT * options.HorizontalResolution), top = (int)(MARGIN_TOP_BOTTOM * options.VerticalResolution);

			Bitmap bmp = new Bitmap(columns * cellWidth + 2 * left + 1, rows * cellHeight + 2 * top + 1);
			bmp.SetResolution(options.HorizontalResolution, options.VerticalResolution);
			using (Graphics g = Graphics.FromImage(bmp))
			using (Font font = new Font(FontFamily.GenericSansSerif, 10f * options.VerticalResolution / 72, GraphicsUnit.Pixel))
			{
				g.Clear(Color.White);
				for (int r = 0; r < rows; r++)
					for (int c = 0; c < columns; c++)
					{
						Rectangle cell = new Rectangle(left + c * cellWidth, top + r * cellHeight, cellWidth, cellHeight);
						g.DrawRectangle(Pens.LightGray, cell);
						g.DrawString(sheet.Cells.Text(r, c), font, Brushes.Black, cell);
					}
			}
			return bmp;
		}
	}
}
