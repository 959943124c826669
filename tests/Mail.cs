/*
 * Parses the mail files an SMTP server leaves in a maildir's "new" folder, so tests can check what
 * the program sent. The constructor splits a message at its first blank line, unfolds and decodes
 * the headers, and decodes the body by its transfer encoding. It keeps the undecoded body in Raw.
 * Parts splits Raw at the multipart boundary and parses each piece as a Mail of its own, so
 * FileName and Content work the same way on an attachment as on a whole mail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace BackEnd.Tests
{
    /// <summary>
    /// A mail as the SMTP server stored it: headers (encoded words decoded) and the decoded body.
    /// </summary>
    internal sealed class Mail
    {
        /// <summary>
        /// The groups are the charset, the B or Q letter, and the encoded text of an RFC 2047
        /// encoded word.
        /// </summary>
        private static readonly Regex EncodedWord = new Regex(@"=\?([^?]+)\?([BbQq])\?([^?]*)\?=");

        private Mail(string raw)
        {
            // Line endings become bare newlines first, so the header/body split and every later
            // pattern need only look for "\n". The limit of 2 keeps blank lines inside the body
            // intact.
            var split = raw.Replace("\r\n", "\n").Split(new[] { "\n\n" }, 2, StringSplitOptions.None);
            Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Folded headers are joined: a newline followed by spaces or tabs becomes one space
            // before the lines are split.
            foreach (var line in Regex.Replace(split[0], @"\n[ \t]+", " ").Split('\n'))
            {
                var colon = line.IndexOf(':');
                // Lines with no colon, or starting with one, are skipped. Only the first header of
                // a given name is kept; later duplicates are ignored.
                if (colon > 0 && !Headers.ContainsKey(line.Substring(0, colon)))
                {
                    Headers[line.Substring(0, colon)] = Decode(line.Substring(colon + 1).Trim());
                }
            }

            // A message with no blank line has no body, so Body and Raw are both empty.
            Body = split.Length > 1 ? DecodeBody(split[1]) : string.Empty;
            Raw = split.Length > 1 ? split[1] : string.Empty;
        }

        /// <summary>
        /// The body as it came, before any decoding.
        /// </summary>
        public string Raw { get; private set; }

        /// <summary>
        /// The parts of a multipart mail.
        /// </summary>
        public Mail[] Parts
        {
            get
            {
                // The dictionary indexer throws KeyNotFoundException when the mail has no
                // Content-Type header.
                var boundary = Regex.Match(Headers["Content-Type"], "boundary=\"?([^\";]+)").Groups[1].Value;
                // The first piece is the preamble and is skipped, and the piece after the closing
                // "--boundary--" starts with "--" and is dropped. For Raw "x\n--b\nA\n--b--\n"
                // this leaves one part, parsed from "A\n".
                return Raw.Split(new[] { "--" + boundary }, StringSplitOptions.None).Skip(1)
                    .Where(part => !part.StartsWith("--")).Select(part => new Mail(part.TrimStart('\n'))).ToArray();
            }
        }

        public string FileName
        {
            get
            {
                string disposition;
                var match = Headers.TryGetValue("Content-Disposition", out disposition) ? Regex.Match(disposition, "filename=\"?([^\";]+)") : Match.Empty;
                // A filename in Content-Disposition wins; otherwise the name parameter of
                // Content-Type is used. An empty string means neither was found.
                return match.Success ? match.Groups[1].Value : Regex.Match(Headers["Content-Type"], "name=\"?([^\";]+)").Groups[1].Value;
            }
        }

        public byte[] Content
        {
            // This only makes sense for a base64 part; line breaks are removed before decoding.
            get { return Convert.FromBase64String(Raw.Replace("\n", "").Trim()); }
        }

        public Dictionary<string, string> Headers { get; private set; }
        public string Body { get; private set; }

        public static Mail[] Read(string maildir)
        {
            // Files are read as ASCII, so any non-ASCII text has to come through the header and
            // transfer encodings decoded below.
            return Directory.GetFiles(Path.Combine(maildir, "new")).Select(file => new Mail(File.ReadAllText(file, Encoding.ASCII))).ToArray();
        }

        private Encoding Charset
        {
            get
            {
                string type;
                var match = Headers.TryGetValue("Content-Type", out type) ? Regex.Match(type, "charset=\"?([^\";]+)") : Match.Empty;
                // Without a charset parameter, the body is read as ASCII.
                return match.Success ? Encoding.GetEncoding(match.Groups[1].Value) : Encoding.ASCII;
            }
        }

        private string DecodeBody(string body)
        {
            string encoding;
            Headers.TryGetValue("Content-Transfer-Encoding", out encoding);
            if ("base64".Equals(encoding, StringComparison.OrdinalIgnoreCase))
            {
                // Base64 lines are joined before decoding.
                return Charset.GetString(Convert.FromBase64String(body.Replace("\n", "")));
            }

            if ("quoted-printable".Equals(encoding, StringComparison.OrdinalIgnoreCase))
            {
                // Soft line breaks ("=" at the end of a line) are removed first, so they don't
                // become bytes.
                return Charset.GetString(QuotedPrintable(body.Replace("=\n", "")));
            }

            return body;
        }

        private static byte[] QuotedPrintable(string text)
        {
            var bytes = new List<byte>();
            for (int i = 0; i < text.Length; i++)
            {
                // An escape needs two characters after "="; a shorter tail keeps "=" as a literal
                // byte. For "caf=C3=A9" the bytes are 63 61 66 C3 A9, which UTF-8 reads as "café".
                if (text[i] == '=' && i + 2 < text.Length)
                {
                    bytes.Add(Convert.ToByte(text.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                {
                    // Every other character is taken as a single byte, which holds for ASCII text.
                    bytes.Add((byte)text[i]);
                }
            }

            return bytes.ToArray();
        }

        private static string Decode(string value)
        {
            // Whitespace between two adjacent encoded words is removed, so their decoded texts
            // join without a gap.
            value = Regex.Replace(value, @"\?=\s+=\?", "?==?");
            return EncodedWord.Replace(value, match =>
            {
                var encoding = Encoding.GetEncoding(match.Groups[1].Value);
                // In Q text an underscore stands for a space, so "=?utf-8?Q?a_b?=" decodes to "a
                // b".
                var bytes = match.Groups[2].Value.ToUpperInvariant() == "B"
                    ? Convert.FromBase64String(match.Groups[3].Value)
                    : QuotedPrintable(match.Groups[3].Value.Replace('_', ' '));
                return encoding.GetString(bytes);
            });
        }
    }
}
