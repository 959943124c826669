// Stand-in of Aspose.Words for this project's tests and local runs (see README.md beside this file).
// Printing through System.Drawing.Printing (on Linux, Mono prints to a CUPS queue): the pages laid
// out in the printer's margins, in DejaVu Sans, the footer at the foot of each page.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace Aspose.Words
{
    internal static class PrintOutput
    {
        /// <summary>From the font's own metrics: Font.GetHeight gets world units wrong on libgdiplus.</summary>
        private static double LineSpacing(System.Drawing.Font font)
        {
            var family = font.FontFamily;
            return font.Size * family.GetLineSpacing(font.Style) / family.GetEmHeight(font.Style);
        }

        public static void Print(Document document, string printerName)
        {
            var fonts = new Dictionary<string, System.Drawing.Font>();
            Func<Font, System.Drawing.Font> fontOf = font =>
            {
                System.Drawing.Font result;
                if (!fonts.TryGetValue(font.Key, out result))
                {
                    var style = (font.Bold ? FontStyle.Bold : FontStyle.Regular) | (font.Italic ? FontStyle.Italic : FontStyle.Regular);
                    // Sized in world units, which are points here (the page unit): libgdiplus draws
                    // a font sized in points a third too large on a page measured in points.
                    result = fonts[font.Key] = new System.Drawing.Font("DejaVu Sans", (float)font.Size, style, GraphicsUnit.World);
                }
                return result;
            };
            var format = new StringFormat(StringFormat.GenericTypographic);
            format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;

            using (var printing = new PrintDocument())
            {
                // Mono's PrinterName setter fails with NullReferenceException on an unknown name.
                if (!PrinterSettings.InstalledPrinters.Cast<string>().Contains(printerName))
                {
                    throw new InvalidOperationException("No printer named '" + printerName + "' is installed.");
                }
                printing.PrinterSettings.PrinterName = printerName;
                if (!printing.PrinterSettings.IsValid)
                {
                    throw new InvalidPrinterException(printing.PrinterSettings);
                }
                printing.DocumentName = "News";
                printing.PrintController = new StandardPrintController();
                List<List<Layout.Piece>> pages = null;
                int next = 0;
                printing.PrintPage += (sender, e) =>
                {
                    var graphics = e.Graphics;
                    graphics.PageUnit = GraphicsUnit.Point;
                    if (pages == null)
                    {
                        // Margin bounds are in hundredths of an inch; 0.72 makes points.
                        var area = e.MarginBounds;
                        pages = Layout.Pages(document, area.Left * 0.72, area.Top * 0.72, area.Width * 0.72, area.Height * 0.72,
                            (text, font) => graphics.MeasureString(text, fontOf(font), PointF.Empty, format).Width,
                            font => LineSpacing(fontOf(font)));
                    }
                    foreach (var piece in pages[next])
                    {
                        using (var brush = new SolidBrush(piece.Font.Ink))
                        {
                            graphics.DrawString(piece.Text, fontOf(piece.Font), brush, (float)piece.X, (float)piece.Y, format);
                        }
                    }
                    next++;
                    e.HasMorePages = next < pages.Count;
                };
                try
                {
                    printing.Print();
                }
                finally
                {
                    foreach (var font in fonts.Values)
                    {
                        font.Dispose();
                    }
                    format.Dispose();
                }
            }
        }
    }
}
