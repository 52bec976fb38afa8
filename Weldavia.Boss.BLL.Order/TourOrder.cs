/*
 * Order type that writes its parameters to the Order_ParamTours table and otherwise uses the
 * IntentOrder steps as they are.
 */
using Library.Common;
using System;

using Library.Bll;

namespace Weldavia.Boss.BLL.Order
{
    class TourOrder : IntentOrder
    {
        /// <summary>
        /// Calls the base version, which only sets OrderId and ParentOrderId on each product.
        /// </summary>
        protected override string AddProducts(System.Data.IDbTransaction transaction)
        {
            return base.AddProducts(transaction);
        }

        /// <summary>
        /// 增加参数
        /// </summary>
        public override string AddParams(System.Data.IDbTransaction transaction)
        {
            // Copies the group order's Id and ParentId (0 here) into Params, overwriting any
            // caller values, then inserts the whole dictionary as one row. Params must not be
            // null.
            if (Params.ContainsKey("OrderId"))
            {
                Params["OrderId"] = Order.Id.ToString();
            }
            else
            {
                Params.Add("OrderId", Order.Id.ToString());
            }

            if (Params.ContainsKey("ParentOrderId"))
            {
                Params["ParentOrderId"] = Order.ParentId.ToString();
            }
            else
            {
                Params.Add("ParentOrderId", Order.ParentId.ToString());
            }

            CommonBLL.Add(transaction, "Order_ParamTours", Params);

            return String.Empty;
        }
    }
}
