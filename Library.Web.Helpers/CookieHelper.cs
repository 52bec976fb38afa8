/*
 * Reads, writes and expires cookies on the current ASP.NET request and response through
 * HttpContext.Current, so every method needs a live request. Sub-key values are URL-encoded by
 * SetCookie(name, key, ...) and URL-decoded by GetCookie(name, key), and every write or delete
 * stamps the cookie with the one configured domain.
 */
using System;
using System.Configuration;
using System.Web;

namespace Library.Web.Helpers
{
    /// <summary>
    /// Cookie帮助类
    /// </summary>
    public static class CookieHelper
    {
        /// <summary>
        /// Read once from the CookieDomain app setting when the class is first used; if the setting
        /// is absent this is null and cookies are written without a Domain attribute.
        /// </summary>
        private static readonly string _Cookie_Domain = ConfigurationManager.AppSettings["CookieDomain"];

        /// <summary>
        /// 获取某个Cookie的值
        /// </summary>
        /// <param name="name">主键</param>
        /// <param name="key">次级健</param>
        /// <returns></returns>
        public static string GetCookie(string name, string key)
        {
            // Both checks are needed: indexing a missing cookie would throw a
            // NullReferenceException, and a missing sub-key yields null rather than an empty
            // string.
            if (HttpContext.Current.Request.Cookies[name] == null || HttpContext.Current.Request.Cookies[name][key] == null)
                return null;
            return HttpUtility.UrlDecode(HttpContext.Current.Request.Cookies[name][key]);
        }


        /// <summary>
        /// 获取整个cookie
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static HttpCookie GetCookie(string name)
        {
            return HttpContext.Current.Request.Cookies[name];
        }

        /// <summary>
        /// 保存Cookie
        /// </summary>
        /// <param name="name">Cookie名称</param>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <param name="expires">过期时间</param>
        public static void SetCookie(string name, string key, string value, DateTime? expires)
        {
            HttpCookie cookie = null;
            // Starting from the request cookie carries its other sub-keys into the response, so
            // setting key "b" on a cookie holding a=1 writes a=1 and the new b back together.
            if (HttpContext.Current.Request.Cookies[name] == null)
                cookie = new HttpCookie(name);
            else
                cookie = HttpContext.Current.Request.Cookies[name];

            value = HttpUtility.UrlEncode(value);

            // An empty or null key stores the value as the cookie's single unnamed value instead
            // of as a sub-key.
            if (string.IsNullOrEmpty(key))
                cookie.Value = value;
            else
                cookie[key] = value;

            //设置Cookie的URL访问范围
            if (string.IsNullOrEmpty(cookie.Path))
                cookie.Path = "/";

            //设置Cookie的过期时间
            if (expires.HasValue)
                cookie.Expires = expires.Value;
            //设置Cookie的域名
            cookie.Domain = _Cookie_Domain;
            HttpContext.Current.Response.Cookies.Add(cookie);
        }

        /// <summary>
        /// 保存Cookie
        /// </summary>
        /// <param name="cookie">Cookie对象</param>
        /// <param name="expires">过期时间</param>
        public static void SetCookie(HttpCookie cookie, DateTime? expires)
        {
            //设置Cookie的URL访问范围
            if (string.IsNullOrEmpty(cookie.Path))
                cookie.Path = "/";
            //设置Cookie的过期时间
            if (expires.HasValue)
                cookie.Expires = expires.Value;
            //设置Cookie的域名
            cookie.Domain = _Cookie_Domain;
            HttpContext.Current.Response.Cookies.Add(cookie);
        }

        /// <summary>
        /// 删除Cookie
        /// </summary>
        /// <param name="name">要删除的Cookie名</param>
        public static void DeleteCookie(string name)
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies[name];
            if (cookie == null) return;
            cookie.Values.Clear();
            // A date in the past makes the browser discard the cookie; the domain is reset to
            // match the one SetCookie writes, and Set replaces any same-named cookie already
            // queued on this response.
            cookie.Expires = DateTime.Now.AddDays(-1);
            cookie.Domain = _Cookie_Domain;
            HttpContext.Current.Response.Cookies.Set(cookie);
        }
    }
}
