/*
 * Turns an HTML page, or text that is already plain, into line-based text in which \r separates
 * lines and a leading tab marks an indent. HtmlToASOIText takes the inner part of body, flattens
 * it in ProcessParagraphs, drops the table markers left by table formatting and applies Unicode
 * normalization. Tables are read into a SourceTables object from the markup before their tags
 * become "#t#" placeholders, and the placeholders are later filled in order with the formatted
 * table of the same index. FormatTextForASOI runs only the entity and blank-line cleanup on plain
 * text.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Garrino.DALVOBEX.Aggregator.Public.Helpers.Convertors
{
    /// <summary>
    /// Обертка для <see cref="Isb.DALVOBEX.Aggregator.HtmlToTextConvertor"/>.
    /// Используется в ПУИ для конвертации html-новостей в линейный вид.
    /// </summary>
    /// <history>INFOR-9600 new from legacy last revision</history>
    internal class HtmlToTextConvertor
    {
        #region Regex
        /// <summary>
        /// Lazy groups stop at the first "&lt;/body&gt;"; the group txt holds everything between
        /// the opening tag's "&gt;" and that closing tag.
        /// </summary>
        private static readonly Regex RegexBody = new Regex("<body([\\s\\S]*?)>(?<txt>[\\s\\S]*?)</body>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Matches decimal numeric entities only, such as "&amp;#1072;"; hexadecimal forms such as
        /// "&amp;#xa0;" are left for HtmlDecode.
        /// </summary>
        private static readonly Regex RegexUnicode = new Regex("&#(?<code>[\\d]+);", RegexOptions.Compiled);
        private static readonly Regex RegexSlashN = new Regex("(?<content>[^\\r]?)\\n");
        private static readonly Regex RegexHref = new Regex("<href=\"([\\s\\S]*?)\">(?<content>[\\s\\S]*?)</([\\s\\S]*?)a>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex RegexTables = new Regex("<table([\\s\\S]*?)>(?<table>[\\s\\S]*?)</table>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Like the div, li, style, script, meta and head patterns, this takes the tag with any
        /// attributes and a lazy inner group txt, so a nested tag of the same name ends the match
        /// at the first closing tag.
        /// </summary>
        private static readonly Regex RegexParagraph = new Regex("<p([\\s\\S]*?)>(?<txt>[\\s\\S]*?)</p>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex RegexDiv = new Regex("<div([\\s\\S]*?)>(?<txt>[\\s\\S]*?)</div>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex RegexLi = new Regex("<li([\\s\\S]*?)>(?<txt>[\\s\\S]*?)</li>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex RegexStyle = new Regex("<style([\\s\\S]*?)>(?<txt>[\\s\\S]*?)</style>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex RegexScript = new Regex("<script([\\s\\S]*?)>(?<txt>[\\s\\S]*?)</script>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex RegexMeta = new Regex("<meta([\\s\\S]*?)>(?<txt>[\\s\\S]*?)</meta>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex RegexHead = new Regex("<head([\\s\\S]*?)>(?<txt>[\\s\\S]*?)</head>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// The backreference makes the closing tag repeat the opening digit: "&lt;h2
        /// id=a&gt;Title&lt;/h2&gt;" gives level 2 and ptxt "Title", while
        /// "&lt;h2&gt;Title&lt;/h3&gt;" does not match.
        /// </summary>
        private static readonly Regex RegexHeader = new Regex("<h(?<level>[\\d]*)(?<htxt>[\\s\\S]*?)>(?<ptxt>[\\s\\S]*?)</h\\k<level>>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex RegexAnyTag = new Regex("<[\\s\\S]*?>");
        private static readonly Regex RegexClosingTag = new Regex("</[\\s\\S]*?>");
        private static readonly Regex RegexParagraphToText = new Regex("#p#(?<content>[\\s\\S]*?)#/p#");
        private static readonly Regex RegexParagraphToTextTab = new Regex("#p#[ ]{2,}(?<content>[\\S][\\s\\S]*?)#/p#", RegexOptions.Compiled | RegexOptions.Singleline);
        private static readonly Regex RegexPBR = new Regex("#p#[ ]*<br />", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex RegexPBR1 = new Regex("#p#[ ]*<br/>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex RegexPBR2 = new Regex("#p#[ ]*<br>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex RegexLiToText = new Regex("#li#(?<content>[\\s\\S]*?)#/li#");
        private static readonly Regex RegexTagt = new Regex("#t#", RegexOptions.IgnoreCase);
        /// <summary>
        /// An empty line, possibly holding spaces, followed by a line that starts with a tab.
        /// </summary>
        private static readonly Regex RegexTwoEmptyLines = new Regex("\\r([ ]*?)\\r\\t", RegexOptions.Compiled | RegexOptions.Singleline);
        /// <summary>
        /// Three line breaks with only spaces between them, that is, two empty lines in a row.
        /// </summary>
        private static readonly Regex RegexTwoLines = new Regex("\\r([ ]*?)\\r([ ]*?)\\r", RegexOptions.Compiled | RegexOptions.Singleline);
        /// <summary>
        /// Captures the formatted table text that lies between the table marker line and the end
        /// marker.
        /// </summary>
        private static readonly Regex RegexIsbTable = new Regex("<%Isb%Table%>\\r(?<texttable>[\\S\\s]*?)<%Isb%TableEnd%>");
        private static readonly Regex RegexAmp = new Regex("&(.*?);");
        private static readonly Regex RegexWordIf = new Regex("<!\\[if([\\S\\s]*)<!\\[endif\\]>");
        /// <summary>
        /// Used to strip spaces from empty lines: "\r   \r" becomes "\r\r".
        /// </summary>
        private static readonly Regex RegexSpaceBetweenParagraphs = new Regex("\\r([ ]*?)\\r");
        private static readonly Regex RegexCrCrTab = new Regex("\\r[ ]*\\r[ ]*\\t");
        /// <summary>
        /// A line holding only tabs and spaces, together with the line breaks on both sides of it.
        /// </summary>
        private static readonly Regex RegexCrTabCr = new Regex("\\r[ ]*[\\t]{1,}[ ]*\\r");
        private static readonly Regex RegexCrCr = new Regex("\\r[ ]*\\r");

        #endregion

        #region Fields

        /// <summary>
        /// Page width used by the parameterless and the flag constructors.
        /// </summary>
        private const int DefaultPageWidth = 72;

        /// <summary>
        /// Read only by ProcessParagraphs; FormatTextForASOI always removes tabbed empty lines.
        /// </summary>
        private bool _replaceEmptyLines = true;

        #endregion

        #region Propeties

        // Ширина страницы для конвертации старых таблиц
        public int PageWidth { get; private set; }

        #endregion

        #region Constructors

        public HtmlToTextConvertor(): this(DefaultPageWidth) { }

        /// <summary>
        /// Sets only the page width; empty-line removal stays on.
        /// </summary>
        public HtmlToTextConvertor(int pageWidth)
        {
            this.PageWidth = pageWidth;
        }

        /// <summary>
        /// Keeps the default page width; passing false makes ProcessParagraphs leave tab-only and
        /// tab-led empty lines as they are.
        /// </summary>
        public HtmlToTextConvertor(bool removeEmptyLines)
        {
            _replaceEmptyLines = removeEmptyLines;
            this.PageWidth = DefaultPageWidth;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Форматирование html
        /// </summary>
        /// <param name="source">html</param>
        /// <returns></returns>
        public string HtmlToASOIText(string source)
        {
            // Same steps as the overload below with convertTables set to true.
            string s = this.GetBody(source);
            s = this.ProcessParagraphs(s, true);
            s = RemoveTableMarks(s);
            // Normalize with no argument uses form C, so a base letter and a separate combining
            // mark become one precomposed char where one exists.
            s = s.Normalize();
            return s;
        }

        /// <summary>
        /// With convertTables false, table tags are not replaced by placeholders; they fall to the
        /// generic tag removal, which leaves only the cell text in place.
        /// </summary>
        public string HtmlToASOIText(string source, bool convertTables)
        {
            string s = this.GetBody(source);
            s = this.ProcessParagraphs(s, convertTables);
            s = RemoveTableMarks(s);
            s = s.Normalize();

            return s;
        }

        /// <summary>
        /// Formats one table from tab-separated text: SourceTables is built as a tabbed table with
        /// the page width, normalized, and table 0 is formatted. If the output holds the table and
        /// end markers, only the text between them is returned, otherwise the whole formatted text.
        /// </summary>
        public string TabbedTableToText(string sourceTabbedTable)
        {
            SourceTables st = new SourceTables(sourceTabbedTable, PageWidth, TableType.Tabbed);
            st.NormalizeTables();
            string result = SourceTables.FormatTableLines(st, 0);
            Match match = RegexIsbTable.Match(result);
            if (match.Success)
            {
                result = match.Groups["texttable"].Value;
            }
            return result;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Plain string replacements remove every marker wherever it stands; the line breaks placed
        /// around the markers remain.
        /// </summary>
        private string RemoveTableMarks(string source)
        {
            string result = source.Replace("<%Isb%TableStart%>", string.Empty);
            result = result.Replace("<%Isb%Table%>", string.Empty);
            result = result.Replace("<%Isb%TableEnd%>", string.Empty);
            return result;
        }

        /// <summary>
        /// Both checks upper-case the text, so "&lt;Body&gt;" passes, and the regex ignores case
        /// too; if it still finds no body pair an exception is thrown. The inner text is trimmed of
        /// \r, \n and spaces only, not tabs.
        /// </summary>
        private string GetBody(string txt)
        {
            string s;

            if (!txt.ToUpper().Contains("<BODY")) throw new Exception("Отсутсвует тег <body>");
            if (!txt.ToUpper().Contains("</BODY>")) throw new Exception("Отсутсвует тег </body>");

            s = "";
            Match m = RegexBody.Match(txt);
            if (m.Success)
            {
                s = m.Groups["txt"].Value;
                s = s.Trim(new char[] { '\r', '\n', ' ' });
            }
            else throw new Exception("Некорректный HTML");

            return s;
        }

        /// <summary>
        /// Maps a decimal code to text: 160 becomes a plain space, 32 to 127 and 1040 to 1103
        /// become that char, and anything else, including codes that do not parse as an int and so
        /// read as 0, becomes empty and is dropped. For "65" the result is "A".
        /// </summary>
        private string UnicodeToChar(string code)
        {
            string s = "";
            int n;
            int.TryParse(code, out n);
            if (n == 160)
            {
                s = " ";
            }
            else
                if ((n >= 32 && n <= 127) || (n >= 1040 && n <= 1103))
                {
                    s = ((char)n).ToString();
                }
                else
                    s = "";

            return s;
        }

        /// <summary>
        /// Flattens body HTML in a fixed order: drop line breaks and non-text blocks, resolve
        /// numeric entities, capture tables, turn block tags into \r breaks, strip remaining tags,
        /// decode entities, tidy empty lines and indents, then put formatted tables back in place
        /// of their placeholders. Later steps rely on \r being the only line break, which the first
        /// steps ensure.
        /// </summary>
        private string ProcessParagraphs(string sourceText, bool convertTables)
        {
            string s = sourceText;
            // A single pass halves runs of spaces rather than collapsing them: four spaces become
            // two, and three also become two.
            s = s.Replace("  ", " ");
            // Source line breaks carry no meaning in HTML; removing them leaves \r breaks to come
            // only from the tags processed below.
            s = s.Replace("\r", "");
            s = s.Replace("\n", "");

            // для инфора
            s = s.Replace("<div><p", "<p");
            // Together with the line above, unwraps a paragraph sitting directly inside a div, so
            // the div and the paragraph do not each add their own \r.
            s = s.Replace("</p></div>", "</p>");

            // These blocks go with their content before any tag stripping; otherwise script and
            // style text would survive as plain text once the tags are removed.
            s = RegexScript.Replace(s, "");
            s = RegexStyle.Replace(s, "");
            s = RegexMeta.Replace(s, "");
            s = RegexHead.Replace(s, "");

            Match m;

            // Unicode
            m = RegexUnicode.Match(s);
            // The scan restarts at the start after each replacement, so an inserted "&" can form a
            // new entity with the text after it: "&#38;#65;" becomes "&#65;" and then "A".
            while (m.Success)
            {
                string code = m.Result("${code}");
                string chr = this.UnicodeToChar(code);
                // The length is the digits plus the three chars "&#" and ";": "&#1072;" has 4
                // digits, so 7 chars.
                s = s.Remove(m.Index, code.Length + 3);
                s = s.Insert(m.Index, chr);

                m = RegexUnicode.Match(s);
            }

            // все что заключено в <![if... и завершается <![endif]> т.е. Word вставки не обрабатываем вообще
            s = RegexWordIf.Replace(s, "");

            // Tables are captured here, after entity resolution and before their tags are replaced
            // below; "&nbsp;" and "&#xa0;" become spaces only in this copy.
            SourceTables sourceTables = new SourceTables(s.Replace("&nbsp;", " ").Replace("&#xa0;", " "), PageWidth);

            // ссылки
            m = RegexHref.Match(s);
            // Keeps only the inner text of each link.
            if (m.Success) s = RegexHref.Replace(s, "${content}");

            // таблицы
            if (convertTables)
            {
                m = RegexTables.Match(s);
                // Each table becomes "\r#t#"; the placeholders keep document order, which is the
                // order in which the final loop fills them with table indexes 0, 1, 2 and so on.
                if (m.Success) s = RegexTables.Replace(s, "\r#t#");
            }

            // параграфы
            m = RegexParagraph.Match(s);
            if (m.Success) s = RegexParagraph.Replace(s, "\r${txt}");

            // дивизоры
            m = RegexDiv.Match(s);
            if (m.Success) s = RegexDiv.Replace(s, "\r${txt}");

            // до обработки <h\d> и любых тэгов!!!
            m = RegexLi.Match(s);
            if (m.Success) s = RegexLi.Replace(s, "\r - ${txt}");

            // заголовки
            m = RegexHeader.Match(s);
            // Headings keep only their text, on a new line.
            if (m.Success) s = RegexHeader.Replace(s, "\r${ptxt}");

            // удаляем переносы строк
            s = s.Replace("\n", "");

            // переносы
            s = s.Replace("<br>", "\r");
            // Only these exact spellings count; a mixed-case form such as "<Br>" gets no break and
            // is simply removed with the other tags.
            s = s.Replace("<BR>", "\r");

            s = s.Replace("<br />", "\r");
            s = s.Replace("<BR />", "\r");

            s = s.Replace("<br/>", "\r");
            s = s.Replace("<BR/>", "\r");

            // любые оставшиеся теги
            m = RegexAnyTag.Match(s);
            // Removes all leftover tags, including the &lt;%Isb%...%&gt; markers.
            if (m.Success) s = RegexAnyTag.Replace(s, "");

            // пробелы вначале и конце
            s = s.Trim();

            // пустые абзацы
            m = RegexSpaceBetweenParagraphs.Match(s);
            // Empty lines lose any spaces they held.
            if (m.Success) s = RegexSpaceBetweenParagraphs.Replace(s, "\r\r");

            // Декод
            s = Decoder.HtmlDecode(s);

            // так как в поисковой системе он обрабатывается по разному как таб, так и как простой пробел (&nbsp;)
            s = s.Replace("\u00A0", " ");

            // Unicode
            m = RegexUnicode.Match(s);
            // A second pass for numeric entities produced by decoding: "&amp;#65;" decodes to
            // "&#65;", which this loop turns into "A".
            while (m.Success)
            {
                string code = m.Result("${code}");
                string chr = this.UnicodeToChar(code);
                s = s.Remove(m.Index, code.Length + 3);
                s = s.Insert(m.Index, chr);

                m = RegexUnicode.Match(s);
            }

            // Must run before FormatTableLines is called for the placeholders further down.
            sourceTables.NormalizeTables();

            // Removes closing tags that decoding has just produced from escaped text, so
            // "&lt;/b&gt;" disappears while an opening "&lt;b&gt;" stays as "<b>".
            m = RegexClosingTag.Match(s);
            if (m.Success) s = RegexClosingTag.Replace(s, string.Empty);

            int idx = 0;
            string table;
            m = RegexTwoEmptyLines.Match(s);
            int curind = m.Index;
            int twoEmptyLines = 0;
            // The first two matches of each scan are left alone; at the third, the empty line
            // before the tabbed line is removed ("\r  \r\t" becomes "\r\t") and the scan restarts
            // from the top, so every match after the first two is eventually collapsed.
            while (m.Success)
            {
                if (twoEmptyLines > 1)
                {
                    // не учитывается случай, когда 4 и более пустым строкам
                    s = s.Remove(m.Index, m.Length);
                    s = s.Insert(m.Index, "\r\t");
                    m = RegexTwoEmptyLines.Match(s);

                    twoEmptyLines = 0;
                }
                else
                {
                    try
                    {
                        // If the start position lies outside the text, Match throws and the loop
                        // stops.
                        m = RegexTwoEmptyLines.Match(s, curind + 1);
                    }
                    catch (Exception)
                    {
                        break;
                    }

                    twoEmptyLines++;
                }
                curind = m.Index;
            }

            // "если в строке только символы перевода, то 2 строки заменить на 1"
            m = RegexTwoLines.Match(s);
            // Restarting after each replacement collapses longer runs step by step: "\r\r\r\r"
            // becomes "\r\r\r" and then "\r\r", leaving at most one empty line.
            while (m.Success)
            {
                s = s.Remove(m.Index, m.Length);
                s = s.Insert(m.Index, "\r\r");
                m = RegexTwoLines.Match(s); ;
            }

            // убиваются переносы строк (\r) и пробелы в начале
            s = s.TrimStart("\r ".ToCharArray());
            // Without the Multiline option "^" matches only at the start of the text, so only the
            // first line's leading spaces become a tab here; the next line does the same for every
            // line after a \r.
            s = System.Text.RegularExpressions.Regex.Replace(s, "^[ ]{2,}", "\t");
            s = System.Text.RegularExpressions.Regex.Replace(s, "\r[ ]{2,}", "\r\t");

            m = RegexCrCrTab.Match(s); // "\r ?\r ?\t" находим 2 Cr 

            int twoCrCounter = 0; // cчетчик 2 Cr
            int posCr = 0; // позиция символа "\r"
            // Finds where cleanup starts: posCr is set just past the first empty line followed by
            // a tabbed line, then just past the next empty line after it. If "\r\r\t" is found at
            // 10 and the next "\r\r" at 40, posCr ends as 41 and text before it keeps its empty
            // lines; with no such match posCr stays 0.
            while (m.Success && twoCrCounter < 2)
            {
                posCr = m.Index + 1;
                m = RegexCrCr.Match(s, posCr); // \r ?\r - находим 2 Cr
                twoCrCounter++;
            }

            // Each replacement shortens the text, so both loops end; matches before posCr are
            // never touched.
            if (_replaceEmptyLines)
            {
                // убираем табуляции в начале пустых строк
                m = RegexCrCrTab.Match(s, posCr);
                while (m.Success)
                {
                    s = s.Remove(m.Index, m.Length);
                    s = s.Insert(m.Index, "\r\t");
                    m = RegexCrCrTab.Match(s, posCr);
                }

                // убираем табы в пустых строках
                m = RegexCrTabCr.Match(s, posCr);
                // A tab-only line is merged into the following line, which then starts with one
                // tab: "\r\t\rText" becomes "\r\tText".
                while (m.Success)
                {
                    s = s.Remove(m.Index, m.Length);
                    s = s.Insert(m.Index, "\r\t");
                    m = RegexCrTabCr.Match(s, posCr);
                }
            }


            // так как в поисковой системе он обрабатывается по разному как таб, так и как простой пробел (&nbsp;)
            s = s.Replace("\u00A0", " ");

            // убиваем начальные и конечные переносы в конце
            s = s.Trim("\r".ToCharArray());


            // Each "#t#" is three chars long and is replaced by the next table in turn; idx must
            // stay in step with the placeholders made from the table tags earlier.
            if (convertTables)
            {
                m = RegexTagt.Match(s);

                while (m.Success)
                {
                    table = SourceTables.FormatTableLines(sourceTables, idx);
                    s = s.Remove(m.Index, 3);
                    s = s.Insert(m.Index, table.Trim(new char[] { '\r' })); // trim необходим так как при конвертации таблиц в конце появляются кучи \r \r...
                    m = RegexTagt.Match(s);
                    idx++;
                }
            }

            // при переносе тегов несколько раз появляется перенос между тегами, поэтому переносим обратно
            s = System.Text.RegularExpressions.Regex.Replace(s, "<%Isb%TableEnd%>[ ]*?\r[ ]*?<%Isb%TableStart%>", "<%Isb%TableEnd%>\r\r<%Isb%TableStart%>");
            s = System.Text.RegularExpressions.Regex.Replace(s, "<%Isb%TableEnd%>[ ]*?<%Isb%TableStart%>", "<%Isb%TableEnd%>\r<%Isb%TableStart%>");
            s = System.Text.RegularExpressions.Regex.Replace(s, "<%Isb%TableEnd%>[\r ]{3,}?<%Isb%TableStart%>", "<%Isb%TableEnd%>\r\r<%Isb%TableStart%>");

            // A second decoding over the whole result, including the inserted tables, so text
            // escaped twice, such as "&amp;amp;", ends up as "&".
            s = Decoder.HtmlDecode(s);
            return s;
        }

        /// <summary>
        /// For text that is already plain: unifies line breaks to \r, then runs the same entity,
        /// empty-line and indent cleanup as ProcessParagraphs, always removing tabbed empty lines
        /// whatever the constructor flag; no tags or tables are handled.
        /// </summary>
        public string FormatTextForASOI(string src)
        {
            string s = src;
            // "\r\n" must become "\r" before lone "\n" is replaced, or each such line break would
            // turn into two.
            s = s.Replace("\r\n", "\r");
            s = s.Replace("\n", "\r");

            // пустые абзацы
            Match m = RegexSpaceBetweenParagraphs.Match(s);
            if (m.Success) s = RegexSpaceBetweenParagraphs.Replace(s, "\r\r");

            // Декод
            s = Decoder.HtmlDecode(s);

            // для lotus заменяем неразрывный пробел на обычный пробел
            // так как в поисковой системе он обрабатывается по разному как таб, так и как простой пробел (&nbsp;)
            s = s.Replace("\u00A0", " ");

            // Unicode
            m = RegexUnicode.Match(s);
            while (m.Success)
            {
                string code = m.Result("${code}");
                string chr = this.UnicodeToChar(code);
                s = s.Remove(m.Index, code.Length + 3);
                s = s.Insert(m.Index, chr);

                m = RegexUnicode.Match(s);
            }

            m = RegexTwoEmptyLines.Match(s);
            int curind = m.Index;
            int twoEmptyLines = 0;
            // Same pass as in ProcessParagraphs: the first two matches stay, every later one is
            // collapsed to "\r\t".
            while (m.Success)
            {
                if (twoEmptyLines > 1)
                {
                    // не учитывается случай, когда 4 и более пустым строкам
                    s = s.Remove(m.Index, m.Length);
                    s = s.Insert(m.Index, "\r\t");
                    m = RegexTwoEmptyLines.Match(s);

                    twoEmptyLines = 0;
                }
                else
                {
                    try
                    {
                        m = RegexTwoEmptyLines.Match(s, curind + 1);
                    }
                    catch (Exception)
                    {
                        break;
                    }

                    twoEmptyLines++;
                }
                curind = m.Index;
            }

            // "если в строке только символы перевода, то 2 строки заменить на 1"
            m = RegexTwoLines.Match(s);
            while (m.Success)
            {
                s = s.Remove(m.Index, m.Length);
                s = s.Insert(m.Index, "\r\r");
                m = RegexTwoLines.Match(s); ;
            }

            // убиваются переносы строк (\r) и пробелы в начале
            s = s.TrimStart("\r ".ToCharArray());
            s = System.Text.RegularExpressions.Regex.Replace(s, "^[ ]{2,}", "\t");
            s = System.Text.RegularExpressions.Regex.Replace(s, "\r[ ]{2,}", "\r\t");

            m = RegexCrCrTab.Match(s); // "\r ?\r ?\t" находим 2 Cr 

            int twoCrCounter = 0; // cчетчик 2 Cr
            int posCr = 0; // позиция символа "\r"
            // Same start-position search as in ProcessParagraphs; the cleanup below starts from
            // posCr.
            while (m.Success && twoCrCounter < 2)
            {
                posCr = m.Index + 1;
                m = RegexCrCr.Match(s, posCr); // \r ?\r - находим 2 Cr
                twoCrCounter++;
            }

            // убираем табуляции в начале пустых строк
            m = RegexCrCrTab.Match(s, posCr);
            while (m.Success)
            {
                s = s.Remove(m.Index, m.Length);
                s = s.Insert(m.Index, "\r\t");
                m = RegexCrCrTab.Match(s, posCr);
            }

            // убираем табы в пустых строках
            m = RegexCrTabCr.Match(s, posCr);
            while (m.Success)
            {
                s = s.Remove(m.Index, m.Length);
                s = s.Insert(m.Index, "\r\t");
                m = RegexCrTabCr.Match(s, posCr);
            }

            // так как в поисковой системе он обрабатывается по разному как таб, так и как простой пробел (&nbsp;)
            s = s.Replace("\u00A0", " ");

            // убиваем начальные и конечные переносы в конце
            s = s.Trim("\r".ToCharArray());

            return s;
        }

        #endregion
    }
}
