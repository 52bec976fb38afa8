/*
 * Reads and writes HttpRuntime.Cache, which every request in the application shares.
 */
using System.Web;

namespace Library.Common
{
    /// <summary>
    /// 缓存
    /// </summary>
    public static class DataCache
    {
        /// <summary>
        /// 读取缓存，不存在时返回null
        /// </summary>
        public static object GetCache(string key)
        {
            return HttpRuntime.Cache[key];
        }

        /// <summary>
        /// 写入缓存
        /// </summary>
        public static void SetCache(string key, object value)
        {
            // Insert replaces any entry already stored under this key.
            HttpRuntime.Cache.Insert(key, value);
        }
    }
}
