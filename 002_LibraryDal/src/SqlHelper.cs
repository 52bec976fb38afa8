using System.Data;
using System.Data.SqlClient;
using Library.Common;

namespace Library.DBUtility
{
    /// <summary>
    /// SQL Server数据访问
    /// </summary>
    public static class SqlHelper
    {
        #region 连接字符串

        public static int ExecuteNonQuery(CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return ExecuteNonQuery(ConnectionString.Get(Database.Default), commandType, commandText, commandParameters);
        }

        public static int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = CreateCommand(connection, null, commandType, commandText, commandParameters))
                {
                    int result = command.ExecuteNonQuery();
                    command.Parameters.Clear();
                    return result;
                }
            }
        }

        public static object ExecuteScalar(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = CreateCommand(connection, null, commandType, commandText, commandParameters))
                {
                    object result = command.ExecuteScalar();
                    command.Parameters.Clear();
                    return result;
                }
            }
        }

        /// <summary>
        /// 关闭DataReader时同时关闭连接
        /// </summary>
        public static SqlDataReader ExecuteReader(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            var connection = new SqlConnection(connectionString);
            try
            {
                connection.Open();
                SqlCommand command = CreateCommand(connection, null, commandType, commandText, commandParameters);
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                connection.Close();
                throw;
            }
        }

        public static DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                return Fill(CreateCommand(connection, null, commandType, commandText, commandParameters));
            }
        }

        #endregion

        #region 事务

        public static int ExecuteNonQuery(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlCommand command = CreateCommand(transaction.Connection, transaction, commandType, commandText, commandParameters))
            {
                int result = command.ExecuteNonQuery();
                command.Parameters.Clear();
                return result;
            }
        }

        public static object ExecuteScalar(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlCommand command = CreateCommand(transaction.Connection, transaction, commandType, commandText, commandParameters))
            {
                object result = command.ExecuteScalar();
                command.Parameters.Clear();
                return result;
            }
        }

        public static SqlDataReader ExecuteReader(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            SqlCommand command = CreateCommand(transaction.Connection, transaction, commandType, commandText, commandParameters);
            return command.ExecuteReader();
        }

        public static DataSet ExecuteDataset(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return Fill(CreateCommand(transaction.Connection, transaction, commandType, commandText, commandParameters));
        }

        #endregion

        private static SqlCommand CreateCommand(SqlConnection connection, SqlTransaction transaction, CommandType commandType, string commandText, SqlParameter[] commandParameters)
        {
            var command = new SqlCommand(commandText, connection, transaction) { CommandType = commandType };
            if (commandParameters != null)
            {
                foreach (SqlParameter parameter in commandParameters)
                {
                    command.Parameters.Add(parameter);
                }
            }
            return command;
        }

        private static DataSet Fill(SqlCommand command)
        {
            using (command)
            using (var adapter = new SqlDataAdapter(command))
            {
                var ds = new DataSet();
                adapter.Fill(ds);
                command.Parameters.Clear();
                return ds;
            }
        }
    }
}
