using System.Collections.Generic;

namespace Garrino.DALVOBEX.Aggregator.Public.Helpers.Convertors
{
    /// <summary>
    /// Таблица: строки и свойства столбцов
    /// </summary>
    public class SourceTable
    {
        public List<SourceRow> Rows = null;
        public ColumnProperties[] ColProp = null;
    }

    /// <summary>
    /// Строка таблицы
    /// </summary>
    public class SourceRow
    {
        public List<SourceCol> Columns = null;
    }

    /// <summary>
    /// Ширина столбца и число символов в нём
    /// </summary>
    public struct ColumnProperties
    {
        public int SymbolsCount;
        public int Width;
    }
}
