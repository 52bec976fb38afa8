/*
 * Runs SQL Server commands either on a new connection per call or inside a caller's transaction.
 * Both paths build the command in CreateCommand and end in Run, which disposes the command and
 * clears its parameters. The connection-string overloads go through Execute, which opens and
 * disposes the connection around Run, while the transaction overloads leave the connection to
 * whoever owns the transaction. ExecuteReader skips Run on both paths, because the reader must
 * outlive the call and the caller closes it.
 */
using System;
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
            // Only this overload reads the configured Default connection; every other one needs a
            // connection string or a transaction.
            return ExecuteNonQuery(ConnectionString.Get(Database.Default), commandType, commandText, commandParameters);
        }

        public static int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return Execute(connectionString, commandType, commandText, commandParameters, command => command.ExecuteNonQuery());
        }

        public static object ExecuteScalar(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return Execute(connectionString, commandType, commandText, commandParameters, command => command.ExecuteScalar());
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
                // CloseConnection ties the connection to the reader: closing or disposing the
                // reader, as ConvertHelper's reader methods do, also closes the connection.
                return CreateCommand(connection, null, commandType, commandText, commandParameters).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // Closed here only on failure; on success the returned reader owns the connection.
                connection.Close();
                throw;
            }
        }

        public static DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return Execute(connectionString, commandType, commandText, commandParameters, Fill);
        }

        #endregion

        #region 事务

        public static int ExecuteNonQuery(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return Run(CreateCommand(transaction.Connection, transaction, commandType, commandText, commandParameters), command => command.ExecuteNonQuery());
        }

        public static object ExecuteScalar(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return Run(CreateCommand(transaction.Connection, transaction, commandType, commandText, commandParameters), command => command.ExecuteScalar());
        }

        public static SqlDataReader ExecuteReader(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            // No CloseConnection, since the transaction's connection must stay open; the caller
            // must close this reader before the next command on that connection unless MARS is on.
            return CreateCommand(transaction.Connection, transaction, commandType, commandText, commandParameters).ExecuteReader();
        }

        public static DataSet ExecuteDataset(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return Run(CreateCommand(transaction.Connection, transaction, commandType, commandText, commandParameters), Fill);
        }

        #endregion

        private static T Execute<T>(string connectionString, CommandType commandType, string commandText, SqlParameter[] commandParameters, Func<SqlCommand, T> action)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                // Run completes before the using ends, so the connection closes only after action
                // has produced its result.
                return Run(CreateCommand(connection, null, commandType, commandText, commandParameters), action);
            }
        }

        /// <summary>
        /// 执行后从命令中移除参数，输出参数的值已写回，参数对象可再用
        /// </summary>
        private static T Run<T>(SqlCommand command, Func<SqlCommand, T> action)
        {
            using (command)
            {
                T result = action(command);
                // A SqlParameter can sit in only one command's collection at a time, so clearing
                // lets callers pass the same objects again; output values remain on them.
                command.Parameters.Clear();
                return result;
            }
        }

        private static SqlCommand CreateCommand(SqlConnection connection, SqlTransaction transaction, CommandType commandType, string commandText, SqlParameter[] commandParameters)
        {
            var command = new SqlCommand(commandText, connection, transaction) { CommandType = commandType };
            // An explicit null passed instead of params arguments adds nothing.
            if (commandParameters != null)
            {
                command.Parameters.AddRange(commandParameters);
            }
            return command;
        }

        private static DataSet Fill(SqlCommand command)
        {
            using (var adapter = new SqlDataAdapter(command))
            {
                var ds = new DataSet();
                // Fill leaves an already open connection open; each result set becomes a table
                // named Table, Table1 and so on.
                adapter.Fill(ds);
                return ds;
            }
        }
    }
}
