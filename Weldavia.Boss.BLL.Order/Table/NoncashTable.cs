/*
 * Maps rows holding an order id, parent order id, name, NoncashTypeId, amount, ticket number and
 * summary to Noncash models and back for IModelTable, with no filter or sort.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Weldavia.Boss.BLL.Order.Table {
    internal class NoncashTable : IModelTable<Noncash> {

        private const string _TableName = @"Order_Concesses";
        private const string _Columns = @"Id,OrderId,ParentOrderId,Name,NoncashTypeId,Amount,TicketNo,Summary";
        private const string _WhereSub = null;
        private const string _SortColumns = null;

        public string TableName { get { return _TableName; } }
        public string Columns { get { return _Columns; } }
        public string WhereSub { get { return _WhereSub; } }
        public string SortColumns { get { return _SortColumns; } }

        /// <summary>
        /// Numeric columns throw InvalidCastException on DBNull through Convert; TicketNo, Name and
        /// Summary map DBNull to an empty string.
        /// </summary>
        public Noncash ToModel(IDataReader reader) {
            Noncash model = new Noncash {
                Id = Convert.ToInt32(reader["Id"]),
                OrderId = Convert.ToInt32(reader["OrderId"]),
                ParentOrderId = Convert.ToInt32(reader["ParentOrderId"]),
                Name = reader["Name"].ToString(),
                NoncashTypeId = Convert.ToInt32(reader["NoncashTypeId"]),
                Amount = Convert.ToDecimal(reader["Amount"]),
                TicketNo = reader["TicketNo"].ToString(),
                Summary = reader["Summary"].ToString(),
            };
            return model;
        }

        /// <summary>
        /// Id is left out; NoncashTypeId and Amount become strings in the current culture, while
        /// null text properties stay null in the case-insensitive dictionary.
        /// </summary>
        public Dictionary<string, object> ToDictionary(Noncash model) {
            return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                {"OrderId",model.OrderId.ToString()},
                {"ParentOrderId",model.ParentOrderId.ToString()},
                {"Name",model.Name},
                {"NoncashTypeId",model.NoncashTypeId.ToString()},
                {"Amount",model.Amount.ToString()},
                {"TicketNo",model.TicketNo},
                {"Summary",model.Summary},
            };
        }
    }
}
