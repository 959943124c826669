// Stand-in of Aspose.Words for this project's tests and local runs (see README.md beside this file).
// RTF (written to the .doc files; Word opens RTF): A4, the footer, the paragraphs with their size,
// bold, italic and colour; characters outside ASCII as \uN? escapes, so the file is pure ASCII.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace Aspose.Words
{
    internal static class RtfOutput
    {
        public static void Write(Document document, Stream stream)
        {
            var colors = new List<Color>();
            var content = new StringBuilder();
            content.Append(@"{\footer ");
            foreach (var paragraph in document.Footer)
            {
                AppendParagraph(content, paragraph, colors);
            }
            content.Append("}\r\n");
            foreach (var paragraph in document.Body)
            {
                AppendParagraph(content, paragraph, colors);
            }

            // Every run is set in DejaVu Sans here, whatever fonts the document sets, while
            // Aspose.Words writes the document's own fonts.
            var rtf = new StringBuilder(@"{\rtf1\ansi\ansicpg1252\deff0\uc1{\fonttbl{\f0\fswiss DejaVu Sans;}}");
            rtf.Append(@"{\colortbl ;");
            foreach (var color in colors)
            {
                rtf.AppendFormat(@"\red{0}\green{1}\blue{2};", color.R, color.G, color.B);
            }
            rtf.Append("}\r\n");
            // Page size and margins are fixed here, whatever page setup the document has, while
            // Aspose.Words writes each section's own page setup.
            rtf.Append(@"\paperw11906\paperh16838\margl1134\margr1134\margt1134\margb1134").Append("\r\n");
            rtf.Append(content).Append("}\r\n");
            var bytes = Encoding.ASCII.GetBytes(rtf.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        private static void AppendParagraph(StringBuilder rtf, Paragraph paragraph, List<Color> colors)
        {
            var font = paragraph.FontOf(null);
            rtf.AppendFormat(@"\pard\plain\ql\sa{0}\f0\fs{1}", (int)(paragraph.ParagraphFormat.SpaceAfter * 20), (int)(font.Size * 2));
            if (!font.Color.IsEmpty)
            {
                int index = colors.FindIndex(c => c.ToArgb() == font.Color.ToArgb());
                if (index < 0)
                {
                    colors.Add(font.Color);
                    index = colors.Count - 1;
                }
                rtf.Append(@"\cf").Append(index + 1);
            }
            rtf.Append(' ');
            foreach (var run in paragraph.Runs.Items)
            {
                var runFont = paragraph.FontOf(run);
                string controls = (runFont.Bold ? @"\b" : "") + (runFont.Italic ? @"\i" : "");
                rtf.Append('{').Append(controls).Append(controls.Length > 0 ? " " : "");
                foreach (char c in run.Text)
                {
                    if (c == '\\' || c == '{' || c == '}')
                    {
                        rtf.Append('\\').Append(c);
                    }
                    else if (c == '\t')
                    {
                        rtf.Append(@"\tab ");
                    }
                    else if (c > 127)
                    {
                        rtf.Append(@"\u").Append(((short)c).ToString(CultureInfo.InvariantCulture)).Append('?');
                    }
                    else if (c >= ' ')
                    {
                        rtf.Append(c);
                    }
                }
                rtf.Append('}');
            }
            rtf.Append("\\par\r\n");
        }
    }
}
