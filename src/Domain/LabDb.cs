/*
 * A thin access layer over the SQLite lab database named by the LabDb connection string. Each call
 * opens a fresh connection, binds its values by position as @p0, @p1, ..., runs one command and
 * disposes everything before returning. Query fills a DataTable, Scalar returns the first column
 * of the first row, and Execute returns the count of affected rows. InList turns a caller's comma
 * list into quoted SQL list text, which callers splice directly into their statements.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using Mono.Data.Sqlite;

namespace Cylaza.Sysatro.CAS.Domain
{
    /// <summary>The lab database of web.config's connection string LabDb.</summary>
    internal static class LabDb
    {
        private static SqliteConnection Open()
        {
            var connection = new SqliteConnection(ConfigurationManager.ConnectionStrings["LabDb"].ConnectionString);
            connection.Open();
            return connection;
        }

        private static SqliteCommand Command(SqliteConnection connection, string sql, object[] values)
        {
            var command = new SqliteCommand(sql, connection);
            // Names come from array position, so the SQL must use @p0 for values[0], @p1 for
            // values[1], and so on. A placeholder used twice binds the same value both times.
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i]);
            return command;
        }

        /// <summary>Rows of the query; @p0, @p1, ... are the values in order.</summary>
        public static DataTable Query(string sql, params object[] values)
        {
            using (SqliteConnection connection = Open())
            using (SqliteCommand command = Command(connection, sql, values))
            using (var adapter = new SqliteDataAdapter(command))
            {
                var table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        public static object Scalar(string sql, params object[] values)
        {
            using (SqliteConnection connection = Open())
            using (SqliteCommand command = Command(connection, sql, values))
                return command.ExecuteScalar();
        }

        public static int Execute(string sql, params object[] values)
        {
            using (SqliteConnection connection = Open())
            using (SqliteCommand command = Command(connection, sql, values))
                return command.ExecuteNonQuery();
        }

        /// <summary>A list of the callers (a,b or a','b or 'a','b) as the SQL list ('a','b').</summary>
        public static string InList(string list)
        {
            // Stripping the outer quotes and collapsing ',' into a plain comma before splitting
            // again gives one form: a,b and a','b and 'a','b all become ('a','b'). A null or empty
            // list gives (''). Spaces are kept, so "a, b" gives ('a',' b').
            return "('" + (list ?? "").Trim().Trim('\'').Replace("','", ",").Replace(",", "','") + "')";
        }
    }
}
