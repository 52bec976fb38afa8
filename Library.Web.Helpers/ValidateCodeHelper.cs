/*
 * Html helper extensions that emit a self-closing img tag whose src points at the validate action
 * of the account controller, for a verification-code image. Every overload fills in a missing
 * hostUrl, length or attribute set with null and forwards to the five-argument dictionary version,
 * which builds the URL, a click handler and the tag. Object attributes are turned into a
 * dictionary first, so anonymous objects and dictionaries end up on the same path.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Library.Web.Helpers
{
    /// <summary>
    /// 验证码辅助方法
    /// </summary>
    public static class ValidateCodeHelper
    {
        /// <summary>
        /// 验证码图片标签
        /// </summary>
        /// <param name="htmlHelper"></param>
        /// <param name="name">验证码参数名</param>
        /// <param name="hostUrl">主机地址</param>
        /// <param name="length">图片长度</param>
        /// <param name="htmlAttributes"></param>
        /// <returns></returns>
        public static MvcHtmlString ValidateImage(this HtmlHelper htmlHelper, string name, string hostUrl, int? length, IDictionary<string, object> htmlAttributes)
        {
            // Built from the current request context so the action URL follows the application's
            // routes and virtual path.
            UrlHelper urlHelper = new UrlHelper(htmlHelper.ViewContext.RequestContext);
            // The t value changes with each render, so the browser never shows a cached image.
            string url = urlHelper.Action("validate", "account", new
            {
                length = length,
                t = DateTime.Now.Ticks
            });
            // With length 4 this gives "reloadVCode(this,4);"; with no length it is
            // "reloadVCode(this);".
            string onclick = string.Format("reloadVCode(this{0});", length.HasValue ? string.Format(",{0}", length.Value.ToString()) : string.Empty);

            // Applies the current template prefix, so name "Code" under a prefix "Login" becomes
            // "Login.Code".
            string fullBindingName = htmlHelper.ViewContext.ViewData.TemplateInfo.GetFullHtmlFieldName(name);
            string alt = "点击更换图片";

            TagBuilder tagBuilder = new TagBuilder("img");
            tagBuilder.MergeAttribute("alt", alt);
            tagBuilder.MergeAttribute("onclick", onclick);
            //这个只能载入在后面
            tagBuilder.MergeAttributes(htmlAttributes);
            tagBuilder.MergeAttribute("name", fullBindingName, true);
            // A null hostUrl concatenates as an empty string, leaving the relative action URL.
            tagBuilder.MergeAttribute("src", hostUrl + url, true);

            return MvcHtmlString.Create(tagBuilder.ToString(TagRenderMode.SelfClosing));
        }

        public static MvcHtmlString ValidateImage(this HtmlHelper htmlHelper, string name, string hostUrl, int? length, object htmlAttributes)
        {
            // A dictionary is used as is; any other object has its properties read as attributes,
            // with underscores in property names turned into hyphens.
            return ValidateImage(htmlHelper, name, hostUrl, length, htmlAttributes as IDictionary<string, object> ?? HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes));
        }
        public static MvcHtmlString ValidateImage(this HtmlHelper htmlHelper, string name, string hostUrl, int? length)
        {
            // The cast picks the dictionary overload for the null attributes.
            return ValidateImage(htmlHelper, name, hostUrl, length, (IDictionary<string, object>)null);
        }
        public static MvcHtmlString ValidateImage(this HtmlHelper htmlHelper, string name, string hostUrl, IDictionary<string, object> htmlAttributes)
        {
            return ValidateImage(htmlHelper, name, hostUrl, null, htmlAttributes);
        }
        public static MvcHtmlString ValidateImage(this HtmlHelper htmlHelper, string name, string hostUrl, object htmlAttributes)
        {
            return ValidateImage(htmlHelper, name, hostUrl, null, htmlAttributes as IDictionary<string, object> ?? HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes));
        }
        public static MvcHtmlString ValidateImage(this HtmlHelper htmlHelper, string name, string hostUrl)
        {
            return ValidateImage(htmlHelper, name, hostUrl, null, (IDictionary<string, object>)null);
        }


        public static MvcHtmlString ValidateImage(this HtmlHelper htmlHelper, string name, int? length, object htmlAttributes)
        {
            return ValidateImage(htmlHelper, name, null, length, htmlAttributes as IDictionary<string, object> ?? HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes));
        }
        public static MvcHtmlString ValidateImage(this HtmlHelper htmlHelper, string name, int? length)
        {
            return ValidateImage(htmlHelper, name, null, length, (IDictionary<string, object>)null);
        }

        public static MvcHtmlString ValidateImage(this HtmlHelper htmlHelper, string name, IDictionary<string, object> htmlAttributes)
        {
            return ValidateImage(htmlHelper, name, null, null, htmlAttributes);
        }
        public static MvcHtmlString ValidateImage(this HtmlHelper htmlHelper, string name, object htmlAttributes)
        {
            return ValidateImage(htmlHelper, name, null, null, htmlAttributes as IDictionary<string, object> ?? HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes));
        }
        public static MvcHtmlString ValidateImage(this HtmlHelper htmlHelper, string name)
        {
            return ValidateImage(htmlHelper, name, null, null, (IDictionary<string, object>)null);
        }
    }
}
