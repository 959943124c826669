using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// HTML tables in a news text laid out in 72 columns, as the Text3 and e-mail outputs ask for
    /// them (NewsFormatHelper.GetText3): the rows as tab-separated text, then as fixed columns.
    /// </summary>
    public class TableTextTests
    {
        private static string[] Text3Lines(string table)
        {
            // The news item holds a publication time and the table as the text of b. XElement
            // escapes the markup, so after parsing the formatter gets the table back as the same
            // string, including the literal &nbsp; entity.
            var news = new XElement("mbn", new XElement("pd", "2026-12-14T09:30:00Z"), new XElement("b", table)).ToString();
            // Lines are split only on '\r', and only their ends are trimmed, which removes the
            // padding added by the fixed columns. A line ending in "\r\n" would therefore leave a
            // '\n' at the start of the next line.
            return new NewsFormatHelper(Encoding.UTF8.GetBytes(news)).GetText3().Split('\r').Select(line => line.TrimEnd()).ToArray();
        }

        [Fact]
        public void ANonBreakingSpaceInACellSeparatesItsWords()
        {
            var lines = Text3Lines("<table><tr><td>Курс&nbsp;доллара</td><td>90</td></tr></table>");
            // In the tab-separated row, the non-breaking space between the two words comes out as
            // an ordinary space, and the two cells are joined by a single tab.
            Assert.Contains("Курс доллара\t90", lines);
        }

        [Fact]
        public void ARowspanPastTheLastRowEndsWithTheTable()
        {
            // The rowspan of 2 on the last row reaches past the end of the table. The row must
            // still come out as its two cells.
            var lines = Text3Lines("<table><tr><td>Валюта</td><td>Курс</td></tr><tr><td rowspan=\"2\">Евро</td><td>100</td></tr></table>");
            Assert.Contains("Евро\t100", lines);
        }

        [Fact]
        public void ACellBelowARowspanStartedBesideAnotherKeepsItsColumn()
        {
            // The cells land like this. Row 1: A at column 0 (spanning two rows), then B and C.
            // Row 2: column 0 is held by A, so D goes to column 1 (spanning two rows) and E to
            // column 2. Row 3: A's span is over, so F takes column 0; column 1 is held by D, so G
            // goes to column 2. The tab-separated row is therefore F, an empty cell, then G.
            var lines = Text3Lines("<table><tr><td rowspan=\"2\">A</td><td>B</td><td>C</td></tr>" +
                "<tr><td rowspan=\"2\">D</td><td>E</td></tr><tr><td>F</td><td>G</td></tr></table>");
            Assert.Contains("F\t\tG", lines);
        }

        [Fact]
        public void ACellSpanningPastTheFirstRowsColumnsKeepsItsRowInTheColumns()
        {
            // The colspan of 3 is wider than the two columns set by the first row. The row must
            // still reach the fixed-column layout, so "Итого" standing alone on a line is counted.
            var lines = Text3Lines("<table><tr><td>Валюта</td><td>Курс</td></tr><tr><td colspan=\"3\">Итого</td></tr></table>");
            // Once as tab-separated text, once in the columns.
            Assert.Equal(2, lines.Count(line => line == "Итого"));
        }

        [Fact]
        public void ManyNarrowColumnsWithTheirSeparatorsStayWithinTheLine()
        {
            // Fifteen narrow cells plus one cell of 60 words make 16 columns. With their
            // separators they leave little room in 72 characters.
            var cells = string.Concat(Enumerable.Repeat("<td>abc</td>", 15));
            var text = string.Join(" ", Enumerable.Repeat("курсы два три", 20));
            var lines = Text3Lines("<table><tr>" + cells + "<td>" + text + "</td></tr></table>");
            // All lines are joined with spaces and split on spaces and tabs. A word broken to fit
            // the width would show up as a fragment that is not one of the four allowed words.
            Assert.All(string.Join(" ", lines).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries),
                word => Assert.Contains(word, new[] { "abc", "курсы", "два", "три" }));
        }

        /// <summary>
        /// The layout of all rows at once (SourceTables.FormatTable), which nothing in the outputs
        /// calls today.
        /// </summary>
        [Fact]
        public void ARowOfEmptyCellsIsOneBlankLineWhenTheWholeTableIsLaidOut()
        {
            var type = typeof(NewsFormatHelper).Assembly.GetType("Garrino.DALVOBEX.Aggregator.Public.Helpers.Convertors.SourceTables");
            var tables = Activator.CreateInstance(type, "<table><tr><td>Евро</td><td>100</td></tr><tr><td></td><td></td></tr></table>", 72);
            // NormalizeTables runs first, because it is what fills TablesNormalized, which is read
            // next.
            type.GetMethod("NormalizeTables").Invoke(tables, null);
            var table = ((System.Collections.IList)type.GetProperty("TablesNormalized").GetValue(tables))[0];
            // FormatTable is looked up by the runtime type of the normalized table. It returns one
            // StringBuilder per row, and index 1 is the row of two empty cells.
            var rows = (StringBuilder[])type.GetMethod("FormatTable", new[] { table.GetType() }).Invoke(tables, new[] { table });
            // The empty row must be one blank line: 71 spaces and a carriage return, making up the
            // first 72 characters.
            Assert.Equal(new string(' ', 71) + "\r", rows[1].ToString().Substring(0, 72));
        }
    }
}
