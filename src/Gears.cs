using System.Data;
using System.Data.SqlClient;

namespace GearsLibrary
{
    /// <summary>
    /// Shared database helpers and the parameter object that the GRetail methods read.
    /// </summary>
    public class Gears
    {
        /// <summary>
        /// The values a caller fills before a validate or submit: document number, trans type,
        /// user, factor (1 or -1) and the SQL Server connection string.
        /// </summary>
        public class GearsParameter
        {
            public string _DocNo;
            public string _TransType;
            public string _UserId;
            public int _Factor;
            public string _Connection;
        }

        /// <summary>
        /// Runs the SQL text as it is on a new connection and returns its first result set. A
        /// statement that returns no rows gives an empty table. A SqlException is not caught.
        /// </summary>
        public static DataTable RetriveData2(string sql, string connection)
        {
            DataTable _table = new DataTable();
            using (SqlConnection _conn = new SqlConnection(connection))
            {
                SqlDataAdapter _adapter = new SqlDataAdapter(sql, _conn);
                _adapter.Fill(_table);
            }
            return _table;
        }

        /// <summary>
        /// Runs the SQL text the same way as RetriveData2.
        /// </summary>
        public static DataTable RetriveData3(string sql, string connection)
        {
            return RetriveData2(sql, connection);
        }
    }
}
