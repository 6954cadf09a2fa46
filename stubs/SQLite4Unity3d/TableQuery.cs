// Stand-in for SQLite4Unity3d's TableQuery<T> (the SQLite4Unity3d plugin is not in the project): all
// rows of a class's table, counted with SQL or read into a list for the enumeration.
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

        /// <summary>
        /// The rows read at once into a list, as sqlite-net's query that is not deferred does: its
        /// enumerator can be rewound with Reset (RefequipForgeMaster keeps one and rewinds it).
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return new List<T>(Connection.DeferredQuery<T>(Table, "select * from \"" + Table.TableName + "\"")).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
