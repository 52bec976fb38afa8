/*
 * Maps Order_CustomerBills rows to CustomerBill models and back for IModelTable, with no filter or
 * sort. BillContentId is the one column read as nullable, and it lands in the property
 * BillContetId.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Weldavia.Boss.BLL.Order.Table {
    internal class CustomerBillTable : IModelTable<CustomerBill> {

        private const string _TableName = @"Order_CustomerBills";
        private const string _Columns = @"Id,OrderId,ParentOrderId,DepartName,BillContentId,BillContent,Amount,Address,Zip";
        private const string _WhereSub = null;
        private const string _SortColumns = null;

        public string TableName { get { return _TableName; } }
        public string Columns { get { return _Columns; } }
        public string WhereSub { get { return _WhereSub; } }
        public string SortColumns { get { return _SortColumns; } }

        /// <summary>
        /// BillContentId is checked for DBNull before conversion and becomes null; every other
        /// numeric column must hold a value or Convert throws InvalidCastException, while text
        /// columns map DBNull to an empty string.
        /// </summary>
        public CustomerBill ToModel(IDataReader reader) {
            CustomerBill model = new CustomerBill {
                Id = Convert.ToInt32(reader["Id"]),
                OrderId = Convert.ToInt32(reader["OrderId"]),
                ParentOrderId = Convert.ToInt32(reader["ParentOrderId"]),
                DepartName = reader["DepartName"].ToString(),
                BillContetId = reader["BillContentId"] == DBNull.Value ? null : (int?)Convert.ToInt32(reader["BillContentId"]),
                BillContent = reader["BillContent"].ToString(),
                Amount = Convert.ToDecimal(reader["Amount"]),
                Address = reader["Address"].ToString(),
                Zip = reader["Zip"].ToString()
            };
            return model;
        }

        /// <summary>
        /// Id is omitted. A null BillContetId is written as an empty string, because
        /// Nullable&lt;int&gt;.ToString() returns "" when there is no value; Amount uses the
        /// current culture's number format.
        /// </summary>
        public Dictionary<string, object> ToDictionary(CustomerBill model) {
            return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                {"OrderId",model.OrderId.ToString()},
                {"ParentOrderId",model.ParentOrderId.ToString()},
                {"DepartName",model.DepartName},
                {"BillContentId",model.BillContetId.ToString()},
                {"BillContent",model.BillContent},
                {"Amount",model.Amount.ToString()},
                {"Address",model.Address},
                {"Zip",model.Zip}
            };
        }
    }
}
