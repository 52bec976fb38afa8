/*
 * Looks up one field of UIdentity.Instance by key name; InsLogBll reads the "userid" key here to
 * tag each log entry with the acting user.
 */
namespace Library.Bll
{
    /// <summary>
    /// 当前登录用户
    /// </summary>
    public static class Current
    {
        /// <summary>
        /// 当前用户的信息：userid、username、roleid、classid；其它键返回"0"，与匿名用户相同
        /// </summary>
        public static string GetUserInfo(string key)
        {
            UIdentity identity = UIdentity.Instance;
            // Keys are matched case-sensitively, so "UserId" falls to the default and gives "0".
            switch (key)
            {
                case "userid": return identity.UserId;
                case "username": return identity.UserName;
                case "roleid": return identity.RoleId;
                case "classid": return identity.ClassId;
                default: return "0";
            }
        }
    }
}
