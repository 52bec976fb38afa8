/*
 * Maps Order_Concesses rows to Concess models and back through IModelTable, with no filter or
 * sort. Each row carries an order id, its parent order id, a name, a type id, an amount and a
 * summary.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Weldavia.Boss.BLL.Order.Table {
    internal class ConcessTable : IModelTable<Concess> {

        private const string _TableName = @"Order_Concesses";
        private const string _Columns = @"Id,OrderId,ParentOrderId,Name,ConcessTypeId,Amount,Summary";
        private const string _WhereSub = null;
        private const string _SortColumns = null;

        public string TableName { get { return _TableName; } }
        public string Columns { get { return _Columns; } }
        public string WhereSub { get { return _WhereSub; } }
        public string SortColumns { get { return _SortColumns; } }

        /// <summary>
        /// Numeric columns must be non-null, since Convert throws InvalidCastException on DBNull;
        /// Name and Summary turn DBNull into empty strings.
        /// </summary>
        public Concess ToModel(IDataReader reader) {
            Concess model = new Concess {
                Id = Convert.ToInt32(reader["Id"]),
                OrderId = Convert.ToInt32(reader["OrderId"]),
                ParentOrderId = Convert.ToInt32(reader["ParentOrderId"]),
                Name = reader["Name"].ToString(),
                ConcessTypeId = Convert.ToInt32(reader["ConcessTypeId"]),
                Amount = Convert.ToDecimal(reader["Amount"]),
                Summary = reader["Summary"].ToString(),
            };
            return model;
        }

        /// <summary>
        /// Id is left out; numbers become strings in the current culture, and a null Name or
        /// Summary stays null in the dictionary.
        /// </summary>
        public Dictionary<string, object> ToDictionary(Concess model) {
            return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                {"OrderId",model.OrderId.ToString()},
                {"ParentOrderId",model.ParentOrderId.ToString()},
                {"Name",model.Name},
                {"ConcessTypeId",model.ConcessTypeId.ToString()},
                {"Amount",model.Amount.ToString()},
                {"Summary",model.Summary},
            };
        }
    }
}
