// Stand-in for SQLite4Unity3d's SQLiteConnection (the SQLite4Unity3d plugin is not in the project): a
// thin layer over the served sqlite-net-pcl. The sqlite-net connection opens the file, runs plain SQL
// (Execute, ExecuteScalar) and the transactions; rows are read here, through SQLite3's statement
// calls, into objects mapped by TableMapping (public fields and properties, as the game's table
// classes have them). A class with a public OnGetValue(IntPtr stmt) method (the game's
// IDirectSQLiteData tables) fills itself from the statement, column by index; any other class gets
// each column set on the member of the same name.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace SQLite4Unity3d
{
    [Flags]
    public enum SQLiteOpenFlags
    {
        ReadOnly = 1,
        ReadWrite = 2,
        Create = 4,
        NoMutex = 0x8000,
        FullMutex = 0x10000,
        SharedCache = 0x20000,
        PrivateCache = 0x40000,
        ProtectionComplete = 0x00100000,
        ProtectionCompleteUnlessOpen = 0x00200000,
        ProtectionCompleteUntilFirstUserAuthentication = 0x00300000,
        ProtectionNone = 0x00400000
    }

    public class SQLiteConnection : IDisposable
    {
        readonly SQLite.SQLiteConnection connection;
        readonly Dictionary<Type, TableMapping> mappings = new Dictionary<Type, TableMapping>();
        bool open;

        public string DatabasePath { get; private set; }

        /// <summary>The connection's handle, for SQLite3.Prepare2.</summary>
        public IntPtr Handle { get; private set; }

        public SQLiteConnection(string databasePath, bool storeDateTimeAsTicks = false)
            : this(databasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, storeDateTimeAsTicks)
        {
        }

        public SQLiteConnection(string databasePath, SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks = false)
        {
            DatabasePath = databasePath;
            connection = new SQLite.SQLiteConnection(databasePath, (SQLite.SQLiteOpenFlags)(int)openFlags, storeDateTimeAsTicks);
            Handle = SQLite3.Register(connection.Handle);
            open = true;
        }

        public TableMapping GetMapping(Type type)
        {
            TableMapping map;
            lock (mappings)
            {
                if (!mappings.TryGetValue(type, out map))
                {
                    map = new TableMapping(type);
                    mappings.Add(type, map);
                }
            }
            return map;
        }

        public TableMapping GetMapping<T>()
        {
            return GetMapping(typeof(T));
        }

        public TableQuery<T> Table<T>() where T : new()
        {
            return new TableQuery<T>(this, GetMapping(typeof(T)));
        }

        public int Execute(string query, params object[] args)
        {
            return connection.Execute(query, args);
        }

        public T ExecuteScalar<T>(string query, params object[] args)
        {
            return connection.ExecuteScalar<T>(query, args);
        }

        public List<T> Query<T>(string query, params object[] args) where T : new()
        {
            return new List<T>(DeferredQuery<T>(GetMapping(typeof(T)), query, args));
        }

        /// <summary>The row whose primary key is pk, or default(T) when there is none.</summary>
        public T Find<T>(object pk) where T : new()
        {
            TableMapping map = GetMapping(typeof(T));
            string sql = "select * from \"" + map.TableName + "\" where \"" + RequirePK(map, "find").Name + "\" = ?";
            foreach (T item in DeferredQuery<T>(map, sql, pk))
            {
                return item;
            }
            return default(T);
        }

        /// <summary>
        /// The SQL built here uses only "create table if not exists", so a table that already
        /// exists is left as it is. sqlite-net's CreateTable also adds any mapped columns that the
        /// existing table lacks.
        /// </summary>
        public int CreateTable<T>()
        {
            TableMapping map = GetMapping(typeof(T));
            StringBuilder sql = new StringBuilder("create table if not exists \"").Append(map.TableName).Append("\" (");
            for (int i = 0; i < map.Columns.Length; i++)
            {
                TableMapping.Column column = map.Columns[i];
                if (i > 0) sql.Append(", ");
                sql.Append('"').Append(column.Name).Append("\" ").Append(SqlType(column));
                if (column.IsPK) sql.Append(" primary key not null");
            }
            sql.Append(')');
            return Execute(sql.ToString());
        }

        /// <summary>
        /// Every mapped column is sent, the primary key included, and nothing is written back to
        /// obj. sqlite-net leaves an autoincrement key out of the insert and then sets the new row
        /// id on the object.
        /// </summary>
        public int Insert(object obj)
        {
            return Insert(obj, "insert");
        }

        public int InsertOrReplace(object obj)
        {
            return Insert(obj, "insert or replace");
        }

        public int Update(object obj)
        {
            if (obj == null) return 0;
            TableMapping map = GetMapping(obj.GetType());
            TableMapping.Column pk = RequirePK(map, "update");
            StringBuilder sql = new StringBuilder("update \"").Append(map.TableName).Append("\" set ");
            List<object> args = new List<object>();
            foreach (TableMapping.Column column in map.Columns)
            {
                if (column.IsPK) continue;
                if (args.Count > 0) sql.Append(", ");
                sql.Append('"').Append(column.Name).Append("\" = ?");
                args.Add(ToSqlValue(column, column.GetValue(obj)));
            }
            sql.Append(" where \"").Append(pk.Name).Append("\" = ?");
            args.Add(ToSqlValue(pk, pk.GetValue(obj)));
            return Execute(sql.ToString(), args.ToArray());
        }

        public int Delete(object obj)
        {
            if (obj == null) return 0;
            TableMapping map = GetMapping(obj.GetType());
            TableMapping.Column pk = RequirePK(map, "delete");
            return Execute("delete from \"" + map.TableName + "\" where \"" + pk.Name + "\" = ?", ToSqlValue(pk, pk.GetValue(obj)));
        }

        public bool IsInTransaction { get { return connection.IsInTransaction; } }

        public void BeginTransaction() { connection.BeginTransaction(); }

        public void Commit() { connection.Commit(); }

        public void Rollback() { connection.Rollback(); }

        public void Close()
        {
            if (!open) return;
            open = false;
            SQLite3.Unregister(Handle);
            connection.Close();
        }

        public void Dispose()
        {
            Close();
        }

        int Insert(object obj, string verb)
        {
            if (obj == null) return 0;
            TableMapping map = GetMapping(obj.GetType());
            StringBuilder names = new StringBuilder();
            StringBuilder marks = new StringBuilder();
            object[] args = new object[map.Columns.Length];
            for (int i = 0; i < map.Columns.Length; i++)
            {
                TableMapping.Column column = map.Columns[i];
                if (i > 0)
                {
                    names.Append(", ");
                    marks.Append(", ");
                }
                names.Append('"').Append(column.Name).Append('"');
                marks.Append('?');
                args[i] = ToSqlValue(column, column.GetValue(obj));
            }
            return Execute(verb + " into \"" + map.TableName + "\" (" + names + ") values (" + marks + ")", args);
        }

        static TableMapping.Column RequirePK(TableMapping map, string what)
        {
            if (map.PK == null) throw new NotSupportedException("Cannot " + what + " " + map.TableName + ": it has no PK");
            return map.PK;
        }

        internal IEnumerable<T> DeferredQuery<T>(TableMapping map, string query, params object[] args) where T : new()
        {
            IntPtr stmt = SQLite3.Prepare2(Handle, query);
            try
            {
                for (int i = 0; args != null && i < args.Length; i++)
                {
                    Bind(stmt, i + 1, args[i]);
                }
                Action<T, IntPtr> direct = DirectReader<T>.OnGetValue;
                TableMapping.Column[] columns = null;
                while (true)
                {
                    SQLite3.Result r = SQLite3.Step(stmt);
                    if (r == SQLite3.Result.Done) break;
                    if (r != SQLite3.Result.Row) throw new SQLiteException(r, SQLite3.GetErrmsg(Handle));
                    T obj = new T();
                    if (direct != null)
                    {
                        direct(obj, stmt);
                    }
                    else
                    {
                        if (columns == null)
                        {
                            columns = new TableMapping.Column[SQLite3.ColumnCount(stmt)];
                            for (int i = 0; i < columns.Length; i++) columns[i] = map.FindColumn(SQLite3.ColumnName(stmt, i));
                        }
                        for (int i = 0; i < columns.Length; i++)
                        {
                            if (columns[i] != null) columns[i].SetValue(obj, ReadColumn(stmt, i, columns[i].ColumnType));
                        }
                    }
                    yield return obj;
                }
            }
            finally
            {
                SQLite3.Finalize(stmt);
            }
        }

        static void Bind(IntPtr stmt, int index, object value)
        {
            value = ToSqlValue(null, value);
            if (value == null) SQLite3.BindNull(stmt, index);
            else if (value is long) SQLite3.BindInt64(stmt, index, (long)value);
            else if (value is double) SQLite3.BindDouble(stmt, index, (double)value);
            else SQLite3.BindText(stmt, index, (string)value);
        }

        // The value as SQLite stores it: null, long (integers, bools, enums), double or string.
        static object ToSqlValue(TableMapping.Column column, object value)
        {
            // Only nulls, strings, bools, enums and numbers get through; a DateTime, TimeSpan,
            // Guid or byte[] throws NotSupportedException here. sqlite-net stores these, DateTime
            // as ticks or text according to storeDateTimeAsTicks. That flag reaches the inner
            // connection but is never used by this row mapping.
            if (value == null) return null;
            if (value is string) return value;
            if (value is bool) return (bool)value ? 1L : 0L;
            if (value is Enum) return Convert.ToInt64(value);
            if (value is float || value is double || value is decimal) return Convert.ToDouble(value);
            if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong)
            {
                return Convert.ToInt64(value);
            }
            throw new NotSupportedException("Don't know about " + value.GetType() + (column != null ? " (column " + column.Name + ")" : ""));
        }

        static string SqlType(TableMapping.Column column)
        {
            Type t = Nullable.GetUnderlyingType(column.ColumnType) ?? column.ColumnType;
            if (t == typeof(string)) return "varchar";
            if (t == typeof(float) || t == typeof(double) || t == typeof(decimal)) return "float";
            if (t.IsEnum || t == typeof(bool) || t == typeof(sbyte) || t == typeof(byte) || t == typeof(short) || t == typeof(ushort)
                || t == typeof(int) || t == typeof(uint) || t == typeof(long) || t == typeof(ulong))
            {
                return "integer";
            }
            throw new NotSupportedException("Don't know about " + column.ColumnType + " (column " + column.Name + ")");
        }

        static object ReadColumn(IntPtr stmt, int index, Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (SQLite3.ColumnType(stmt, index) == SQLite3.ColType.Null)
            {
                return t.IsValueType && t == type ? Activator.CreateInstance(type) : null;
            }
            if (t == typeof(string)) return SQLite3.ColumnString(stmt, index);
            if (t == typeof(bool)) return SQLite3.ColumnInt(stmt, index) != 0;
            if (t == typeof(float)) return (float)SQLite3.ColumnDouble(stmt, index);
            if (t == typeof(double)) return SQLite3.ColumnDouble(stmt, index);
            if (t == typeof(decimal)) return (decimal)SQLite3.ColumnDouble(stmt, index);
            if (t.IsEnum)
            {
                // Enums are kept as numbers; a table written by hand may hold the member's name.
                if (SQLite3.ColumnType(stmt, index) == SQLite3.ColType.Text) return Enum.Parse(t, SQLite3.ColumnString(stmt, index), true);
                return Enum.ToObject(t, SQLite3.ColumnInt64(stmt, index));
            }
            if (t == typeof(sbyte) || t == typeof(byte) || t == typeof(short) || t == typeof(ushort) || t == typeof(int) || t == typeof(uint)
                || t == typeof(long) || t == typeof(ulong))
            {
                return Convert.ChangeType(SQLite3.ColumnInt64(stmt, index), t);
            }
            // Reading into a DateTime, TimeSpan, Guid or byte[] member ends here with
            // NotSupportedException. sqlite-net converts those column values.
            throw new NotSupportedException("Don't know how to read " + type);
        }

        // The table class's own reader, found once per class: a public instance OnGetValue(IntPtr),
        // declared on the class or on an interface it implements.
        static class DirectReader<T>
        {
            public static readonly Action<T, IntPtr> OnGetValue = Find();

            static Action<T, IntPtr> Find()
            {
                Type[] signature = new Type[] { typeof(IntPtr) };
                MethodInfo method = typeof(T).GetMethod("OnGetValue", BindingFlags.Public | BindingFlags.Instance, null, signature, null);
                if (method == null)
                {
                    foreach (Type iface in typeof(T).GetInterfaces())
                    {
                        method = iface.GetMethod("OnGetValue", signature);
                        if (method != null) break;
                    }
                }
                if (method == null || method.ReturnType != typeof(void)) return null;
                return (Action<T, IntPtr>)Delegate.CreateDelegate(typeof(Action<T, IntPtr>), method);
            }
        }
    }
}
