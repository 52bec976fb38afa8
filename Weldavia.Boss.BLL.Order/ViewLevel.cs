using System;
using System.Data;
using Library.Bll;
using Library.Common;

namespace Weldavia.Boss.BLL.Order {
    /// <summary>
    /// 视图操作级别
    /// 当前视图及用户在当前视图中的操作级别
    /// </summary>
    public class ViewLevel {

        #region 接口成员
        /// <summary>
        /// LevelValue excludes the edit level. View holds the joined view row that ViewLevelTable
        /// fills in.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 视图访问级别（不包含编辑级别）
        /// </summary>
        public int LevelValue { get; set; }

        /// <summary>
        /// 子模块
        /// </summary>
        public View View { get; set; }

        #region 逻辑==============
        /// <summary>
        /// 获取用户在所属视图中的操作级别值
        /// </summary>
        /// <param name="viewId">视图主键</param>
        /// <param name="userId">用户主键</param>
        /// <returns>操作级别值</returns>
        public static int GetUserViewLevel(int viewId, int userId) {
            // The highest level that the user's valid roles hold on the view; 0 when they hold none.
            object level = CommonBLL.ExecuteSQL4Scalar(Database.WeldaVia_Boss_Order,
                "SELECT MAX(a.LevelValue) FROM Order_ViewLevels a,Sys_IBUserRoles c WHERE c.RoleId=a.RoleId AND c.IsValid=1 AND c.UserId=@UserId AND a.ViewId=@ViewId",
                new ParameterInfo("UserId", DbType.Int32, userId.ToString()), new ParameterInfo("ViewId", DbType.Int32, viewId.ToString()));
            return level == null || level == DBNull.Value ? 0 : Convert.ToInt32(level);
        }
        /// <summary>
        /// 获取制定视图在正在应用的工作流程中（非当前合伙人）最大访问级别（排除编辑级别）
        /// 目前系统实际只针对模块访问和ViewUrl级别进行管理，分别是Index和ViewUrl，其它均为空
        /// </summary>
        /// <param name="controllerName">模块名称</param>
        /// <param name="actionName">函数名称</param>
        /// <returns>级别值</returns>
        public static int GetViewLevel(string controllerName, string actionName) {
            // Always returns 1 whatever controller and action are passed.
            return 1;
        }

        #endregion 

        #endregion
    }
}
