/*
 * Turns tables found in HTML markup, or a block of tab-separated text, into lists of rows and
 * cells, reshapes each into a rectangular grid, and lays the grid out as fixed-width plain text. A
 * constructor fills the unnormalized list, with one entry per table match or a single entry for
 * tab input. NormalizeTables must run next to fill TablesNormalized, which FormatTable and
 * FormatTableLines read. The page width chosen at construction drives both the width split and the
 * line length. Static helpers write a table back to HTML or tab text.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace Garrino.DALVOBEX.Aggregator.Public.Helpers.Convertors
{
    /// <summary>
    /// Тип таблиц
    /// </summary>
    public enum TableType
    {
        Html,
        Tabbed,
        SingleCell
    }

    /// <summary>
    /// Ннормализованная колонка
    /// </summary>
    public class SourceCol
    {
        /// <summary>
        /// 0 means no span and counts as one slot. In a normalized grid, a slot set to 1 by a
        /// rowspan above is marked as taken, and a placed cell holds its span clamped to the grid's
        /// right edge.
        /// </summary>
        public int Colspan = 0;
        /// <summary>
        /// 0 means no span; it is read only while normalizing, where a value that runs past the
        /// last row is ignored.
        /// </summary>
        public int Rowspan = 0;
        /// <summary>
        /// Raw inner markup after parsing; NormalizeTable reduces it to single-spaced text without
        /// tags.
        /// </summary>
        public string Content = "";
        /// <summary>
        /// Raw inner markup as parsed; normalization copies it unchanged.
        /// </summary>
        public string Html = "";
        public List<String> Words = null;

    }

    /// <summary>
    /// Свойства стлбцов
    /// </summary>
    internal class ColumnSortProperties
    {
        /// <summary>
        /// Position of the column in ColProp, so the sorted list can still find its column.
        /// </summary>
        public int Index;
        /// <summary>
        /// Copy of the column's accumulated text length; this is the sort key.
        /// </summary>
        public int SymbolsCount;
    }

    /// <summary>
    /// Документ с таблицами
    /// </summary>
    class SourceTables    
    {
        #region private fields
        /// <summary>
        /// Line length in characters used when no width is passed.
        /// </summary>
        private const int PageWidthDefault = 72;
        /// <summary>
        /// Floor applied to the log-based widths before they are shrunk to fit content.
        /// </summary>
        private const int MinimalColumnWidth = 3; 	//Минимальная ширина колонки
        /// <summary>
        /// FormatTable adds this after each column's width to find where the next column starts.
        /// </summary>
        private const int ColumnBreakWidth = 1;	    //Ширина разделителя колонок

        /// <summary>
        /// Drives both the width split in NormalizeTable and the length of every rendered line,
        /// whose last character is a carriage return.
        /// </summary>
        private int _pageWidth = PageWidthDefault;  //Ширина страницы (маскимальная длина строк в документе)
       
        /// <summary>
        /// Filled by a constructor, with one entry per table found.
        /// </summary>
        private List<SourceTable> _tablesUnnormalized; //Ненормализованные таблицы        
        /// <summary>
        /// Null until NormalizeTables runs; after that it is index-aligned with the unnormalized
        /// list.
        /// </summary>
        private List<SourceTable> _tablesNormalized;    //Нормализованные таблицы
        #endregion

        #region public fields
       
        public List<SourceTable> TablesNormalized
        {
            get { return _tablesNormalized; }
        }
       
        public List<SourceTable> TablesUnNormalized
        {
            get { return _tablesUnnormalized; }
        }

        #endregion

        #region constructors
        /// <summary>
        /// Parses HTML and keeps the default page width of 72.
        /// </summary>
        public SourceTables(string sourceText)
        {
            GetTablesFromText(sourceText);
        }
        public SourceTables(string sourceText, int pageWidth)
        {
            _pageWidth = pageWidth;
            GetTablesFromText(sourceText);
        }
        /// <summary>
        /// Reads sourceText as tab-separated lines forming one table; the width applies to later
        /// layout.
        /// </summary>
        public SourceTables(string sourceText, int pageWidth, TableType type)
        {
            _pageWidth = pageWidth;
            GetTablesFromTabbed(sourceText);                      
        }

        #endregion

        #region public methods

        /// <summary>
        /// Обработка строки HTML таблиц
        /// </summary>
        /// <param name="sourceText">строка</param>
        private void GetTablesFromText(string sourceText)
        {
            string table = "";
            string trow = "";
            string tcell = "";
            string cellAttr = "";
            string colspan = "";  
            string rowspan = "";
            _tablesUnnormalized = new List<SourceTable>();
            // Each match runs from an opening table tag to the nearest closing tag, in any case;
            // tbl holds the whole match including both tags.
            MatchCollection tables = Regex.Matches(sourceText, @"(?<tbl><table([\s\S]*?)>(?<table>[\s\S]*?)</table>)", RegexOptions.IgnoreCase);
            
            for (int i = 0; i < tables.Count; i++)
            {
                SourceTable st = new SourceTable();
                st.Rows = new List<SourceRow>();
                table = tables[i].Result("${tbl}");
                // Wraps everything from the first lowercase <th> to the last </th> in one <tr>, so
                // header cells are read as a row; this pattern is case-sensitive.
                table = Regex.Replace(table, @"(?<ths><th>[\s\S]*</th>)", "<tr>${ths}</tr>");
                // The content group starts right after "<tr" and may include the row tag's own
                // attributes; the cell pattern below picks cells out regardless.
                MatchCollection rows = Regex.Matches(table, @"(<tr([\s\S]*?)>?)(?<content>[\s\S]*?)</tr>", RegexOptions.IgnoreCase);
                for (int j = 0; j < rows.Count; j++)
                {
                    SourceRow sr = new SourceRow();
                    sr.Columns = new List<SourceCol>();
                    trow = rows[j].Result("${content}");
                    // Both th and td cells are taken, with their attribute text kept apart for the
                    // span lookups.
                    MatchCollection cells = Regex.Matches(trow, @"<t[h,d](?<attributes>[\s\S]*?)>(?<tcontent>[\s\S]*?)</t[h,d]>", RegexOptions.IgnoreCase);
                    for (int k = 0; k < cells.Count; k++)
                    {
                        SourceCol sc = new SourceCol();
                        tcell = cells[k].Result("${tcontent}");
                        tcell = tcell.Replace("\t", ""); //пробел в экселевских таблицах.
                        sc.Content = tcell;
                        sc.Html = tcell;
                        cellAttr = cells[k].Result("${attributes}");
                        // Only a double-quoted number is recognised; a missing or unparseable
                        // value leaves Colspan at 0, meaning no span.
                        Match mm1 = Regex.Match(cellAttr, @"colspan[ ]*=[ ]*""(?<colspan>\d+)""", RegexOptions.IgnoreCase);
                        if (mm1.Success)
                        {
                            colspan = mm1.Result("${colspan}");
                            Int32.TryParse(colspan, out sc.Colspan);
                        }
                        // Rowspan follows the same rule; the lazy digit match still takes all
                        // digits because the closing quote must follow.
                        Match mm2 = Regex.Match(cellAttr, @"rowspan[ ]*=[ ]*""(?<rowspan>\d+?)""", RegexOptions.IgnoreCase);
                        if (mm2.Success)
                        {
                            rowspan = mm2.Result("${rowspan}");
                            Int32.TryParse(rowspan, out sc.Rowspan);
                        }
                        sr.Columns.Add(sc);
                    }
                    st.Rows.Add(sr);
                }
                _tablesUnnormalized.Add(st);
            }
        }
        /// <summary>
        /// Обработка строки Tabbed таблиц
        /// </summary>
        /// <param name="sourceText">строка</param>
        private void GetTablesFromTabbed(string sourceText)
        {
            string tcell = "";
            _tablesUnnormalized = new List<SourceTable>();
            SourceTable st = new SourceTable();
            st.Rows = new List<SourceRow>();
            
            // Lines break at CR, LF or CRLF. A trailing line break yields a final empty line,
            // which the trimming pass below removes.
            sourceText = sourceText.Replace("\r\n", "\r");

            string[] lines = sourceText.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            #region Проверка на пустую таблицу
            if (lines.Length == 0) 
            {
                throw new Exception("Передана пустая таблица.");
            }
            #endregion
            for (int i = 0; i < lines.Length; i++)
            {
                SourceRow sr = new SourceRow();
                sr.Columns = new List<SourceCol>();
                // Rows may have different cell counts; NormalizeTable sizes the grid from the
                // first row.
                string[] cells = lines[i].Split('\t');
                for (int j = 0; j < cells.Length; j++)
                {
                    SourceCol sc = new SourceCol();

                    tcell = cells[j];                    
                    sc.Content = tcell;
                    sc.Html = tcell;

                    sr.Columns.Add(sc);
                }
                st.Rows.Add(sr);
            }

            // Drops empty rows from the end only, stopping at the last row that has any text.
            // Example: "a\tb\r\n\r\n" gives the lines "a\tb", "" and ""; both empty rows go,
            // leaving one row. Blank rows in the middle stay.
            for (int i = st.Rows.Count - 1; i >= 0; i--)
            {
                SourceRow row = st.Rows[i];
                bool hasContent = false;
                for (int j = 0; j < row.Columns.Count; j++)
                {
                    if (row.Columns[j].Content.Length > 0 || row.Columns[j].Html.Length>0)
                    {
                        hasContent = true;
                        break;
                    }
                }
                if (hasContent)
                {
                    break;
                }
                else
                {
                    st.Rows.RemoveAt(i);
                }
           
            }
            _tablesUnnormalized.Add(st);
        }


        /// <summary>
        /// Нормализация таблиц
        /// </summary>
        public void NormalizeTables()
        {
            // Rebuilds the normalized list from scratch, one entry per parsed table in the same
            // order.
            _tablesNormalized = new List<SourceTable>();
            for (int i = 0; i < _tablesUnnormalized.Count; i++)
            {
                _tablesNormalized.Add(NormalizeTable(_tablesUnnormalized[i]));
            }
        }
        
        /// <summary>
        /// Нормализация таблицы
        /// </summary>
        /// <param name="srcTable">Исходная таблица</param>
        /// <returns>Нормализованная таблица</returns>
        public SourceTable NormalizeTable(SourceTable srcTable)
        {
            SourceTable destTable = new SourceTable();
            destTable.Rows = new List<SourceRow>();
            int cols = 0;
            int symbols = 0;
            
            // A table without rows returns an empty Rows list and leaves ColProp null.
            if (srcTable.Rows.Count < 1)                             //проверка на случай пустых таблиц
            {
              return destTable;
            }
            for (int i = 0; i < srcTable.Rows.Count; i++)
            {
                SourceRow row = new SourceRow();
                row.Columns = new List<SourceCol>();
                // Grid width comes from the first row only: each cell adds its colspan, or 1
                // without one. Example: a first row of <td colspan="2"> and <td> gives 3 columns.
                // Later rows with more cells lose the extras, and rows with fewer leave trailing
                // slots empty.
                if (i == 0)
                {
                    //Вычисляем максимальное количество колонок 
                    //выигрываем методом полной обработки
                    for (int j = 0; j < srcTable.Rows[i].Columns.Count; j++)
                    {
                        if (srcTable.Rows[i].Columns[j].Colspan > 0)
                        {
                            cols = cols + srcTable.Rows[i].Columns[j].Colspan;
                        }
                        else
                        {
                            cols = cols + 1;
                        }
                    }
                }
                //пересоздаем таблицу в нормализованном виде
                destTable.ColProp = new ColumnProperties[cols];
                // Every row gets exactly cols empty slots, so all rows match ColProp's length.
                for (int j = 0; j < cols; j++)
                {
                    SourceCol col = new SourceCol();
                    row.Columns.Add(col);
                }
                destTable.Rows.Add(row);
            }
            // Теперь с этой раскладкой возвращаемся к исходной таблице и заполним нужные слоты

            for (int i = 0; i < srcTable.Rows.Count; i++)
            {
                // Each source cell is placed at destCol. j advances only when the cell is placed,
                // so a cell that meets a taken slot waits for the next free one.
                int destCol = 0;
                bool allowColspan = false;
                for (int j = 0; j < srcTable.Rows[i].Columns.Count && destCol < cols; )
                {
                    //проверка на случай малоформатных таблиц(когдаколичество колонок меньше создаваемой таблицы)
                    // The rows below are marked only in the slot where the cell is placed.
                    if (srcTable.Rows[i].Columns[j].Rowspan > 0 && srcTable.Rows[i].Columns[j].Rowspan <= srcTable.Rows.Count - i
                        && destTable.Rows[i].Columns[destCol].Colspan == 0)        
                    {
                        // Marks the slots below as taken by setting Colspan to 1. Example: rowspan
                        // 3 in row 0, slot 1 marks slot 1 in rows 1 and 2. In row 1, the second
                        // source cell then skips slot 1 and lands in slot 2.
                        for (int k = 1; k < srcTable.Rows[i].Columns[j].Rowspan; k++)//проходим по rowSpan
                        {
                            destTable.Rows[i + k].Columns[destCol].Colspan = 1;
                        }
                    }
                    // Colspan 0 means the slot is free; a placed cell's clamped span then
                    // overwrites it.
                    if (destTable.Rows[i].Columns[destCol].Colspan == 0)
                    {
                        destTable.Rows[i].Columns[destCol].Content = srcTable.Rows[i].Columns[j].Content;
                        destTable.Rows[i].Columns[destCol].Html = destTable.Rows[i].Columns[destCol].Content;
                        // Clamping keeps a span inside the grid: with 4 columns, colspan 3 at slot
                        // 3 becomes 1.
                        destTable.Rows[i].Columns[destCol].Colspan = Math.Min(srcTable.Rows[i].Columns[j].Colspan, cols - destCol);

                        // Builds plain text: <br> and <li> tags and line breaks become spaces,
                        // other tags are removed, runs of spaces collapse and the ends are
                        // trimmed. Example: "a<br/>b <b>c</b>" becomes "a b c".
                        destTable.Rows[i].Columns[destCol].Content = Regex.Replace(destTable.Rows[i].Columns[destCol].Content, @"<br[\s\S]*?>", " ");
                        destTable.Rows[i].Columns[destCol].Content = Regex.Replace(destTable.Rows[i].Columns[destCol].Content, @"<li[\s\S]*?>", " ");
                        destTable.Rows[i].Columns[destCol].Content = destTable.Rows[i].Columns[destCol].Content.Replace("\r", " ");
                        destTable.Rows[i].Columns[destCol].Content = destTable.Rows[i].Columns[destCol].Content.Replace("\n", " ");

                        destTable.Rows[i].Columns[destCol].Content = Regex.Replace(destTable.Rows[i].Columns[destCol].Content, @"<[\s\S]*?>", "");
                        destTable.Rows[i].Columns[destCol].Content = Regex.Replace(destTable.Rows[i].Columns[destCol].Content, @"[ ]{2,}", " ");
                        destTable.Rows[i].Columns[destCol].Content = destTable.Rows[i].Columns[destCol].Content.Trim();

                        // SymbolsCount totals the text length of the cells placed in the column
                        // across all rows; it weights the width split below.
                        destTable.ColProp[destCol].SymbolsCount += destTable.Rows[i].Columns[destCol].Content.Length;

                        // Keeps a column that has a placed cell at 1 or more, so its Log10 is 0
                        // rather than negative infinity.
                        if (destTable.ColProp[destCol].SymbolsCount == 0)
                            destTable.ColProp[destCol].SymbolsCount = 1;
                        

                        // A spanned cell's text is also spread over the columns it covers, using
                        // integer division. Example: 10 characters with colspan 3 add 3 to each of
                        // the next two columns, and symbols grows by 3 + 3 + 10.
                        if (destTable.Rows[i].Columns[destCol].Colspan > 0)            // "...если есть colspan, заполним соответствующие ячейки"
                        {
                            for (int k = 1; k < destTable.Rows[i].Columns[destCol].Colspan && destCol + k < destTable.Rows[i].Columns.Count; k++)
                            {
                                destTable.ColProp[destCol + k].SymbolsCount += destTable.Rows[i].Columns[destCol].Content.Length/
                                    destTable.Rows[i].Columns[destCol].Colspan;
                                symbols += destTable.Rows[i].Columns[destCol].Content.Length / destTable.Rows[i].Columns[destCol].Colspan;
                            }
                        }
                        symbols = symbols + destTable.Rows[i].Columns[destCol].Content.Length;
                        // allowColspan tells the step below whether j moves on; here the cell was
                        // placed, so it does.
                        allowColspan = false;
                    }
                    else
                    {
                        // The slot is taken, so destCol moves on but the same source cell is
                        // retried, and the step uses that cell's colspan.
                        allowColspan = true;
                    }
                    if (srcTable.Rows[i].Columns[j].Colspan > 0)
                    {
                        destCol = destCol + srcTable.Rows[i].Columns[j].Colspan;
                    }
                    else
                    {
                        destCol = destCol + 1;
                    }
                    if (!allowColspan) ++j;
                }
            }

            // A table with no text at all returns a SourceTable whose Rows is null;
            // FormatTableLines checks for that.
            if (symbols == 0)//Т-паразоидные таблицы, без контента
            {
                return new SourceTable();
            }
            // Page width less one separator between each pair of columns: 72 and 4 columns leave
            // 69.
            int availableChars = _pageWidth - (cols - 1);   //Доступные символы
            double[] logs = new double[destTable.ColProp.Length];
            double[] fraction = new double[destTable.ColProp.Length];
            double allLogs = 0;

            // Width shares follow log10 of each column's text total, which damps large
            // differences. Example: totals 10 and 1000 give logs 1 and 3, shares 0.25 and 0.75,
            // and with 71 characters available, widths 17 and 53.
            for (int i = 0; i < destTable.ColProp.Length; i++)      //Логарифмирую для сглаживания
            {
                logs[i] = Math.Log10(destTable.ColProp[i].SymbolsCount);
                allLogs = allLogs + logs[i];
            }
            for (int i = 0; i < destTable.ColProp.Length; i++)     //Определяю fraction
            {
                fraction[i] = logs[i] / allLogs;
                destTable.ColProp[i].Width = (int)(availableChars * fraction[i]);
                if (destTable.ColProp[i].Width < MinimalColumnWidth)
                {
                    destTable.ColProp[i].Width = MinimalColumnWidth;
                }
            }

            int freeSpace = 0;          
            int[] expansions = new int[destTable.ColProp.Length];
            // Expansion is the longest cell text in the column over all rows. A width larger than
            // that shrinks to it, even below MinimalColumnWidth (to 0 for a column with no text),
            // and the saved characters go to freeSpace.
            for (int i = 0; i < destTable.ColProp.Length; i++)
			{
                expansions[i] = 0;

				for (int j = 0; j < destTable.Rows.Count; j++)
				{	 
					if (expansions[i] < destTable.Rows[j].Columns[i].Content.Length)
					{
						expansions[i] = destTable.Rows[j].Columns[i].Content.Length;
					}
				}
				//Если содержимое колонки короче ее ширины, то уменьшаем ширину до длины содержимого
				if (expansions[i] < destTable.ColProp[i].Width)
				{
					int difference = (destTable.ColProp[i].Width - expansions[i]);
					destTable.ColProp[i].Width -= difference;
					freeSpace += difference;
				}
			}

			// Spare characters go to columns in descending SymbolsCount order, as set by
			// ColumnInfoCompare. Each column is raised at most to its longest text. A column that
			// needs more than what is left takes all of it, and the spare runs out.
			if (freeSpace > 0)  //Если остались свободные символы, то раздаем их колонкам с минимальной длиной строки
			{
				List<ColumnSortProperties> lstColumns = new List<ColumnSortProperties>();
				 for (int i = 0; i < destTable.ColProp.Length; i++)
				 {
					ColumnSortProperties item = new ColumnSortProperties();
					item.SymbolsCount = destTable.ColProp[i].SymbolsCount;
					item.Index = i;
					lstColumns.Add(item);
				 }
				// List.Sort is not stable, so columns with equal totals may come in any order.
				lstColumns.Sort(ColumnInfoCompare);
				for (int i = 0; i < lstColumns.Count && freeSpace > 0; i++)
				{
                    if (destTable.ColProp[lstColumns[i].Index].Width + freeSpace < expansions[lstColumns[i].Index])
                    {
                        destTable.ColProp[lstColumns[i].Index].Width += freeSpace;
                        freeSpace = 0;
                    }
				    else
                    {
				        int candidate = expansions[lstColumns[i].Index] - destTable.ColProp[lstColumns[i].Index].Width;
                        if (candidate > 0)
						{
							freeSpace-=candidate;
							destTable.ColProp[lstColumns[i].Index].Width += candidate;
						}
					}
				}
			}
			
			// colMax is the first widest column. When columns plus separators exceed the page,
			// only that column is cut, by the whole excess. Example: page 72 with widths 40, 30
			// and 5 gives 75 + 2 = 77, so the 40 becomes 35.
			int colMax = 0;
            int total = 0;
			for (int i = 0; i < cols; i++)
			{
                if (destTable.ColProp[i].Width > destTable.ColProp[colMax].Width) colMax = i;
                total += destTable.ColProp[i].Width;
			}
			//Если получилась суммарная ширина колонок с разделителями больше ширины страницы, то уменьшаем самый длинный столбец
            if (total + cols - 1 > _pageWidth)
            {
                destTable.ColProp[colMax].Width -= total + cols - 1 - _pageWidth;
            } 
            
            // tSum counts widths plus separators, and any shortfall from the page width goes to
            // the last column so every rendered line is page-wide. Example: widths 10 and 20 give
            // 31, so the last column grows by 41 to 61.
            int tSum = 0;
            for (int i = 0; i < destTable.ColProp.Length; i++)
            {
                tSum += destTable.ColProp[i].Width;
                if (i < destTable.ColProp.Length - 1)
                    tSum++;
            }
            if (tSum < _pageWidth)
                destTable.ColProp[destTable.ColProp.Length - 1].Width += _pageWidth - tSum;
            
			return destTable;
		}

        /// <summary>
        /// Корректировка ширины колонок: всем колонкам задается ширина 15
        /// </summary>
        /// <param name="srcTable"></param>
        public void CorrectColumnsWidths(ref SourceTable srcTable)
        {
            // Indexes every row up to ColProp.Length, which holds for grids from NormalizeTable
            // since each row has that many slots.
            int[] columnsWords = new int[srcTable.ColProp.Length];
            for (int i = 0; i < srcTable.Rows.Count; i++)
            {
                for (int j = 0; j < srcTable.ColProp.Length; j++)
                {
                   if (srcTable.Rows[i].Columns[j].Content.Trim()=="") continue;
                   columnsWords[j]++;
                }
            }
            // Every column's width becomes 15; the change lands in the table object the caller
            // passed.
            for (int i = 0; i < srcTable.ColProp.Length; i++)
            {
                srcTable.ColProp[i].Width = 15;
            }
        }
		
        /// <summary>
        /// Orders larger SymbolsCount first, returning -1 when f1 has more.
        /// </summary>
        private int ColumnInfoCompare(ColumnSortProperties f1, ColumnSortProperties f2)
        {
            try
            {
                if (f2.SymbolsCount < f1.SymbolsCount)
                    return -1;
                else if (f2.SymbolsCount > f1.SymbolsCount)
                    return 1;
                else
                    return 0;
            }
            catch
            {
                return 0;
            }
        }
		//Форматирование колонки SourceTables.FormatColumn
		public List<string> FormatColumn(string srcCol,  int width)
		{
            srcCol.Replace("\r", "");
			// Words are runs split at spaces, with empty pieces dropped; text without words gives
			// an empty list.
			string[] words = srcCol.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			List<string> returnValue = new List<string>();
			string strOut = "";
			if (words.Length==0) return returnValue;
			for (int i = 0; i < words.Length; i++)
			{
				// A word joins the current line only if the result stays within width - 1
				// characters; otherwise the line is flushed. A word that starts its line and is no
				// longer than width is kept whole, so such a line can reach width characters.
				if (strOut.Length + words[i].Length + 1 > width - 1)
				{
					if (strOut.Trim() != "")
					{
						returnValue.Add(strOut);
						strOut = "";
					}

					// A word longer than width is cut into chunks of width - 1; full chunks become
					// lines and the remainder starts the next line. Example: width 5 and a
					// 10-letter word give "abcd", "efgh" and a carried "ij". The chunk size needs
					// a width of at least 2.
					if (words[i].Length > width)
					{
						for (int j = 0; j <= words[i].Length / (width-1); j++)
						{
							if ((j + 1)*(width - 1) <= words[i].Length)
							{
								returnValue.Add(words[i].Substring(j*(width - 1), (width - 1)));
							} 
							else
							{
								strOut = words[i].Substring(j*(width - 1));
							}
						}                       
                  }
                 else 
                  {
						strOut = words[i];
				  }
			   }
            else 
              {
                if (strOut.Trim() != "")
                   {
                       strOut = strOut + " " + words[i];
                   }
                else 
                   {
                      strOut += words[i];
                   }
			   }
			}

            // The unfinished last line is added when it has text.
            if (strOut.Trim() != "") returnValue.Add(strOut);
			return returnValue;
		}

		public StringBuilder[] FormatTable(SourceTable srcTable)
		{
			// One builder per row, in row order.
			StringBuilder[] div = new StringBuilder[srcTable.Rows.Count];
            
			for (int i = 0; i < srcTable.Rows.Count; i++)
			{
				div[i] = new StringBuilder();
                List<string>[] columns = new List<string>[srcTable.ColProp.Length];
				int maxLinesCount = 0;
                for (int j = 0; j < srcTable.ColProp.Length; j++)
                {
                    int width = 0;
                    // A cell's width is the sum of the widths of the columns it spans, separators
                    // not counted; clamping in NormalizeTable keeps j + k inside ColProp. Slots
                    // covered by a span hold no text and add nothing.
                    if (srcTable.Rows[i].Columns[j].Colspan > 0)
                    {
                        for (int k = 0; k < srcTable.Rows[i].Columns[j].Colspan; k++)
                        {
                            width += srcTable.ColProp[j + k].Width;
                        }
                    }
                    else
                    {
                        width = srcTable.ColProp[j].Width;
                    }
					// A zero-width column, as left by shrinking an empty column, gets one empty
					// line instead of being wrapped.
					if (width == 0)
					{
						columns[j] = new List<string>();
						columns[j].Add("");
					}
					else
					{
						columns[j] = FormatColumn(srcTable.Rows[i].Columns[j].Content, width);
			        }
					if (columns[j].Count > maxLinesCount)
						maxLinesCount = columns[j].Count;

                }
                div[i] = new StringBuilder(maxLinesCount * _pageWidth + srcTable.ColProp.Length + 1);
                // Unwritten buffer positions stay NUL and are turned into spaces below. This pads
                // every line to full width. A row with no text still gets its one blank line.
                char[] buff = new char[Math.Max(maxLinesCount, 1) * _pageWidth + srcTable.ColProp.Length + 1]; 
				


				// Line k of column j starts at k * _pageWidth + lastPos, and lastPos moves by the
				// column width plus one separator. Example: widths 10 and 20 put column 1 at
				// offset 11, and its second line at 83 for a page of 72. The last slot of every
				// line holds '\r'.
				int lastPos = 0;
				for (int j = 0; j < srcTable.ColProp.Length; j++)
				{   
					for (int k = 0; k < columns[j].Count; k++)                   
                    {
						char[] l0 = columns[j][k].ToCharArray();
						l0.CopyTo(buff, k * _pageWidth + lastPos);
						buff[k * _pageWidth + _pageWidth - 1] = '\r';
						
					}
                    // A column with no lines still ends the first line with '\r'.
                    if (columns[j].Count == 0)
                    {
                        buff[_pageWidth - 1] = '\r';
                    }
					lastPos = lastPos + srcTable.ColProp[j].Width + ColumnBreakWidth;
				}

                // The buffer's extra ColProp.Length + 1 slots after the last line become trailing
                // spaces.
                div[i].Insert(0, buff);
                div[i].Replace('\0', ' ');
			}
			return div;
		}
		/// <summary>
		/// Lays out only rows startRow to endRow inclusive. The array still has one slot per table
		/// row, and the others stay null, which FormatTableLines skips.
		/// </summary>
		public StringBuilder[] FormatTable(SourceTable srcTable, int startRow, int endRow)
		{
			StringBuilder[] div = new StringBuilder[srcTable.Rows.Count];
			for (int i = startRow; i <= endRow; i++)
            { 
                // A failure in one row is caught so later rows are still laid out; that row keeps
                // an empty or partly built builder.
                try
                {
                    div[i] = new StringBuilder();
                    List<string>[] columns = new List<string>[srcTable.ColProp.Length];
                    int maxLinesCount = 0;
                    for (int j = 0; j < srcTable.ColProp.Length; j++)
                    {
                        int width = 0;
                        if (srcTable.Rows[i].Columns[j].Colspan > 0)
                        {
                            for (int k = 0; k < srcTable.Rows[i].Columns[j].Colspan; k++)
                            {
                                width += srcTable.ColProp[j + k].Width;
                            }
                        }
                        else
                        {
                            width = srcTable.ColProp[j].Width;
                        }
                       
						// Unlike the full overload, this passes width 0 straight to FormatColumn.
						columns[j] = FormatColumn(srcTable.Rows[i].Columns[j].Content, width);
						
						if (columns[j].Count > maxLinesCount)
                            maxLinesCount = columns[j].Count;
                    }
                    // A row whose cells all wrap to nothing keeps an empty builder and produces no
                    // text.
                    if (maxLinesCount > 0)
                    {
                        div[i] = new StringBuilder(maxLinesCount * _pageWidth + srcTable.ColProp.Length + 1);
                        // Each line gets _pageWidth + 1 slots here, but lines are still placed
                        // _pageWidth apart, so the extra slots end up as trailing spaces.
                        char[] buff = new char[maxLinesCount * (_pageWidth + 1) + srcTable.ColProp.Length + 1]; 
                        int lastPos = 0;
                        for (int j = 0; j < srcTable.ColProp.Length; j++)
                        {
						    for (int k = 0; k < columns[j].Count; k++)
                            {
                                char[] l0 = columns[j][k].ToCharArray();
                                l0.CopyTo(buff, k * _pageWidth + lastPos);
                                
                                buff[k * _pageWidth + _pageWidth - 1] = '\r';
                            }
							if (columns[j].Count == 0)
							{
								buff[_pageWidth - 1] = '\r';
							}

                            lastPos = lastPos + srcTable.ColProp[j].Width + ColumnBreakWidth;
                        }
                        div[i].Insert(0, buff);
                        div[i].Replace('\0', ' ');                        
                    }
                }
                catch
                {
                }
            }
			return div;
		}

       

        /// <summary>
        /// Конвертация таблицы в html
        /// </summary>
        /// <param name="table">таблица</param>
        /// <returns>таблица в html</returns>
        public static string TableToHTML(SourceTable table)
        {
            // Writes each slot as a plain <td> holding Content. Spans are not written, so a
            // normalized table comes out as a full grid with empty cells where spans were.
            StringBuilder sb = new StringBuilder();
            sb.Append("<table>");
            for (int i = 0; i < table.Rows.Count; i++)
            {
                sb.Append("<tr>");
                for (int j = 0; j < table.Rows[i].Columns.Count; j++)
                {
                    sb.Append("<td>");
                    sb.Append(table.Rows[i].Columns[j].Content);
                    sb.Append("</td>");
                }
                sb.Append("</tr>");
            }
            sb.Append("</table>");
            return sb.ToString();
        }
        

        /// <summary>
		/// Перевод таблицы в tabbed
        /// </summary>
        /// <param name="table">таблица</param>
        /// <returns>таблица в Tabbed</returns>
        public static string TableToTabbed(SourceTable table)
        {
            // Cells are trimmed and tab-separated, and every row, the last included, ends with
            // '\r'.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                for (int j = 0; j < table.Rows[i].Columns.Count; j++)
                {
                    sb.Append(table.Rows[i].Columns[j].Content.Trim());
                    if (j < table.Rows[i].Columns.Count - 1)
                    {
                        sb.Append("\t");
                    }
                }
                sb.Append("\r");
            }
            return sb.ToString();
        }
        #region my try
        public static string TableToTabbed(SourceTable table, int startRow, out int endRow, out int flag)
        {
            StringBuilder sb = new StringBuilder();
            // endRow becomes the index of the last row written, or Rows.Count when startRow is
            // already past the end.
            endRow = table.Rows.Count;
            for (int i = startRow; i < table.Rows.Count; i++)
            {
                endRow = i;
                for (int j = 0; j < table.Rows[i].Columns.Count; j++)
                {
                    sb.Append(table.Rows[i].Columns[j].Content.Trim());
                    if (j < table.Rows[i].Columns.Count - 1)
                    {
                        sb.Append("\t");
                    }

                }
                sb.Append("\r");
            }
            // flag is 1 on every return; FormatTableLines reads 1 as the case that adds the
            // markers and the aligned layout.
            flag = 1;
            return sb.ToString();
        }
        #endregion


        #region не используется
        public string GetTableTextAligned(int nTable)
        {
            // Needs NormalizeTables to have run. An index outside the normalized list throws an
            // exception naming this method, and any valid index returns an empty string.
            if (nTable < 0 || nTable >= _tablesNormalized.Count)
            {
                throw new Exception("Указан недопустимый номер таблицы в методе:" +
                                    System.Reflection.MethodBase.GetCurrentMethod().ToString());
            }
            return "";
        }

        public string GetTableTextTabbed(int nTable)
        {
            if (nTable < 0 || nTable >= _tablesNormalized.Count)
            {
                throw new Exception("Указан недопустимый номер таблицы в методе:" +
                                    System.Reflection.MethodBase.GetCurrentMethod().ToString());
            }
            return "";
        }
        #endregion

        /// <summary>
        /// Needs NormalizeTables to have run and index to be valid in both lists. Returns the
        /// tab-separated rows after a start marker, then the aligned rows after a second marker,
        /// then a closing marker, ending in a single '\r'.
        /// </summary>
        public static string FormatTableLines(SourceTables tables, int index)
        {
            string str = "";
            int startRow = 0;
            int endRow = 0;
            string temp;
            StringBuilder[] div;
            // No source rows, or a normalized table without text (Rows null), gives an empty
            // string.
            if (tables.TablesUnNormalized[index].Rows.Count < 1) return "";
            if (tables.TablesNormalized[index].Rows == null) return "";//проверка на случай пустых таблиц
            int flag;
            // TableToTabbed runs to the last row, so after one pass startRow equals Rows.Count and
            // the loop ends.
            do
            {
                temp = TableToTabbed(tables.TablesNormalized[index], startRow, out endRow, out flag);
                if (flag == 0)
                {
                    str = str + temp;
                    startRow = endRow + 1;
                }
                else
                {
                    str = str + "<%Isb%TableStart%>\r";
                    str = str + temp;
                    str = str + "<%Isb%Table%>\r";

                    div = tables.FormatTable(tables.TablesNormalized[index], startRow, endRow);

                    startRow = endRow + 1;
                    for (int i = 0; i < div.Length; i++)
                    {
                        if (div[i] != null)
                        {
                            string s = div[i].ToString();


                            // A laid-out row ends in padding spaces after its last '\r', so a '\r'
                            // is appended; an empty builder gives -1 on both sides and adds
                            // nothing. The replacement below then folds each run of CR, spaces and
                            // CR in the whole text, tab part included, into one CR.
                            if (s.LastIndexOf('\r') == s.Length - 1)
                            {
                                str = str + div[i];
                            }
                            else
                            {
                                str = str + div[i] + "\r";
                            }
                        }
                    }
                    //убираем ложные переносы
                    str = Regex.Replace(str, "\r([ ]*)?\r", "\r");
                    str = str + "<%Isb%TableEnd%>\r";
                }
            } while (startRow < tables.TablesNormalized[index].Rows.Count);
            //убираем пустые строки в начале и конце
            str = str.TrimStart(new char[] { '\r', ' ' });
            str = str.TrimEnd(new char[] { '\r', ' ' }) + "\r";
            return str;
        }
        #endregion
    }
}
