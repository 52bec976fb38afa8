/*
 * Maps Order_CustomerCosts rows to CustomerCost models and back for IModelTable, with no filter or
 * sort supplied. ToModel reads fourteen decimal amounts, the order and parent order ids and a
 * nullable latest payment date by column name; ToDictionary writes the same fields back as
 * strings, without Id.
 */
using System;
using System.Collections.Generic;
using System.Data;


namespace Weldavia.Boss.BLL.Order.Table {
    internal class CustomerCostTable : IModelTable<CustomerCost> {

        private const string _TableName = @"Order_CustomerCosts";
        /// <summary>
        /// ToModel looks columns up by name, so the order of this list does not affect mapping, but
        /// a renamed column must also be changed in ToModel and ToDictionary.
        /// </summary>
        private const string _Columns = @"Id,OrderId,ParentOrderId,BaseAmount,CurrentAmount,DepositAmount,PayDeposit,PayAmount,NoncashAmount,ConcessAmount,LeftAmount,ReturnAmount,HaveReturn,ChargeReturn,TotalAmount,PayBill,LeftBill,LatestPayDate";
        private const string _WhereSub = null;
        private const string _SortColumns = null;

        public string TableName { get { return _TableName; } }
        public string Columns { get { return _Columns; } }
        public string WhereSub { get { return _WhereSub; } }
        public string SortColumns { get { return _SortColumns; } }

        /// <summary>
        /// No amount is checked for DBNull, so a null amount column throws InvalidCastException;
        /// only LatestPayDate is tested, giving null when no date is stored.
        /// </summary>
        public CustomerCost ToModel(IDataReader reader) {
            CustomerCost model;
            model = new CustomerCost {
                Id = Convert.ToInt32(reader["Id"]),
                OrderId = Convert.ToInt32(reader["OrderId"]),
                ParentOrderId = Convert.ToInt32(reader["ParentOrderId"]),
                BaseAmount = Convert.ToDecimal(reader["BaseAmount"]),
                CurrentAmount = Convert.ToDecimal(reader["CurrentAmount"]),
                DepositAmount = Convert.ToDecimal(reader["DepositAmount"]),
                PayDeposit = Convert.ToDecimal(reader["PayDeposit"]),
                PayAmount = Convert.ToDecimal(reader["PayAmount"]),
                NoncashAmount = Convert.ToDecimal(reader["NoncashAmount"]),
                ConcessAmount = Convert.ToDecimal(reader["ConcessAmount"]),
                LeftAmount = Convert.ToDecimal(reader["LeftAmount"]),
                ReturnAmount = Convert.ToDecimal(reader["ReturnAmount"]),
                HaveReturn = Convert.ToDecimal(reader["HaveReturn"]),
                ChargeReturn = Convert.ToDecimal(reader["ChargeReturn"]),
                TotalAmount = Convert.ToDecimal(reader["TotalAmount"]),
                PayBill = Convert.ToDecimal(reader["PayBill"]),
                LeftBill = Convert.ToDecimal(reader["LeftBill"]),
                LatestPayDate = reader["LatestPayDate"] == DBNull.Value ? null : (DateTime?)Convert.ToDateTime(reader["LatestPayDate"]),
            };
            return model;
        }

        /// <summary>
        /// Decimals use the current culture, so 1234.50 becomes "1234.50" or "1234,50" depending on
        /// the thread's culture; a null LatestPayDate becomes an empty string and a set one a
        /// culture-formatted date and time.
        /// </summary>
        public Dictionary<string, object> ToDictionary(CustomerCost model) {
            return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                {"OrderId",model.OrderId.ToString()},
                {"ParentOrderId",model.ParentOrderId.ToString()},
                {"BaseAmount",model.BaseAmount.ToString()},
                {"CurrentAmount",model.CurrentAmount.ToString()},
                {"DepositAmount",model.DepositAmount.ToString()},
                {"PayDeposit",model.PayDeposit.ToString()},
                {"PayAmount",model.PayAmount.ToString()},
                {"NoncashAmount",model.NoncashAmount.ToString()},
                {"ConcessAmount",model.ConcessAmount.ToString()},
                {"LeftAmount",model.LeftAmount.ToString()},
                {"ReturnAmount",model.ReturnAmount.ToString()},
                {"HaveReturn",model.HaveReturn.ToString()},
                {"ChargeReturn",model.ChargeReturn.ToString()},
                {"TotalAmount",model.TotalAmount.ToString()},
                {"PayBill",model.PayBill.ToString()},
                {"LeftBill",model.LeftBill.ToString()},
                {"LatestPayDate",model.LatestPayDate.ToString()},
            };
        }


    }

}
