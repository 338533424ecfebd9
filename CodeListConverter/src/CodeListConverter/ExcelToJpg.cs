/*
 * Renders the first worksheet of a workbook to one bitmap with Aspose.Cells, at a resolution
 * picked from the sheet's used size. It then crops a fixed strip off the left and top edges and
 * saves the rest as a JPEG.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Aspose.Cells;
using Aspose.Cells.Rendering;

namespace CodeListConverter
{
    [ComVisible(true)]
    [Guid("2E2711B0-D8FA-467A-8BA7-E90DD5D1FB73")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IExcelToJpg
    {
        [DispId(1)]
        void Execute(string excel_file_path, string destination_file_path);
    }

    [ComVisible(true)]
    [Guid("3C78FD14-637A-4150-80CA-BA4108E4D5B5")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ExcelToJpg : IExcelToJpg
    {
        public ExcelToJpg()
        {
        }

        public void Execute(string excel_file_path, string destination_file_path)
        {
            var wb = new Workbook(excel_file_path);

            var ws = wb.Worksheets[0];

            // Both values are zero-based indexes of the last used cell, so 450 used rows give 449.
            int cols = ws.Cells.MaxDataColumn;
            int rows = ws.Cells.MaxDataRow;

            // The resolution grows with the larger of the used columns and rows, clamped to the
            // range 300..1000.
            int res = cols > rows ? Math.Abs(cols / 100) : Math.Abs(rows / 100);

            // The result can only be 300, 600, 900 or 1000. For example, 449 rows and 20 columns
            // give 449/100 = 4, times 300 = 1200, which is clamped to 1000. A sheet under 100 rows
            // and columns gives 0, which is raised to 300.
            res *= 300;
            if (res < 300) res = 300;
            else if (res > 1000) res = 1000;

            var bmpOptions = new ImageOrPrintOptions
            {
                OnePagePerSheet = true,
                ImageType = Aspose.Cells.Drawing.ImageType.Bmp,
                HorizontalResolution = res,
                VerticalResolution = res
            };

            var sr = new SheetRender(ws, bmpOptions);

            // With OnePagePerSheet the whole sheet is page 0.
            var bmp = sr.ToImage(0);

            var x = 10;
            var y = 200;
            // The crop keeps everything right of x = 10 and below y = 200, so the rendered image
            // must be wider than 10 and taller than 200 pixels, or Clone gets a non-positive size.
            int width = bmp.Width - x;
            int height = bmp.Height - y;
            // The full-page bitmap is disposed once the clone exists. The clone is put in bmp and
            // disposed after saving.
            using (var page = bmp)
                bmp = page.Clone(new Rectangle(x, y, width, height), page.PixelFormat);

            using (bmp)
                bmp.Save(destination_file_path, ImageFormat.Jpeg);
        }
    }
}
