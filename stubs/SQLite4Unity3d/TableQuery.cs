// Stand-in for SQLite4Unity3d's TableQuery<T> (the SQLite4Unity3d plugin is not in the project): all
// rows of a class's table, counted with SQL or read one by one as the enumeration goes.
using System.Collections;
using System.Collections.Generic;

namespace SQLite4Unity3d
{
    public class TableQuery<T> : IEnumerable<T> where T : new()
    {
        public SQLiteConnection Connection { get; private set; }

        public TableMapping Table { get; private set; }

        public TableQuery(SQLiteConnection conn, TableMapping table)
        {
            Connection = conn;
            Table = table;
        }

        public int Count()
        {
            return Connection.ExecuteScalar<int>("select count(*) from \"" + Table.TableName + "\"");
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Connection.DeferredQuery<T>(Table, "select * from \"" + Table.TableName + "\"").GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
