/*
 * Maps SupplierCost objects to and from Order_SupplierCosts rows: ToModel reads a row, and
 * ToDictionary yields the column values to insert.
 */
using Library.Bll;
using System.Collections.Generic;
using System.Data;
using System;

namespace Weldavia.Boss.BLL.Order.Table
{
    class SupplierCostTable : IModelTable<SupplierCost>
    {
        private const string _TableName = "Order_SupplierCosts";
        /// <summary>
        /// The column order matches the SupplierCost properties, and Id is the only listed column
        /// that ToDictionary omits.
        /// </summary>
        private const string _Columns = "Id,OrderId,ParentOrderId,BaseAmount,CurrentAmount,TotalAmount,PayAmount,ChargeOccupy,LeftAmount,FromDueAmount,ChargeDueAmount,ChargeImprest,PayBill,LeftBill";
        private const string _WhereSub = null;
        private const string _SortColumns = null;

        public string TableName { get { return _TableName; } }

        public string Columns { get { return _Columns; } }

        public string WhereSub { get { return _WhereSub; } }

        public string SortColumns { get { return _SortColumns; } }


        /// <summary>
        /// Every column is required, because Convert.ToInt32 and Convert.ToDecimal throw on DBNull.
        /// A row with any null amount therefore cannot be loaded.
        /// </summary>
        public SupplierCost ToModel(IDataReader reader)
        {
            var model = new SupplierCost
            {
                Id = Convert.ToInt32(reader["Id"]),
                OrderId = Convert.ToInt32(reader["OrderId"]),
                ParentOrderId = Convert.ToInt32(reader["ParentOrderId"]),
                BaseAmount = Convert.ToDecimal(reader["BaseAmount"]),
                CurrentAmount = Convert.ToDecimal(reader["CurrentAmount"]),
                TotalAmount = Convert.ToDecimal(reader["TotalAmount"]),
                PayAmount = Convert.ToDecimal(reader["PayAmount"]),
                ChargeOccupy = Convert.ToDecimal(reader["ChargeOccupy"]),
                LeftAmount = Convert.ToDecimal(reader["LeftAmount"]),
                FromDueAmount = Convert.ToDecimal(reader["FromDueAmount"]),
                ChargeDueAmount = Convert.ToDecimal(reader["ChargeDueAmount"]),
                ChargeImprest = Convert.ToDecimal(reader["ChargeImprest"]),
                PayBill = Convert.ToDecimal(reader["PayBill"]),
                LeftBill = Convert.ToDecimal(reader["LeftBill"]),
            };
            return model;
        }

        /// <summary>
        /// Every amount is written as a decimal string under a case-insensitive key.
        /// decimal.ToString uses the current culture, so the separator follows the thread's culture
        /// settings. A newly created cost carries zeros in the paid fields and the same amount in
        /// BaseAmount, CurrentAmount, LeftAmount and LeftBill.
        /// </summary>
        public Dictionary<string, object> ToDictionary(SupplierCost model)
        {
            var dic = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
            {"OrderId",model.OrderId.ToString()},
            {"ParentOrderId",model.ParentOrderId.ToString()},
            {"BaseAmount",model.BaseAmount.ToString()},
            {"CurrentAmount",model.CurrentAmount.ToString()},
            {"TotalAmount",model.TotalAmount.ToString()},
            {"PayAmount",model.PayAmount.ToString()},
            {"ChargeOccupy",model.ChargeOccupy.ToString()},
            {"LeftAmount",model.LeftAmount.ToString()},
            {"FromDueAmount",model.FromDueAmount.ToString()},
            {"ChargeDueAmount",model.ChargeDueAmount.ToString()},
            {"ChargeImprest",model.ChargeImprest.ToString()},
            {"PayBill",model.PayBill.ToString()},
            {"LeftBill",model.LeftBill.ToString()},
            };
            return dic;
        }
    }
}
