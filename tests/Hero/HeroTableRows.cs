using System;
using System.Collections.Generic;
using System.Linq;
using SQLite4Unity3d;

namespace Tests.Hero
{
    // Adds table rows for the hero tests to the config database the game has opened (through
    // CatConfigDataMgr, the values as parameters). A cell a row leaves out takes the empty value of
    // its column, as the data build gives it: 0, empty text, or the first member of an enum the
    // table class reads by name. Lists are written as the tables store them ("PhysAtk;MaxHp").
    public static class HeroTableRows
    {
        public static void Add(string _table, params (string column, object value)[] _cells)
        {
            CatConfigDataMgr mgr = Singleton<CatConfigDataMgr>.Instance;
            List<(string name, string type)> columns = Columns(mgr.DS.Connection, _table);
            Type rowType = typeof(CatConfigDataMgr).Assembly.GetType(_table);
            object[] values = new object[columns.Count];
            for (int i = 0; i < columns.Count; i++)
            {
                values[i] = EmptyValue(rowType, columns[i].name, columns[i].type);
            }
            foreach (var cell in _cells)
            {
                int index = columns.FindIndex(c => string.Equals(c.name, cell.column, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                {
                    throw new ArgumentException(_table + " has no column " + cell.column);
                }
                values[index] = cell.value;
            }
            string sql = string.Format("insert or replace into \"{0}\" ({1}) values ({2})", _table,
                string.Join(", ", columns.Select(c => "\"" + c.name + "\"")), string.Join(", ", columns.Select(c => "?")));
            mgr.Execute(sql, values);
        }

        static List<(string, string)> Columns(SQLiteConnection _connection, string _table)
        {
            var columns = new List<(string, string)>();
            IntPtr stmt = SQLite3.Prepare2(_connection.Handle, "pragma table_info(\"" + _table + "\")");
            while (SQLite3.Step(stmt) == SQLite3.Result.Row)
            {
                columns.Add((SQLite3.ColumnString(stmt, 1), SQLite3.ColumnString(stmt, 2)));
            }
            SQLite3.Finalize(stmt);
            if (columns.Count == 0)
            {
                throw new ArgumentException("no table " + _table);
            }
            return columns;
        }

        static object EmptyValue(Type _rowType, string _column, string _sqlType)
        {
            if (_sqlType == "integer" || _sqlType == "real")
            {
                return 0;
            }
            Type member = _rowType?.GetField(_column)?.FieldType ?? _rowType?.GetProperty(_column)?.PropertyType;
            if (member != null && member.IsEnum)
            {
                return Enum.GetNames(member)[0];
            }
            return "";
        }
    }
}
