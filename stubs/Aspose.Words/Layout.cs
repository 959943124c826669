// Stand-in of Aspose.Words for this project's tests and local runs (see README.md beside this file).
// Lays a document out on pages for PDF and printing: lines wrapped at word ends (words wider than a
// line are cut), pages broken when full, the footer at the foot of every page. Measuring is the
// caller's (PDFsharp or System.Drawing), so the same code serves both.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Aspose.Words
{
    internal static class Layout
    {
        private static readonly Regex Word = new Regex(@"\S+\s*|\s+");

        /// <summary>Text to draw with its top-left corner at (X, Y).</summary>
        internal sealed class Piece
        {
            public string Text;
            public Font Font;
            public double X, Y;
        }

        private sealed class Line
        {
            public readonly List<Piece> Pieces = new List<Piece>();
            public double Height, Gap;
        }

        /// <summary>The pages of the document in the given area (all lengths in points).</summary>
        public static List<List<Piece>> Pages(Document document, double left, double top, double width, double height,
            Func<string, Font, double> measure, Func<Font, double> lineHeight)
        {
            var footer = Lines(document.Footer, width, measure, lineHeight);
            double footerTop = top + height - footer.Sum(l => l.Height + l.Gap);
            var pages = new List<List<Piece>>();
            List<Piece> page = null;
            double y = top;
            foreach (var line in Lines(document.Body, width, measure, lineHeight))
            {
                if (page == null || (y + line.Height > footerTop && y > top))
                {
                    page = NewPage(pages, footer, left, footerTop);
                    y = top;
                }
                Place(line, page, left, y);
                y += line.Height + line.Gap;
            }
            if (page == null)
            {
                NewPage(pages, footer, left, footerTop);
            }
            return pages;
        }

        private static List<Piece> NewPage(List<List<Piece>> pages, List<Line> footer, double left, double y)
        {
            var page = new List<Piece>();
            foreach (var line in footer)
            {
                Place(line, page, left, y);
                y += line.Height + line.Gap;
            }
            pages.Add(page);
            return page;
        }

        private static void Place(Line line, List<Piece> page, double left, double y)
        {
            page.AddRange(line.Pieces.Select(p => new Piece { Text = p.Text, Font = p.Font, X = left + p.X, Y = y }));
        }

        private static List<Line> Lines(IEnumerable<Paragraph> paragraphs, double width,
            Func<string, Font, double> measure, Func<Font, double> lineHeight)
        {
            var lines = new List<Line>();
            foreach (var paragraph in paragraphs)
            {
                var line = new Line { Height = lineHeight(paragraph.FontOf(null)) };
                lines.Add(line);
                double x = 0;
                foreach (var run in paragraph.Runs.Items)
                {
                    var font = paragraph.FontOf(run);
                    // Each tab becomes four spaces before the text is split into words, so text
                    // after a tab is not lined up at tab stops as Aspose.Words lays it out; the
                    // four spaces are measured and wrapped like any other spaces.
                    foreach (Match word in Word.Matches(run.Text.Replace("\t", "    ")))
                    {
                        string token = word.Value;
                        while (token.Length > 0)
                        {
                            double w = measure(token.TrimEnd(), font);
                            if (x > 0 && x + w > width)
                            {
                                // Wrap; spaces at the end of a line are dropped.
                                if (token.Trim().Length == 0)
                                {
                                    break;
                                }
                                line = new Line { Height = lineHeight(font) };
                                lines.Add(line);
                                x = 0;
                                continue;
                            }
                            int length = token.Length;
                            while (w > width && length > 1)
                            {
                                w = measure(token.Substring(0, --length), font);
                            }
                            Add(line, token.Substring(0, length), font, x, lineHeight(font));
                            x += measure(token.Substring(0, length), font);
                            token = token.Substring(length);
                        }
                    }
                }
                line.Gap = paragraph.ParagraphFormat.SpaceAfter;
            }
            return lines;
        }

        private static void Add(Line line, string text, Font font, double x, double height)
        {
            var last = line.Pieces.LastOrDefault();
            if (last != null && last.Font.Key == font.Key && last.Font.Ink == font.Ink)
            {
                last.Text += text;
            }
            else
            {
                line.Pieces.Add(new Piece { Text = text, Font = font, X = x });
            }
            line.Height = Math.Max(line.Height, height);
        }
    }
}
