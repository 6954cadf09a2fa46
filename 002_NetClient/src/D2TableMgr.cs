using System;
using System.Collections.Generic;

/// <summary>
/// 二维表
/// Reads a text table. Cells are separated by tabs, rows by line breaks. The line at
/// _nameLine (counted from 0) names the columns, rows start at _dataLine; the lines above hold
/// the table's notes (for example a description line and a type line). Each row is keyed by the
/// text of its first cell.
/// </summary>
public static class D2TableMgr
{
    const char CellSeparator = '\t';

    /// <summary>
    /// Row key to (column name to cell text). Empty lines and rows with an empty first cell are
    /// skipped; a missing cell at the end of a row reads as empty text; a repeated key is logged
    /// and the first row kept.
    /// </summary>
    public static Dictionary<string, Dictionary<string, string>> LoadTableByText(string _tableName, string _text, int _nameLine, int _dataLine)
    {
        Dictionary<string, Dictionary<string, string>> table = new Dictionary<string, Dictionary<string, string>>();
        if (string.IsNullOrEmpty(_text))
        {
            CatDebugger.LogError(string.Format("表{0}没有内容", _tableName));
            return table;
        }

        string[] lines = _text.Split('\n');
        if (lines.Length <= _nameLine)
        {
            CatDebugger.LogError(string.Format("表{0}没有第{1}行的列名", _tableName, _nameLine));
            return table;
        }

        string[] names = SplitLine(lines[_nameLine]);
        for (int i = _dataLine; i < lines.Length; i++)
        {
            string[] cells = SplitLine(lines[i]);
            if (cells.Length == 0 || cells[0].Length == 0)
            {
                continue;
            }

            Dictionary<string, string> row = new Dictionary<string, string>();
            for (int c = 0; c < names.Length; c++)
            {
                if (names[c].Length == 0)
                {
                    continue;
                }
                row[names[c]] = c < cells.Length ? cells[c] : string.Empty;
            }

            if (table.ContainsKey(cells[0]))
            {
                CatDebugger.LogError(string.Format("表{0}第{1}行的键{2}重复", _tableName, i, cells[0]));
                continue;
            }
            table.Add(cells[0], row);
        }
        return table;
    }

    static string[] SplitLine(string _line)
    {
        string line = _line.TrimEnd('\r');
        if (line.Trim().Length == 0)
        {
            return new string[0];
        }
        return line.Split(CellSeparator);
    }
}
