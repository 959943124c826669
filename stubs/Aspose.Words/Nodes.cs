// Stand-in of Aspose.Words for this project's tests and local runs (see README.md beside this file).
// The document's parts: a section with its footers, paragraphs, runs and their formatting; only
// the public members the gateway's plug-ins use.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace Aspose.Words
{
    public enum HeaderFooterType
    {
        FooterPrimary
    }

    public enum ParagraphAlignment
    {
        Left
    }

    /// <summary>The document's only section: its body paragraphs and its headers and footers.</summary>
    public class Section
    {
        private readonly HeaderFooterCollection headersFooters = new HeaderFooterCollection();

        internal Section()
        {
            Body = new List<Paragraph>();
        }

        public HeaderFooterCollection HeadersFooters
        {
            get { return headersFooters; }
        }

        internal List<Paragraph> Body { get; private set; }
    }

    public class HeaderFooter
    {
        private readonly ParagraphCollection paragraphs = new ParagraphCollection();

        public HeaderFooter(Document doc, HeaderFooterType headerFooterType)
        {
            Type = headerFooterType;
        }

        public ParagraphCollection Paragraphs
        {
            get { return paragraphs; }
        }

        internal HeaderFooterType Type { get; private set; }
    }

    public class HeaderFooterCollection
    {
        internal readonly List<HeaderFooter> Items = new List<HeaderFooter>();

        internal HeaderFooterCollection()
        {
        }

        public void Add(HeaderFooter node)
        {
            Items.Add(node);
        }
    }

    public class Paragraph
    {
        private readonly ParagraphFormat format = new ParagraphFormat();
        private readonly RunCollection runs = new RunCollection();

        public Paragraph(Document doc)
        {
        }

        public ParagraphFormat ParagraphFormat
        {
            get { return format; }
        }

        public RunCollection Runs
        {
            get { return runs; }
        }

        internal string Text
        {
            get { return string.Concat(runs.Items.Select(r => r.Text)); }
        }

        /// <summary>The font a run of this paragraph is drawn with (the paragraph's own with no run).</summary>
        internal Font FontOf(Run run)
        {
            var style = format.Style.Font;
            return new Font
            {
                Size = style.Size,
                Color = style.Color,
                Bold = style.Bold || (run != null && run.Bold),
                Italic = run != null && run.Italic
            };
        }
    }

    public class ParagraphCollection
    {
        internal readonly List<Paragraph> Items = new List<Paragraph>();

        internal ParagraphCollection()
        {
        }

        public void Add(Paragraph node)
        {
            Items.Add(node);
        }
    }

    public class ParagraphFormat
    {
        private readonly Style style = new Style();

        internal ParagraphFormat()
        {
        }

        public ParagraphAlignment Alignment { get; set; }

        public Style Style
        {
            get { return style; }
        }

        /// <summary>Space below the paragraph, in points.</summary>
        internal double SpaceAfter { get; set; }
    }

    public class Style
    {
        private readonly Font font = new Font();

        internal Style()
        {
        }

        public Font Font
        {
            get { return font; }
        }
    }

    public class Font
    {
        internal Font()
        {
            Size = 12;
        }

        /// <summary>Color.Empty is black.</summary>
        public Color Color { get; set; }

        /// <summary>In points.</summary>
        public double Size { get; set; }

        internal bool Bold { get; set; }

        internal bool Italic { get; set; }

        /// <summary>Size and face: what a drawing font is made of.</summary>
        internal string Key
        {
            get { return Size + (Bold ? "b" : "") + (Italic ? "i" : ""); }
        }

        internal Color Ink
        {
            get { return Color.IsEmpty ? Color.Black : Color; }
        }
    }

    public class Run
    {
        public Run(Document doc, string text)
        {
            Text = text ?? "";
        }

        internal string Text { get; set; }

        internal bool Bold { get; set; }

        internal bool Italic { get; set; }
    }

    public class RunCollection
    {
        internal readonly List<Run> Items = new List<Run>();

        internal RunCollection()
        {
        }

        public void Add(Run node)
        {
            Items.Add(node);
        }
    }

    public enum SaveFormat
    {
        Doc,
        Text
    }

    public class SaveOptions
    {
        internal SaveOptions()
        {
        }

        /// <summary>The encoding of SaveFormat.Text; null (the default) is UTF-8 without a BOM.</summary>
        public Encoding TxtExportEncoding { get; set; }
    }
}
