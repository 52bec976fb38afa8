/*
 * Small string helpers for building SQL text and parsing request values.
 */
namespace Library.Common
{
    /// <summary>
    /// 字符串工具
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// 去掉最后一个字符（末尾的分隔符），空串原样返回
        /// </summary>
        public static string ClearLastChar(string str)
        {
            // Drops whatever the last character is: "1,2," gives "1,2", but "1,2" gives "1,".
            return string.IsNullOrEmpty(str) ? str : str.Substring(0, str.Length - 1);
        }

        /// <summary>
        /// 转换为int，失败时返回默认值
        /// </summary>
        public static int StrToInt(object value, int defaultValue)
        {
            int result;
            // Null, "abc" and the out-of-range "99999999999" all give defaultValue.
            return value != null && int.TryParse(value.ToString(), out result) ? result : defaultValue;
        }

        /// <summary>
        /// 用于单引号内的SQL文本：单引号加倍
        /// </summary>
        public static string ChkSQL(string str)
        {
            return str == null ? string.Empty : str.Replace("'", "''");
        }
    }
}
