/*
 * Passes the current user id from Current, the client IP and the caller's three fields to
 * InsLogDal.InsertLog.
 */
using Library.Common;
using Library.Dal;

namespace Library.Bll
{
    /// <summary>
    /// 操作日志
    /// </summary>
    public static class InsLogBll
    {
        public static int InsertLog(string name, string operate, string content)
        {
            return InsLogDal.InsertLog(Current.GetUserInfo("userid"), CommonHelper.GetClientIpAddress(), name, operate, content);
        }
    }
}
