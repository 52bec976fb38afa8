<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl" %>
<%@ Import Namespace="Library.Web.Helpers" %>
<%= Html.ValidateImage("code", 4, new { @class = "vcode", name = "ignored" }) %>
