// Stand-in of Aspose.Words for this project's tests and local runs (see README.md beside this file).
// PDF through PDFsharp: A4 pages, text drawn in DejaVu Sans (Debian's fonts-dejavu-core), embedded
// with Unicode encoding so the text, Cyrillic included, can be extracted again.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Aspose.Words
{
    internal static class PdfOutput
    {
        private const double Margin = 56.7; // 2 cm

        static PdfOutput()
        {
            if (GlobalFontSettings.FontResolver == null)
            {
                GlobalFontSettings.FontResolver = new DejaVuFontResolver();
            }
        }

        public static void Write(Document document, Stream stream)
        {
            var fonts = new Dictionary<string, XFont>();
            Func<Font, XFont> fontOf = font =>
            {
                XFont result;
                if (!fonts.TryGetValue(font.Key, out result))
                {
                    var style = (font.Bold ? XFontStyleEx.Bold : XFontStyleEx.Regular) | (font.Italic ? XFontStyleEx.Italic : XFontStyleEx.Regular);
                    result = fonts[font.Key] = new XFont(DejaVuFontResolver.Family, font.Size, style, new XPdfFontOptions(PdfFontEncoding.Unicode));
                }
                return result;
            };

            var pdf = new PdfDocument();
            List<List<Layout.Piece>> pages;
            double width = 595.28, height = 841.89; // A4
            using (var measuring = XGraphics.CreateMeasureContext(new XSize(width, height), XGraphicsUnit.Point, XPageDirection.Downwards))
            {
                pages = Layout.Pages(document, Margin, Margin, width - 2 * Margin, height - 2 * Margin,
                    (text, font) => measuring.MeasureString(text, fontOf(font)).Width,
                    font => fontOf(font).GetHeight());
            }
            for (int i = 0; i < pages.Count; i++)
            {
                var page = pdf.AddPage();
                page.Size = PageSize.A4;
                if (pages[i].Count == 0)
                {
                    continue; // an empty content stream comes out as a broken one under Mono
                }
                using (var graphics = XGraphics.FromPdfPage(page))
                {
                    foreach (var piece in pages[i])
                    {
                        var ink = piece.Font.Ink;
                        graphics.DrawString(piece.Text, fontOf(piece.Font), new XSolidBrush(XColor.FromArgb(ink.A, ink.R, ink.G, ink.B)),
                            piece.X, piece.Y, XStringFormats.TopLeft);
                    }
                }
            }
            pdf.Save(stream, false);
        }

        /// <summary>Every family is DejaVu Sans (bold from its own file, italic slanted by PDFsharp).</summary>
        private sealed class DejaVuFontResolver : IFontResolver
        {
            public const string Family = "DejaVu Sans";
            private const string Folder = "/usr/share/fonts/truetype/dejavu/";

            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                return new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans", false, isItalic);
            }

            public byte[] GetFont(string faceName)
            {
                return File.ReadAllBytes(Folder + faceName + ".ttf");
            }
        }
    }
}
