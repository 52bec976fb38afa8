/*
 * Reads a connection string from the application's configuration by the enum member's name, so
 * Database.Default reads the entry named "Default".
 */
using System.Configuration;
using Library.Common;

namespace Library.DBUtility
{
    /// <summary>
    /// 数据库连接字符串：配置文件connectionStrings中以Database成员命名的项
    /// </summary>
    public static class ConnectionString
    {
        public static string Get(Database database)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[database.ToString()];
            // A missing entry fails here, naming the key.
            if (settings == null)
            {
                throw new ConfigurationErrorsException(string.Format("No connection string named {0} is configured.", database));
            }
            return settings.ConnectionString;
        }
    }
}
