/*
 * Builds strings for an AJAX admin front end. These are small JSON objects whose statusCode,
 * message and callback fields ask for a message to be shown or for a forward to a URL. It also
 * builds HTML anchor tags for add, edit, disable, enable and delete buttons, and view paths.
 * Result chooses the JSON fields from a private ResultType value, and ReturnResult serializes
 * them. The button helpers get their link targets from the URL helpers, which encrypt the table
 * name through DencryptHelper.Encrypt and URL-encode the return URL.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace Library.Common
{
    public class JUIResult
    {
        /// <summary>
        /// Callers pass these numeric values as resultType to Result; each one selects which fields
        /// appear in the JSON.
        /// </summary>
        private enum ResultType
        {
            Message = 1,
            refreshAjaxDone = 2,
            redirectAjaxDone = 3,
            ResultPathForward = 4
        }

        #region 跳转
        public static string Redirect(string url)
        {
            // Produces statusCode 200, an empty message, callbackType forward and forwardUrl set
            // to url.
            return Result((int)ResultType.redirectAjaxDone, "200", string.Empty, url, string.Empty);
        }
        #endregion

        #region 跳转

        /// <summary>
        /// Gives the same output as Redirect; the empty literals serialize the same as
        /// string.Empty.
        /// </summary>
        public static string ResultUrl(string url)
        {
            return Result((int)ResultType.redirectAjaxDone, "200", "", url, "");
        }

        /// <summary>
        /// 跳转Login
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string ResultLoginUrl(string url)
        {
            // Identical to ResultUrl; the login target is whatever url the caller passes.
            return Result((int)ResultType.redirectAjaxDone, "200", "", url, "");
        }

        /// <summary>
        /// 根据传过来的值输出提示信息
        /// </summary>
        /// <returns></returns>
        public static string ResultMsg(string message)
        {
            // Uses status code 300 with no callback fields, so the JSON carries only statusCode
            // and message.
            return Result((int)ResultType.Message, "300", message, "", "");
        }

        public static string ResultMsg(string statusCode, string message)
        {
            return Result((int)ResultType.Message, statusCode, message, "", "");
        }
        #endregion

        #region 返回json
        public static string Result(int resultType, string statusCode, string message, string url, string forwardConfirm)
        {
            Dictionary<string, string> dic = null;
            // A resultType outside 1 to 4 leaves dic null, and ReturnResult then throws
            // NullReferenceException when it reads d.Keys.
            switch (resultType)
            {
                //不操作
                case (int)ResultType.Message:
                    dic = new Dictionary<string, string>();
                    dic.Add("statusCode", statusCode);//返回代号
                    dic.Add("message", message);//返回消息
                    break;
                //刷新本页
                case (int)ResultType.refreshAjaxDone:
                    dic = new Dictionary<string, string>();
                    dic.Add("statusCode", statusCode);//返回代号 
                    dic.Add("message", message);//返回消息 
                    // This type sends callbackType reset and no forwardUrl.
                    dic.Add("callbackType", "reset");//callbackType如果是closeCurrent就会关闭当前tab只需要传这一个参数，如果是forward就需要传forwardUrl
                    break;

                //跳转
                case (int)ResultType.redirectAjaxDone:
                    dic = new Dictionary<string, string>();
                    dic.Add("statusCode", statusCode);//返回代号 
                    dic.Add("message", message);//返回消息 
                    dic.Add("callbackType", "forward");//callbackType如果是closeCurrent就会关闭当前tab只需要传这一个参数，如果是forward就需要传forwardUrl
                    dic.Add("forwardUrl", url);
                    break;
                //向URL发送请求，并且弹出提示框，确定请求或取消
                case (int)ResultType.ResultPathForward:
                    dic = new Dictionary<string, string>();
                    dic.Add("statusCode", statusCode);//返回代号 
                    dic.Add("message", message);//返回消息 
                    dic.Add("callbackType", "forward");//callbackType如果是closeCurrent就会关闭当前tab只需要传这一个参数，如果是forward就需要传forwardUrl
                    dic.Add("forwardUrl", url);
                    // Adds forwardConfirm to the redirect fields; this is the only type that reads
                    // that argument.
                    dic.Add("forwardConfirm", forwardConfirm);
                    break;

            }
            return ReturnResult(dic);
        }

        private static string ReturnResult(Dictionary<string, string> d)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            foreach (string key in d.Keys)
            {
                // Keys are written as they are, while values go through JavaScriptStringEncode,
                // which escapes quotes, backslashes and control characters; a message He said "hi"
                // is written as He said \"hi\". Every pair is followed by a comma.
                sb.AppendFormat("\"{0}\":\"{1}\",", key, HttpUtility.JavaScriptStringEncode(d[key]));
            }
            if (d.Count > 0)
            {
                // Drops the comma after the last pair. The Count check keeps an empty dictionary
                // as {} instead of removing the opening brace.
                sb.Remove(sb.Length - 1, 1);
            }
            sb.Append("}");
            return sb.ToString();
        }
        #endregion

        #region 处理按钮
        #region 返回HTML
        public static string RetunCommon(bool isOpen, string url, string buttonName)
        {
            // string.Format fills {0} at the end. buttonName is joined into the format string
            // itself, so it must not contain { or } or string.Format throws FormatException.
            string result = "<a class=\"add\" href=\"{0}\"";
            if (isOpen)
            {
                // When isOpen is true, adds the dialog target, the mask and the 800x600 size
                // attributes.
                result += " target=\"dialog\" mask=\"true\" width=\"800\" height=\"600\"";
            }
            result += "><span>" + buttonName + "</span></a>";

            return string.Format(result, url);
        }
        public static string RetunCommon(bool isOpen, string url, string Edit, string buttonName)
        {
            string result = "<a class=\"edit\" href=\"{0}\" target=\"{1}\" rel=\"ids\"><span>" + buttonName + "</span></a>";
            // isOpen chooses target curTab, otherwise editblank. buttonName goes into the format
            // string, so the same brace rule applies as above.
            return string.Format(result, url, isOpen == true ? "curTab" : "editblank");
        }
        public static string ReturnDel(string tname, string url, string dtnum)
        {
            // Passes a fixed disable label to ReturnDelName.
            return ReturnDelName(tname, url, dtnum, "禁用");
        }
        public static string ReturnDelName(string tname, string url, string dtnum, string butName)
        {
            // butName appears both in the confirmation title and in the label. The link goes to
            // /OperateTotal/Delete with name, url and dtnum but no ids in the query.
            return string.Format("<a title=\"确实要" + butName + "这些记录吗?\" target=\"selectedTodo\" rel=\"ids\" callback=\"deleteDone\" postType=\"string\" href=\"{0}\" class=\"delete\"><span>" + butName + "</span></a>", RetrunDelUrl(tname, url, dtnum));
        }
        public static string ReturnDelName(string tname, string url, string dtnum, string butName, string controller)
        {
            // This overload builds its link through the controller overload of RetrunOpenUrl, so
            // the path is /{controller}/ rather than /OperateTotal/Delete.
            return string.Format("<a title=\"确实要" + butName + "这些记录吗?\" target=\"selectedTodo\" rel=\"ids\" callback=\"deleteDone\" postType=\"string\" href=\"{0}\" class=\"delete\"><span>" + butName + "</span></a>", RetrunOpenUrl(tname, url, dtnum, controller));
        }
        public static string ReturnOpen(string tname, string url, string dtnum)
        {
            // Uses the same anchor as ReturnDelName, including class delete and callback
            // deleteDone, but points at /OperateTotal/SetOpen.
            return string.Format("<a title=\"确实要启用这些记录吗?\" target=\"selectedTodo\" rel=\"ids\" callback=\"deleteDone\" postType=\"string\" href=\"{0}\" class=\"delete\"><span>启用</span></a>", RetrunOpenUrl(tname, url, dtnum));
        }
        public static string ReturnDel(string ids, string tname, string url, string dtnum)
        {
            // Uses target ajaxTodo instead of selectedTodo. ids goes into the query through the
            // four-argument RetrunDelUrl.
            return string.Format("<a class=\"delete\" title=\"确定要删除吗?\" href=\"{0}\" target=\"ajaxTodo\" >删除</a>", RetrunDelUrl(ids, tname, url, dtnum));
        }

        public static string ReturnCruiseUrl(string ids, string tname, string url, string dtnum)
        {
            // Same markup as the four-argument ReturnDel, but the link points at
            // /OperateTotal/Deletes through DelCruiseUrl.
            return string.Format("<a class=\"delete\" title=\"确定要删除吗?\" href=\"{0}\" target=\"ajaxTodo\" >删除</a>", DelCruiseUrl(ids, tname, url, dtnum));
        }
        #endregion

        #region 返回url
        public static string RetrunDelUrl(string ids, string tname, string url, string dtnum)
        {
            // Only url is URL-encoded: /List?a=1 becomes %2fList%3fa%3d1. tname becomes uppercase
            // hex from DencryptHelper.Encrypt and needs no escaping. ids and dtnum are inserted
            // unchanged.
            return string.Format("/OperateTotal/Delete/?ids={0}&name={1}&url={2}&dtnum={3}", ids, DencryptHelper.Encrypt(tname), HttpUtility.UrlEncode(url), dtnum);
        }
        public static string DelCruiseUrl(string ids, string tname, string url, string dtnum)
        {
            return string.Format("/OperateTotal/Deletes/?ids={0}&name={1}&url={2}&dtnum={3}", ids, DencryptHelper.Encrypt(tname), HttpUtility.UrlEncode(url), dtnum);
        }
        public static string RetrunDelUrl(string tname, string url, string dtnum)
        {
            return string.Format("/OperateTotal/Delete/?name={0}&url={1}&dtnum={2}", DencryptHelper.Encrypt(tname), HttpUtility.UrlEncode(url), dtnum);
        }
        public static string RetrunOpenUrl(string tname, string url, string dtnum)
        {
            return string.Format("/OperateTotal/SetOpen/?name={0}&url={1}&dtnum={2}", DencryptHelper.Encrypt(tname), HttpUtility.UrlEncode(url), dtnum);
        }
        public static string RetrunOpenUrl(string tname, string url, string dtnum, string controller)
        {
            // controller fills {3}, so controller User/Enable gives
            // /User/Enable/?name=...&url=...&dtnum=....
            return string.Format("/{3}/?name={0}&url={1}&dtnum={2}", DencryptHelper.Encrypt(tname), HttpUtility.UrlEncode(url), dtnum, controller);
        }
        #endregion

        public static string RetunOper(string menu, string controller, bool isOpen)
        {
            // controller fills {0} and menu fills {1}, pointing the link at that controller's Add
            // action.
            string result = "<a class=\"add\" href=\"/{0}/Add/?menu={1}\"";
            if (isOpen)
            { result += " target=\"dialog\" mask=\"true\""; }
            result += "><span>添加</span></a>";
            return string.Format(result, controller, menu);
        }
        public static string RetunOper(string menu, string controller, bool isOpen, string tname)
        {
            // The doubled braces make string.Format emit a literal {id}, as in
            // /User/Edit/{id}?menu=5&tname=T.
            return string.Format("<a class=\"edit\" href=\"/{0}/Edit/{{id}}?menu={1}&tname={2}\" target=\"{3}\" rel=\"ids\"><span>修改</span></a>", controller, menu, tname, isOpen == true ? "curTab" : "editblank");
        }

        public static string RetunOper(string menu, string controller, bool isOpen, string oper, int temp)
        {
            // oper is joined into the format string before formatting, so it names the action in
            // place of Add and must not contain braces.
            string result = "<a class=\"add\" href=\"/{0}/" + oper + "/?menu={1}\"";
            if (isOpen)
            { result += " target=\"dialog\" mask=\"true\""; }
            result += "><span>添加</span></a>";
            return string.Format(result, controller, menu);
        }
        public static string RetunOper(string menu, string controller, bool isOpen, string tname, string oper)
        {
            // Same as the four-argument edit overload, but the action name comes from oper instead
            // of Edit.
            return string.Format("<a class=\"edit\" href=\"/{0}/" + oper + "/{{id}}?menu={1}&tname={2}\" target=\"{3}\" rel=\"ids\"><span>修改</span></a>", controller, menu, tname, isOpen == true ? "curTab" : "editblank");
        }

        /// <summary>
        /// 拼页面使用
        /// </summary>
        /// <param name="controllers"></param>
        /// <param name="childFile"></param>
        /// <param name="menu"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public static string getR(string controllers, string childFile,string menu, string page)
        {
            // With an empty menu the menu folder is left out. ("Sys", "User", "", "List.cshtml")
            // gives ~/Views/Sys/User/List.cshtml, and menu "M1" gives
            // ~/Views/Sys/User/M1/List.cshtml. A null menu is not equal to "" and produces a
            // double slash.
            string path = string.Format("~/Views/{0}/{1}/{2}", controllers, childFile, page);
            if (menu != "")
            {
                path = string.Format("~/Views/{0}/{1}/{2}/{3}", controllers, childFile, menu, page);
            }
            return path;
        }
        #endregion
    }
}
