using System.Collections.Generic;
using System.Data;

namespace Bralerio.Shared
{
    /// <summary>
    /// One named value of a DBParameters list.
    /// </summary>
    public class DBParameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    /// <summary>
    /// Named values handed to the data layer; each name is bound as the SQL parameter @name.
    /// </summary>
    public class DBParameters : List<DBParameter>
    {
        public DBParameters()
        {
        }

        /// <summary>
        /// One value for each column of the row, named after the column.
        /// </summary>
        public DBParameters(DataRow row)
        {
            foreach (DataColumn column in row.Table.Columns)
            {
                Add(column.ColumnName, row[column]);
            }
        }

        /// <summary>
        /// Adds a named value and returns this list, so that calls can be chained.
        /// </summary>
        public DBParameters Add(string name, object value)
        {
            Add(new DBParameter { Name = name, Value = value });
            return this;
        }

        /// <summary>
        /// The value of that name, or null when there is none.
        /// </summary>
        public DBParameter Item(string name)
        {
            return Find(parameter => parameter.Name == name);
        }
    }
}
