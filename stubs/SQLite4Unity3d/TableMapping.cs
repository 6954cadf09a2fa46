// Stand-in for SQLite4Unity3d's TableMapping (the SQLite4Unity3d plugin is not in the project): how a
// class maps onto a table. The table is named after the class; its columns are the public instance
// fields and read/write properties not marked [Ignore], each named after its member; the one marked
// [PrimaryKey] is PK.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SQLite4Unity3d
{
    public class TableMapping
    {
        public Type MappedType { get; private set; }

        public string TableName { get; private set; }

        public Column[] Columns { get; private set; }

        public Column PK { get; private set; }

        public TableMapping(Type type)
        {
            MappedType = type;
            TableName = type.Name;
            List<Column> columns = new List<Column>();
            foreach (MemberInfo member in type.GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                FieldInfo field = member as FieldInfo;
                PropertyInfo property = member as PropertyInfo;
                if (field != null && (field.IsInitOnly || field.IsLiteral)) continue;
                if (property != null && (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0)) continue;
                if (field == null && property == null) continue;
                if (member.IsDefined(typeof(IgnoreAttribute), true)) continue;
                Column column = new Column(member);
                columns.Add(column);
                if (column.IsPK && PK == null) PK = column;
            }
            Columns = columns.ToArray();
        }

        /// <summary>The column of that name (case does not matter, as in SQL), or null.</summary>
        public Column FindColumn(string columnName)
        {
            foreach (Column column in Columns)
            {
                if (string.Equals(column.Name, columnName, StringComparison.OrdinalIgnoreCase)) return column;
            }
            return null;
        }

        public class Column
        {
            readonly FieldInfo field;
            readonly PropertyInfo property;

            public string Name { get; private set; }

            public string PropertyName { get { return Name; } }

            public Type ColumnType { get; private set; }

            public bool IsPK { get; private set; }

            internal Column(MemberInfo member)
            {
                field = member as FieldInfo;
                property = member as PropertyInfo;
                Name = member.Name;
                ColumnType = field != null ? field.FieldType : property.PropertyType;
                IsPK = member.IsDefined(typeof(PrimaryKeyAttribute), true);
            }

            public object GetValue(object obj)
            {
                return field != null ? field.GetValue(obj) : property.GetValue(obj, null);
            }

            public void SetValue(object obj, object val)
            {
                if (field != null) field.SetValue(obj, val);
                else property.SetValue(obj, val, null);
            }
        }
    }
}
