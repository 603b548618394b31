/*
 * Runs SQL commands through MySqlConnector while taking parameters as SqlClient SqlParameter
 * objects. Each public method opens a new connection, builds a command through one of two private
 * CreateCommand overloads, executes it, and lets the using block dispose the connection. The
 * SqlParameter[] overloads copy named parameters onto the command. The object[] overloads treat
 * the text as a stored procedure name and assign values by position. Set_SQL_Parameters builds the
 * named list.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using MySqlConnector;

namespace gift2humanity
{
    // The project's data helper. Runs the stored procedures on MariaDB (standing in for SQL Server) through MySqlConnector.
    public class SqlHelper
    {
        public static List<SqlParameter> Set_SQL_Parameters(string[] paramNames, object[] paramValues)
        {
            List<SqlParameter> sqlParameters = new List<SqlParameter>();
            for (int i = 0; i < paramNames.Length; i++)
            {
                sqlParameters.Add(new SqlParameter(paramNames[i], paramValues[i]));
            }
            return sqlParameters;
        }

        public static object ExecuteScalar(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                return CreateCommand(connection, commandType, commandText, commandParameters).ExecuteScalar();
            }
        }

        public static object ExecuteScalar(string connectionString, string spName, params object[] parameterValues)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                return CreateCommand(connection, spName, parameterValues).ExecuteScalar();
            }
        }

        public static int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                return CreateCommand(connection, commandType, commandText, commandParameters).ExecuteNonQuery();
            }
        }

        public static int ExecuteNonQuery(string connectionString, string spName, params object[] parameterValues)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                return CreateCommand(connection, spName, parameterValues).ExecuteNonQuery();
            }
        }

        public static DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                // Fill finishes before the connection is disposed, and the DataSet keeps the rows
                // it read, so callers can use it afterwards.
                return Fill(CreateCommand(connection, commandType, commandText, commandParameters));
            }
        }

        public static DataSet ExecuteDataset(string connectionString, string spName, params object[] parameterValues)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                return Fill(CreateCommand(connection, spName, parameterValues));
            }
        }

        private static MySqlCommand CreateCommand(MySqlConnection connection, CommandType commandType, string commandText, SqlParameter[] commandParameters)
        {
            // Opens the connection it is given, so it expects one that is not yet open; the public
            // methods pass a new one.
            connection.Open();
            MySqlCommand command = new MySqlCommand(commandText, connection);
            command.CommandType = commandType;
            foreach (SqlParameter p in commandParameters)
            {
                // Only the name and Value of each SqlParameter carry over, and the type is
                // inferred from the value. Direction, size and declared type do not reach the
                // command.
                command.Parameters.AddWithValue(p.ParameterName, p.Value);
            }
            return command;
        }

        private static MySqlCommand CreateCommand(MySqlConnection connection, string spName, object[] parameterValues)
        {
            connection.Open();
            MySqlCommand command = new MySqlCommand(spName, connection);
            command.CommandType = CommandType.StoredProcedure;
            // Needs the open connection and the StoredProcedure type set above. Values then go in
            // declaration order: a procedure (a INT, b VARCHAR) given {5,"x"} gets a = 5 and b =
            // "x", and more values than parameters throw.
            MySqlCommandBuilder.DeriveParameters(command);
            for (int i = 0; i < parameterValues.Length; i++)
            {
                command.Parameters[i].Value = parameterValues[i];
            }
            return command;
        }

        private static DataSet Fill(MySqlCommand command)
        {
            DataSet ds = new DataSet();
            // Adds one DataTable per result set, named Table, Table1 and so on.
            new MySqlDataAdapter(command).Fill(ds);
            return ds;
        }
    }
}
