/*
 * Each BL class builds a SELECT from a field list, its fixed table name and a where fragment, then
 * passes it to SqlHelper.GetTable; writes go through SqlHelper.Execute with positional parameters.
 * Every call opens its own connection from the stored string, so no connection state is shared
 * between calls.
 */
using System;
using System.Configuration;
using System.Data;
using Mono.Data.Sqlite;

namespace jalteMexBL {
    // The one place that holds the connection (web.config "conn") and runs the queries.
    public static class SqlHelper {
        /// <summary>
        /// Read once on first use of SqlHelper; a missing "conn" entry throws here and surfaces as
        /// TypeInitializationException on any SqlHelper call.
        /// </summary>
        private static string ConnectionString = ConfigurationManager.ConnectionStrings["conn"].ConnectionString;
        
        // A DataTable of sql; null when the query fails, reported under its name.
        public static DataTable GetTable(string name, string sql) {
            try {
                DataTable dtb = new DataTable();
                // The adapter opens and closes the connection around Fill by itself.
                using (SqliteDataAdapter adapter = new SqliteDataAdapter(sql, ConnectionString)) {
                    adapter.Fill(dtb);
                }
                return dtb;
            }
            catch (SqliteException ex) {
                // Only SqliteException is handled, logged to standard error with the caller's
                // label; other exceptions propagate, and callers must check for null.
                Console.Error.WriteLine(name + ": " + ex.Message);
                return null;
            }
        }
        
        // Runs sql with values bound to @p0, @p1, ...
        public static void Execute(string sql, params object[] values) {
            using (SqliteConnection connection = new SqliteConnection(ConnectionString)) {
                connection.Open();
                // Names come from position: values[0] binds @p0, so conn.addLogs fills @p0 to @p3
                // with text, type, IP and time in that order.
                SqliteCommand command = new SqliteCommand(sql, connection);
                for (int i = 0; i < values.Length; i++) {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                command.ExecuteNonQuery();
            }
        }
    }
    
    public class BLMenuInfo {
        public static DataTable getDtb(string name, string where, string fields) {
            // As in the other BL classes, fields is used verbatim as the SELECT list and where
            // must be empty or begin with a space.
            return SqlHelper.GetTable(name, "SELECT " + fields + " FROM MenuInfo" + where);
        }
    }
    
    public class BLproInfo {
        public static DataTable getDtb(string name, string where, string fields) {
            return SqlHelper.GetTable(name, "SELECT " + fields + " FROM proInfo" + where);
        }
    }
    
    public class BLUserInfo {
        public static DataTable getDtb(string name, string where, string fields) {
            return SqlHelper.GetTable(name, "SELECT " + fields + " FROM UserInfo" + where);
        }
    }
    
    public class BLwebBase {
        public static DataTable getDtb(string name, string where, string fields) {
            return SqlHelper.GetTable(name, ("SELECT " + fields + " FROM webBase" + where));
        }
        
        public static void Update(Md_webBase model, string where) {
            // where follows the SET clause, so " WHERE ..." limits the rows; an empty string
            // updates every row of webBase.
            SqlHelper.Execute(("UPDATE webBase SET IsAss=@p0" + where), model.IsAss);
        }
    }
    
    public class Md_webBase {
        public bool IsAss { get; set; }
    }
}
