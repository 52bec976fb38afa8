using System;using System.Collections.Generic;using System.Linq;using System.Diagnostics;using System.Reflection;using System.Text;using System.Data;using Library.Common;using System.Web;using System.Web.UI;
using System.Web.Security;namespace Library.Bll{public class Users{public bool _session{get;set;}public bool _cookie{get;set;}public Dictionary<string,object>d{get;set;}public string _url{get;set;}public
int _saveday{get;set;}private string userName;private string userPass;public Users(string userName,string userPass){this.userName=userName;this.userPass=userPass;}public void UserLogin(){if(_session){_loginSession();}if(_cookie){_loginCookie();
}}private void _loginSession(){HttpContext.Current.Session.Clear();HttpContext.Current.Session["ClassID"]=d["classid"].ToString();HttpContext.Current.Session["Roleid"]=d["groupid"].ToString();HttpContext.Current.Session["UserID"]=
d["username"].ToString();HttpContext.Current.Session["Id"]=d["id"].ToString();HttpContext.Current.Session["UserName"]=d["realname"].ToString();HttpContext.Current.Session["IBBigClass"]=d["ibbigclass"].ToString();
// The cookie name packs id|realname|groupid|classid. UIdentity takes id from the front and groupid
// and classid from the back, so a '|' inside realname stays in the name. The cookie is persistent; its
// expiry is only overridden when _saveday is positive.
HttpContext.Current.Session["IBSmallClass"]=d["ibsmallclass"].ToString();}private void _loginCookie(){string name=d["id"].ToString();name+="|"+d["realname"].ToString();name+="|"+d["groupid"].ToString();name+="|"+
d["classid"].ToString();FormsAuthentication.SetAuthCookie(name,true);if(_saveday>0){HttpContext.Current.Response.Cookies[FormsAuthentication.FormsCookieName].Expires=System.DateTime.Now.AddDays(_saveday);}
}}}
