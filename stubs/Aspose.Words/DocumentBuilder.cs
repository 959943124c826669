// Stand-in of Aspose.Words for this project's tests and local runs (see README.md beside this file).
// Appends plain text or the content of HTML to the end of a document's body.
using System.Net;
using System.Text.RegularExpressions;

namespace Aspose.Words
{
    public class DocumentBuilder
    {
        private static readonly Regex Hidden = new Regex(@"<!--.*?-->|<(script|style|head|title)\b[^>]*>.*?</\1\s*>",
            RegexOptions.Singleline | RegexOptions.IgnoreCase);
        private static readonly Regex Tag = new Regex(@"<(/?)([a-zA-Z][a-zA-Z0-9]*)\b[^>]*>|<[!?][^>]*>");
        private static readonly Regex Space = new Regex(@"[ \t\r\n\f]+");
        private static readonly Regex LineBreak = new Regex("\r\n|\r|\n");
        private static readonly string[] Blocks =
        {
            "html", "body", "p", "div", "ul", "ol", "dl", "dt", "dd", "table", "tr", "blockquote", "pre",
            "hr", "center", "address", "section", "article", "header", "footer", "form"
        };
        private static readonly double[] HeadingSizes = { 12, 20, 16, 14, 12, 11, 10 };

        private Document document;
        private Paragraph current;
        private int bold, italic, heading;

        public DocumentBuilder()
        {
            document = new Document();
        }

        public Document Document
        {
            get { return document; }
            set
            {
                document = value;
                current = null;
            }
        }

        /// <summary>Appends the text; each line break starts a new paragraph, lines stay as they are.</summary>
        public void Write(string text)
        {
            string[] lines = LineBreak.Split(text ?? "");
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    NewParagraph(0);
                }
                Append(lines[i]);
            }
        }

        /// <summary>
        /// Appends the HTML's text: headings, paragraphs and other blocks, list items and table rows
        /// become paragraphs, br breaks one, b/strong and i/em mark runs; other tags are dropped.
        /// </summary>
        public void InsertHtml(string html)
        {
            // Flattens the HTML into paragraphs and bold or italic runs: table cells become
            // tab-separated text and list items become paragraphs prefixed with "- ".
            // Aspose.Words, unlike this stub, builds real tables and lists and keeps other
            // formatting such as fonts.
            html = Hidden.Replace(html ?? "", "");
            int position = 0;
            foreach (Match tag in Tag.Matches(html))
            {
                AppendHtmlText(html.Substring(position, tag.Index - position));
                position = tag.Index + tag.Length;
                if (tag.Groups[2].Success)
                {
                    OnTag(tag.Groups[2].Value.ToLowerInvariant(), tag.Groups[1].Value == "/");
                }
            }
            AppendHtmlText(html.Substring(position));
            TrimEnd(Current);
        }

        /// <summary>
        /// Text always goes into the last paragraph of the body. In Aspose.Words, unlike this stub,
        /// the builder's cursor starts at the beginning of the document and inserts there.
        /// </summary>
        private Paragraph Current
        {
            get
            {
                if (current == null)
                {
                    var body = document.Body;
                    if (body.Count == 0)
                    {
                        body.Add(new Paragraph(document));
                    }
                    current = body[body.Count - 1];
                }
                return current;
            }
        }

        private void OnTag(string name, bool closing)
        {
            int step = closing ? -1 : 1;
            switch (name)
            {
                case "br":
                    TrimEnd(Current);
                    NewParagraph(0);
                    break;
                case "b":
                case "strong":
                    bold = System.Math.Max(0, bold + step);
                    break;
                case "i":
                case "em":
                    italic = System.Math.Max(0, italic + step);
                    break;
                case "h1":
                case "h2":
                case "h3":
                case "h4":
                case "h5":
                case "h6":
                    heading = closing ? 0 : name[1] - '0';
                    EndBlock();
                    break;
                case "li":
                    EndBlock();
                    if (!closing)
                    {
                        Append("- ");
                    }
                    break;
                case "td":
                case "th":
                    if (!closing && Current.Text.Length > 0)
                    {
                        Append("\t");
                    }
                    break;
                default:
                    if (System.Array.IndexOf(Blocks, name) >= 0)
                    {
                        EndBlock();
                    }
                    break;
            }
        }

        /// <summary>Text between tags: white space collapses as in a browser, entities are decoded.</summary>
        private void AppendHtmlText(string raw)
        {
            string text = WebUtility.HtmlDecode(Space.Replace(raw, " "));
            string before = Current.Text;
            if (before.Length == 0 || before.EndsWith(" ") || before.EndsWith("\t"))
            {
                text = text.TrimStart(' ');
            }
            Append(text);
        }

        /// <summary>Ends the current paragraph if it has text, and gives the next one the heading's style.</summary>
        private void EndBlock()
        {
            TrimEnd(Current);
            if (Current.Text.Length > 0)
            {
                NewParagraph(6);
            }
            ApplyStyle(Current);
        }

        private void NewParagraph(double spaceAfterCurrent)
        {
            Current.ParagraphFormat.SpaceAfter = spaceAfterCurrent;
            current = new Paragraph(document);
            ApplyStyle(current);
            document.Body.Add(current);
        }

        private void ApplyStyle(Paragraph paragraph)
        {
            var font = paragraph.ParagraphFormat.Style.Font;
            font.Size = HeadingSizes[heading];
            font.Bold = heading > 0;
        }

        private void Append(string text)
        {
            if (text.Length == 0)
            {
                return;
            }
            var runs = Current.Runs.Items;
            var last = runs.Count > 0 ? runs[runs.Count - 1] : null;
            if (last != null && last.Bold == bold > 0 && last.Italic == italic > 0)
            {
                last.Text += text;
            }
            else
            {
                runs.Add(new Run(document, text) { Bold = bold > 0, Italic = italic > 0 });
            }
        }

        private static void TrimEnd(Paragraph paragraph)
        {
            var runs = paragraph.Runs.Items;
            while (runs.Count > 0)
            {
                var last = runs[runs.Count - 1];
                last.Text = last.Text.TrimEnd(' ');
                if (last.Text.Length > 0)
                {
                    break;
                }
                runs.RemoveAt(runs.Count - 1);
            }
        }
    }
}
