/*
 * Gathers static helpers used across the library: file-extension checks, reading the client
 * address from the current web request, dictionary lookups that tolerate null and DBNull, a
 * key-by-key diff of two dictionaries, cryptographically random strings and prefix truncation. The
 * three GetDictionaryValue overloads all end in the generic one, and CreateRandomString(int)
 * passes the default character set to the two-argument version. The class holds no mutable state,
 * so its methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Web;

namespace Library.Common
{
    /// <summary>
    /// 系统公共方法
    /// </summary>
    public static class CommonHelper
    {
        /// <summary>
        /// Default alphabet for CreateRandomString(int); each output character is one element of
        /// this string.
        /// </summary>
        private const string _CodeString =
        "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789`~!@#$^*()-_=+[]{}|;:',./";

        #region 文件

        /// <summary>
        /// 从文件名中截取文件后缀
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetFileExtendName(string fileName)
        {
            // Returns the text after the last dot, without the dot; a dot that comes before the
            // last '/' belongs to a directory name, e.g. "a.b/file" has dot 1 and slash 3, so the
            // result is empty, while "photo.JPG" gives "JPG".
            int positionDot = fileName.LastIndexOf('.');
            int positionDir = fileName.LastIndexOf('/');
            if (positionDot < 0 || positionDot < positionDir)
            {
                return string.Empty;
            }
            return fileName.Substring(positionDot + 1);
        }

        /// <summary>
        /// 图片文件后缀
        /// </summary>
        private static readonly string[] _ImageExtendNames
            = new string[] { ".jpg", ".jpeg", ".gif", ".png", ".bmp" };
        /// <summary>
        /// 是否是图片类型的文件
        /// </summary>
        /// <param name="extendName"></param>
        /// <returns></returns>
        public static bool IsImageFile(string extendName)
        {
            // Lower-cases the input and compares it to entries that include the leading dot, so
            // ".PNG" matches while "png" does not.
            return _ImageExtendNames.Contains(extendName.ToLower());
        } 
        #endregion

        #region 公共操作

        /// <summary>
        /// 获取客户端IP地址
        /// </summary>
        /// <returns></returns>
        public static string GetClientIpAddress()
        {
            // HttpContext.Current is set only while an ASP.NET request is being handled.
            return HttpContext.Current.Request.UserHostAddress;
        }

        /// <summary>
        /// 从字典中获取指定Key值
        /// </summary>
        /// <param name="dictionary">字典</param>
        /// <param name="key">Key值</param>
        /// <returns>对象，不存在时返回null</returns>
        public static object GetDictionaryValue(Dictionary<string, object> dictionary, string key)
        {
            return GetDictionaryValue(dictionary, key, null);
        }
        /// <summary>
        /// 从字典中获取指定Key值
        /// </summary>
        /// <param name="dictionary">字典</param>
        /// <param name="key">Key值</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>对象，不存在时返回defaultValue</returns>
        public static object GetDictionaryValue(Dictionary<string, object> dictionary, string key, object defaultValue)
        {
            return GetDictionaryValue<string, object>(dictionary, key, defaultValue);
        }
        /// <summary>
        /// 从字典中获取指定Key值，JS扩展专用
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="KValue"></typeparam>
        /// <param name="dictionary"></param>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static KValue GetDictionaryValue<TKey, KValue>(Dictionary<TKey, KValue> dictionary, TKey key, KValue defaultValue)
        {
            // A null dictionary gives the default instead of throwing, and a missing key or a
            // DBNull value does the same, so callers cannot tell these cases apart.
            if (dictionary == null) { return defaultValue; }
            if (dictionary.ContainsKey(key))
            {
                KValue value = dictionary[key];
                /* 如果不判断此条件，单元测试运行时会提示错误，但运行页面时没有错误提示
                 * #1: InvalidCastException: 指定的转换无效
                 *     但其它关联的系统运行没有问题? 暂时用此办法处理 */
                if (value is System.DBNull)
                {
                    return defaultValue;
                }
                return value;
            }
            return defaultValue;
        }

        /// <summary>
        /// 新Model和旧Model的差异
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <param name="newModel"></param>
        /// <param name="oldModel"></param>
        /// <returns></returns>
        public static Dictionary<T, V> GetDifferents<T, V>(Dictionary<T, V> newModel, Dictionary<T, V> oldModel)
        {
            // Keeps each newModel entry whose key is absent from oldModel or whose value differs
            // under Object.Equals; keys that exist only in oldModel are not reported. Example: new
            // {a:1, b:2, c:3} against old {a:1, b:5} gives {b:2, c:3}.
            if (newModel == null) { return null; }
            Dictionary<T, V> diffModel = new Dictionary<T, V>();
            foreach (T key in newModel.Keys)
            {
                if (oldModel.ContainsKey(key))
                {
                    if (Object.Equals(newModel[key], oldModel[key]))
                    {
                        continue;
                    }
                }
                diffModel.Add(key, newModel[key]);
            }
            return diffModel;
        }
        #endregion

        #region 字符串操作

        /// <summary>
        /// 创建指定位数的随机码
        /// </summary>
        /// <param name="codeSerial"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string CreateRandomString(string codeSerial, int length)
        {
            StringBuilder valueSb = new StringBuilder();
            // Each character takes four fresh random bytes, read as an unsigned 32-bit number and
            // reduced modulo the alphabet length; e.g. with alphabet "abc" a value of 7 gives
            // index 1, which is 'b'. A length of 0 or less skips the loop and returns an empty
            // string.
            using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < length; i++)
                {
                    random.GetBytes(buffer);
                    int index = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)codeSerial.Length);
                    valueSb.Append(codeSerial[index]);
                }
            }
            return valueSb.ToString();
        }

        /// <summary>
        /// 创建指定位数的随机码
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string CreateRandomString(int length)
        {
            return CreateRandomString(_CodeString, length);
        }

        /// <summary>
        /// 截取字符串
        /// </summary>
        /// <param name="length">0:全拆,n:保留n个,其它取全部</param>
        /// <returns>截取后的字符串</returns>
        public static string GetSubString(string input, int length)
        {
            // A negative length gives an empty string and zero keeps the whole input. A positive
            // length cuts the input to that many characters only when the input is long enough:
            // "abcdef" with 3 gives "abc", and with 10 it stays "abcdef".
            if (length < 0)
            {
                return string.Empty;
            }
            if (length > 0 && input.Length >= length)
            {
                input = input.Substring(0, length);
            }
            return input;
        }
        #endregion
    }
}
