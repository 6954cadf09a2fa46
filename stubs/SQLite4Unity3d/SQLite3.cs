// Stand-in for SQLite4Unity3d's SQLite3 class (the SQLite4Unity3d plugin is not in the project): the
// statement-level calls, handed on to the served SQLite (SQLitePCLRaw, brought by sqlite-net-pcl, with
// the native e_sqlite3 library). As in SQLite4Unity3d, connections and statements are plain IntPtr
// handles; this layer keeps the handles it opened so it can find the SQLitePCLRaw objects again.
using System;
using System.Collections.Generic;
using SQLitePCL;

namespace SQLite4Unity3d
{
    public static class SQLite3
    {
        public enum Result : int
        {
            OK = 0,
            Error = 1,
            Internal = 2,
            Perm = 3,
            Abort = 4,
            Busy = 5,
            Locked = 6,
            NoMem = 7,
            ReadOnly = 8,
            Interrupt = 9,
            IOError = 10,
            Corrupt = 11,
            NotFound = 12,
            Full = 13,
            CannotOpen = 14,
            LockErr = 15,
            Empty = 16,
            SchemaChngd = 17,
            TooBig = 18,
            Constraint = 19,
            Mismatch = 20,
            Misuse = 21,
            NotImplementedLFS = 22,
            AccessDenied = 23,
            Format = 24,
            Range = 25,
            NonDBFile = 26,
            Notice = 27,
            Warning = 28,
            Row = 100,
            Done = 101
        }

        public enum ColType : int
        {
            Integer = 1,
            Float = 2,
            Text = 3,
            Blob = 4,
            Null = 5
        }

        static readonly object sync = new object();
        static readonly Dictionary<IntPtr, sqlite3> databases = new Dictionary<IntPtr, sqlite3>();
        static readonly Dictionary<IntPtr, sqlite3_stmt> statements = new Dictionary<IntPtr, sqlite3_stmt>();

        internal static IntPtr Register(sqlite3 db)
        {
            IntPtr handle = db.DangerousGetHandle();
            lock (sync) databases[handle] = db;
            return handle;
        }

        internal static void Unregister(IntPtr db)
        {
            lock (sync) databases.Remove(db);
        }

        static sqlite3 Db(IntPtr db)
        {
            lock (sync)
            {
                sqlite3 result;
                if (databases.TryGetValue(db, out result)) return result;
            }
            // An unknown handle throws Misuse here, whereas SQLite4Unity3d passes any IntPtr
            // straight to the native library.
            throw new SQLiteException(Result.Misuse, "no open connection has this handle");
        }

        static sqlite3_stmt Stmt(IntPtr stmt)
        {
            lock (sync)
            {
                sqlite3_stmt result;
                if (statements.TryGetValue(stmt, out result)) return result;
            }
            throw new SQLiteException(Result.Misuse, "no prepared statement has this handle");
        }

        /// <summary>Compiles the SQL on the connection; throws SQLiteException with SQLite's message on an error.</summary>
        public static IntPtr Prepare2(IntPtr db, string query)
        {
            sqlite3 conn = Db(db);
            sqlite3_stmt stmt;
            int r = raw.sqlite3_prepare_v2(conn, query, out stmt);
            if (r != raw.SQLITE_OK)
            {
                string msg = raw.sqlite3_errmsg(conn).utf8_to_string();
                stmt.Dispose();
                throw new SQLiteException((Result)r, msg);
            }
            IntPtr handle = stmt.DangerousGetHandle();
            lock (sync) statements[handle] = stmt;
            return handle;
        }

        public static Result Step(IntPtr stmt) { return (Result)raw.sqlite3_step(Stmt(stmt)); }


        public static Result Finalize(IntPtr stmt)
        {
            sqlite3_stmt s;
            lock (sync)
            {
                // A handle that was not opened through Prepare2 returns OK without a native call,
                // whereas SQLite4Unity3d hands every handle to the native sqlite3_finalize.
                if (!statements.TryGetValue(stmt, out s)) return Result.OK;
                statements.Remove(stmt);
            }
            return (Result)raw.sqlite3_finalize(s);
        }

        public static int BindNull(IntPtr stmt, int index) { return raw.sqlite3_bind_null(Stmt(stmt), index); }

        public static int BindInt(IntPtr stmt, int index, int val) { return raw.sqlite3_bind_int(Stmt(stmt), index, val); }

        public static int BindInt64(IntPtr stmt, int index, long val) { return raw.sqlite3_bind_int64(Stmt(stmt), index, val); }

        public static int BindDouble(IntPtr stmt, int index, double val) { return raw.sqlite3_bind_double(Stmt(stmt), index, val); }

        /// <summary>
        /// There are no length or destructor arguments here, unlike SQLite4Unity3d's BindText,
        /// which takes both and passes them to the native sqlite3_bind_text.
        /// </summary>
        public static int BindText(IntPtr stmt, int index, string val) { return raw.sqlite3_bind_text(Stmt(stmt), index, val); }


        public static int ColumnCount(IntPtr stmt) { return raw.sqlite3_column_count(Stmt(stmt)); }

        public static string ColumnName(IntPtr stmt, int index) { return raw.sqlite3_column_name(Stmt(stmt), index).utf8_to_string(); }

        public static ColType ColumnType(IntPtr stmt, int index) { return (ColType)raw.sqlite3_column_type(Stmt(stmt), index); }

        public static int ColumnInt(IntPtr stmt, int index) { return raw.sqlite3_column_int(Stmt(stmt), index); }

        public static long ColumnInt64(IntPtr stmt, int index) { return raw.sqlite3_column_int64(Stmt(stmt), index); }

        public static double ColumnDouble(IntPtr stmt, int index) { return raw.sqlite3_column_double(Stmt(stmt), index); }

        /// <summary>The cell as text; null for an SQL NULL.</summary>
        public static string ColumnString(IntPtr stmt, int index)
        {
            sqlite3_stmt s = Stmt(stmt);
            if (raw.sqlite3_column_type(s, index) == raw.SQLITE_NULL) return null;
            return raw.sqlite3_column_text(s, index).utf8_to_string();
        }


        public static string GetErrmsg(IntPtr db) { return raw.sqlite3_errmsg(Db(db)).utf8_to_string(); }


    }

    public class SQLiteException : Exception
    {
        public SQLite3.Result Result { get; private set; }

        public SQLiteException(SQLite3.Result r, string message) : base(message)
        {
            Result = r;
        }
    }
}
