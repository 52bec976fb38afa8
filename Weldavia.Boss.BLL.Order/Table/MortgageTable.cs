/*
 * Maps rows holding an order id, parent order id, name, MortgageTypeId, amount, ticket number and
 * summary to Mortgage models and back for IModelTable, with no filter or sort.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Weldavia.Boss.BLL.Order.Table {
    internal class MortgageTable : IModelTable<Mortgage> {

        private const string _TableName = @"Order_Concesses";
        private const string _Columns = @"Id,OrderId,ParentOrderId,Name,MortgageTypeId,Amount,TicketNo,Summary";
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
        public Mortgage ToModel(IDataReader reader) {
            Mortgage model = new Mortgage {
                Id = Convert.ToInt32(reader["Id"]),
                OrderId = Convert.ToInt32(reader["OrderId"]),
                ParentOrderId = Convert.ToInt32(reader["ParentOrderId"]),
                Name = reader["Name"].ToString(),
                MortgageTypeId = Convert.ToInt32(reader["MortgageTypeId"]),
                Amount = Convert.ToDecimal(reader["Amount"]),
                TicketNo = reader["TicketNo"].ToString(),
                Summary = reader["Summary"].ToString(),
            };
            return model;
        }

        /// <summary>
        /// Id is left out; MortgageTypeId and Amount become strings in the current culture, while
        /// null text properties stay null in the case-insensitive dictionary.
        /// </summary>
        public Dictionary<string, object> ToDictionary(Mortgage model) {
            return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                {"OrderId",model.OrderId.ToString()},
                {"ParentOrderId",model.ParentOrderId.ToString()},
                {"Name",model.Name},
                {"MortgageTypeId",model.MortgageTypeId.ToString()},
                {"Amount",model.Amount.ToString()},
                {"TicketNo",model.TicketNo},
                {"Summary",model.Summary},
            };
        }
    }
}
