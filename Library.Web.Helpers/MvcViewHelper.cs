/*
 * Renders an MVC view or partial view to an HTML string instead of to the response, reusing the
 * calling controller's context, ViewData and TempData so the output matches what the action itself
 * would have rendered.
 */
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace Library.Web.Helpers
{
    /// <summary>
    /// MVC视图辅助类
    /// </summary>
    public static class MvcViewHelper
    {
        /// <summary>
        /// 将指定的视图作为字符串渲染( 用在Controller中返回视图 ) 
        /// </summary>
        /// <param name="controller">控制器</param>
        /// <param name="viewName">视图名称</param>
        /// <param name="masterName">布局页</param>
        /// <returns>返回视图html字符串</returns>
        public static string RenderView(Controller controller, string viewName, string masterName)
        {
            // FindView asks the registered view engines in turn; if none locates the view, View is
            // null and the Render call below throws.
            IView view = ViewEngines.Engines.FindView(controller.ControllerContext, viewName, masterName).View;
            using (var sw = new StringWriter())
            {
                var viewContext = new ViewContext(controller.ControllerContext, view,
                controller.ViewData, controller.TempData, sw);
                viewContext.View.Render(viewContext, sw);
                // The buffer is read before the using block disposes the writer.
                return sw.ToString();
            }
        }

        /// <summary>
        /// 将指定局部视图作为字符串渲染( 用在Controller中返回局部视图 ) 
        /// </summary>
        /// <param name="controller">控制器</param>
        /// <param name="partialViewName">视图名称</param>
        /// <returns>返回局部视图html字符串</returns>
        public static string RenderPartialView(Controller controller, string partialViewName)
        {
            // Partial lookup takes no layout, so the result is only the partial's own markup.
            IView view = ViewEngines.Engines.FindPartialView(controller.ControllerContext, partialViewName).View;
            using (var sw = new StringWriter())
            {
                var viewContext = new ViewContext(controller.ControllerContext, view,
                controller.ViewData, controller.TempData, sw);
                viewContext.View.Render(viewContext, sw);
                return sw.ToString();
            }

        }
    }
}
