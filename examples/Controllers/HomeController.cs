/*
 * MVC actions that drive the libraries and answer with a JUIResult message as plain content.
 * SignIn fills a Users object and calls UserLogin, then sets a "prefs" cookie with a "city" value;
 * Me reports the identity fields, Current's user name and that cookie; Forget writes a "plain"
 * cookie and deletes "prefs". Code concatenates the "Code" view rendered as partial and as full
 * view. Order builds a tour order through Workflow and pays it in a transaction only if
 * CreateOrder returned no message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Mvc;
using Library.Bll;
using Library.Common;
using Library.Web.Helpers;
using Weldavia.Boss.BLL.Order;

namespace Example.Controllers
{
    /// <summary>
    /// The web application's part: each action calls the libraries as a page of the back office would.
    /// </summary>
    public class HomeController : Controller
    {
        public ContentResult SignIn(string id, string name)
        {
            var users = new Users(name, null)
            {
                _session = true,
                _cookie = true,
                _saveday = 7,
                d = new Dictionary<string, object>
                {
                    { "id", id }, { "realname", name }, { "groupid", "2" }, { "classid", "3" },
                    { "username", name }, { "ibbigclass", "1" }, { "ibsmallclass", "4" },
                },
            };
            users.UserLogin();
            CookieHelper.SetCookie("prefs", "city", "北京 & more", DateTime.Now.AddDays(30));
            return Content(JUIResult.ResultMsg("200", "signed in: " + Session["UserID"] + "," + Session["Id"]));
        }

        public ContentResult Me()
        {
            UIdentity identity = UIdentity.Instance;
            HttpCookie prefs = CookieHelper.GetCookie("prefs");
            // string.Join writes a missing cookie as an empty field; the second and fifth fields
            // both come from UIdentity.Instance.UserName, since Current reads it too.
            return Content(JUIResult.ResultMsg("200", string.Join("|", identity.UserId, identity.UserName, identity.RoleId,
                identity.ClassId, Current.GetUserInfo("username"), CookieHelper.GetCookie("prefs", "city"), prefs == null ? null : prefs.Value)));
        }

        public ContentResult Forget()
        {
            CookieHelper.SetCookie(new HttpCookie("plain", "kept"), null);
            CookieHelper.DeleteCookie("prefs");
            return Content(JUIResult.ResultMsg("200", "forgotten"));
        }

        public ContentResult Code()
        {
            return Content(MvcViewHelper.RenderPartialView(this, "Code") + MvcViewHelper.RenderView(this, "Code", null));
        }

        public ContentResult Order()
        {
            IntentOrder intent = Workflow.OrderFactory(Category.Tour);
            intent.Order = new Order { Name = "Example tour", CategoryId = (int)Category.Tour };
            intent.Products = new List<Product> { new Product { Id = 1, CategoryId = (int)Category.Tour, SupplierId = 1, NameCustomer = "Tour", FootPrice = 100, Quantity = 2 } };
            intent.Params = new Dictionary<string, object>();
            int orderId;
            string orderNo;
            string message = intent.CreateOrder(out orderId, out orderNo);
            // An empty or null message counts as success; any other text is returned as the error.
            if (string.IsNullOrEmpty(message))
            {
                using (IDbTransaction transaction = CommonBLL.BeginTransaction())
                {
                    // 200 is the product's FootPrice 100 times its Quantity 2.
                    message = Finance.Pay(transaction, orderId, (int)BalanceFromType.Customer, (int)OrderFinanceType.All, 200);
                }
            }
            return Content(string.IsNullOrEmpty(message)
                ? JUIResult.ResultMsg("200", string.Format("order {0} ({1}) paid", orderId, orderNo))
                : JUIResult.ResultMsg(message));
        }
    }
}
