/*
 * Runs commands against SQL Server using the connection string named MSSQLPlus in configuration.
 * Each public method creates its own connection and, through CreateCommand, a command built from
 * the StringBuilder text, the command type and the optional parameters. Both are disposed when the
 * method returns, so no connection is shared between calls.
 */
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Ralrotix.Utility
{
    /// <summary>
    /// SQL Server 数据访问, 连接字符串取配置中名为 MSSQLPlus 的一项
    /// </summary>
    public static class MSSQLPlus
    {
        private static SqlCommand CreateCommand(SqlConnection connection, CommandType commandType, StringBuilder commandText, SqlParameter[] parameters)
        {
            SqlCommand command = new SqlCommand(commandText.ToString(), connection);
            command.CommandType = commandType;
            // A null parameter array is allowed and leaves the command without parameters.
            if (parameters != null)
            {
                command.Parameters.AddRange(parameters);
            }
            return command;
        }

        private static SqlConnection CreateConnection()
        {
            return new SqlConnection(ConfigurationManager.ConnectionStrings["MSSQLPlus"].ConnectionString);
        }

        /// <summary>
        /// 执行查询, 返回结果表
        /// </summary>
        public static DataTable ExecuteDataTable(CommandType commandType, StringBuilder commandText, SqlParameter[] parameters)
        {
            using (SqlConnection connection = CreateConnection())
            using (SqlCommand command = CreateCommand(connection, commandType, commandText, parameters))
            {
                DataTable table = new DataTable();
                // Fill opens the closed connection itself and closes it again, which is why no
                // Open call comes before it.
                new SqlDataAdapter(command).Fill(table);
                return table;
            }
        }

        /// <summary>
        /// 执行命令, 返回受影响的行数
        /// </summary>
        public static int ExecuteNonQuery(CommandType commandType, StringBuilder commandText, SqlParameter[] parameters)
        {
            using (SqlConnection connection = CreateConnection())
            using (SqlCommand command = CreateCommand(connection, commandType, commandText, parameters))
            {
                // ExecuteNonQuery needs an open connection, unlike Fill above. The using blocks
                // close it on return or on an exception.
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }
    }
}
