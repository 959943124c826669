// Stand-in of Aspose.Words for this project's tests and local runs (see README.md beside this file).
// A document of one section; it saves as PDF, RTF (the .doc files) or plain text and prints.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Aspose.Words
{
    public class Document
    {
        private readonly Section section = new Section();
        private readonly SaveOptions saveOptions = new SaveOptions();

        public Section FirstSection
        {
            get { return section; }
        }

        public SaveOptions SaveOptions
        {
            get { return saveOptions; }
        }

        internal List<Paragraph> Body
        {
            get { return section.Body; }
        }

        internal IEnumerable<Paragraph> Footer
        {
            get
            {
                return section.HeadersFooters.Items
                    .Where(h => h.Type == HeaderFooterType.FooterPrimary)
                    .SelectMany(h => h.Paragraphs.Items);
            }
        }

        /// <summary>The format follows the extension: .pdf is PDF, .doc and .rtf are RTF, .txt is text.</summary>
        public void Save(string fileName)
        {
            string extension = Path.GetExtension(fileName).ToLowerInvariant();
            Action<Stream> write;
            if (extension == ".pdf")
            {
                write = stream => PdfOutput.Write(this, stream);
            }
            else if (extension == ".doc" || extension == ".rtf")
            {
                write = stream => RtfOutput.Write(this, stream);
            }
            else if (extension == ".txt")
            {
                write = WriteText;
            }
            else
            {
                throw new ArgumentException("No save format for the extension '" + extension + "'.", "fileName");
            }
            using (var stream = File.Create(fileName))
            {
                write(stream);
            }
        }

        public void Save(string fileName, SaveFormat format)
        {
            using (var stream = File.Create(fileName))
            {
                Save(stream, format);
            }
        }

        /// <summary>SaveFormat.Doc writes RTF (Word opens it); SaveFormat.Text writes plain text.</summary>
        public void Save(Stream stream, SaveFormat format)
        {
            switch (format)
            {
                case SaveFormat.Doc:
                    RtfOutput.Write(this, stream);
                    break;
                case SaveFormat.Text:
                    WriteText(stream);
                    break;
                default:
                    throw new ArgumentException("Unknown save format " + format + ".", "format");
            }
        }

        /// <summary>Prints the body, with the footer on every page, to the named printer.</summary>
        public void Print(string printerName)
        {
            PrintOutput.Print(this, printerName);
        }

        /// <summary>The body paragraphs, separated by CRLF, in SaveOptions.TxtExportEncoding.</summary>
        private void WriteText(Stream stream)
        {
            var encoding = saveOptions.TxtExportEncoding ?? new UTF8Encoding(false);
            var bytes = encoding.GetBytes(string.Join("\r\n", Body.Select(p => p.Text)));
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    public class License
    {
        /// <summary>Always throws: this stand-in has no licence to apply.</summary>
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException(string.Format(
                "No Aspose.Words licence is available ('{0}' was not applied): this Aspose.Words is a stand-in for tests and local runs.",
                licenseName));
        }
    }
}
