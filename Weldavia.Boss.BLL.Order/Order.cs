/*
 * Describes one order row from Order_Orders, with nested contact details and several status ids,
 * and can set one status column of a stored order by name.
 */
using System;
using System.Collections.Generic;
using Library.Common;
using Library.Bll;

namespace Weldavia.Boss.BLL.Order {
    /// <summary>
    /// 行程订单信息（带游客/供应商情况）
    /// </summary>
	public class Order {
        public int Id { get; set; }                        //订单编号
        public string No { get; set; }                     //订单号
        public string Name { get; set; }                   //订单名称
        /// <summary>
        /// Finance copies ParentId into the ParentOrderId column of every record it writes for this
        /// order.
        /// </summary>
        public int ParentId { get; set; }                  //父团号
        public int DepartmentId {get;set;}                 //组团社区域编号
        public string DepartmentName {get;set;}            //组团社区域名称
        public int CategoryId { get; set; }                //订单分类
        public string CategoryName { get; set; }           //订单分类名称
        /// <summary>
        /// The nullable properties hold null when OrderTable reads DBNull for their column.
        /// </summary>
        public int? SupplierId { get; set; }               //供应商编号
        public int OperateUserId { get; set; }             //计调员编号
        public Linker Linker { get; set; }                 //联系人信息报价单
        public int? ProductId { get; set; }                //线路编号
        public string ProductName { get; set; }            //报价单号/线路编号
        public string ContractNo { get; set; }             //合同号
        public int OrderCount { get; set; }                //出团人数
        public int OrderTypeId { get; set; }               //订单类型（团队、散拼、其他）
        public int OrderFromType { get; set; }              //订单来源类型
        public int OrderFromId { get; set; }                //订单来源编号
        public string OrderFromName { get; set; }           //订单来源名称
        public int? SaleChannelId { get; set; }             //销售渠道编号
        public string SaleChannelName { get; set; }         //销售渠道名称
        public int CustomerCount { get; set; }              //游客数量
        public int ActivityStatusId { get; set; }           //订单进度状态
        public int FinanceStatusId { get; set; }            //订单收款状态
        public int ContractStatusId { get; set; }           //订单签约状态
        public int BalanceStatusId { get; set; }            //订单结算状态
        public int SupplierStatusId { get; set; }           //订单预控状态，供应商通知和返回状态
        public bool? IsUsed { get; set; }                   //订单是否启用
        public DateTime? StartDate { get; set; }            //出团日期
        public DateTime? ReturnDate { get; set; }           //返程日期
        public DateTime CreateDate { get; set; }            //订单创建时间

        /// <summary>
        /// 设置订单的状态：statusType指定的状态列（如Finance为FinanceStatusId），返回更新的行数
        /// </summary>
        public int SetStatus( int orderId, OrderStatus statusType, int statusId ) {
            Dictionary<string, object> model = new Dictionary<string, object>();
            model.Add( "Id", orderId.ToString() );
            // The column name is built from the enum member's name, so a member named Finance
            // updates FinanceStatusId; every member used must match a real column. The method
            // reads only its arguments, not this instance's properties.
            model.Add( statusType.ToString() + "StatusId", statusId.ToString() );
            // Id is named as the key column, so only the row whose Id equals orderId is targeted.
            return CommonBLL.Update( "Order_Orders", model, new[] { "Id" } );
        }
	}
}
