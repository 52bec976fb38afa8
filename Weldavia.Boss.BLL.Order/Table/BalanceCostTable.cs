/*
 * Maps Order_BalanceCosts rows, each tied to an order and its parent order, to BalanceCost models
 * and back for IModelTable, with no filter or sort supplied. ToModel reads the reader's current
 * row by column name, and ToDictionary produces the string values to store.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Weldavia.Boss.BLL.Order.Table {
    internal class BalanceCostTable : IModelTable<BalanceCost> {

        private const string _TableName = @"Order_BalanceCosts";
        private const string _Columns = @"Id,OrderId,ParentOrderId,GrossProfit,HandingCharge,TaxAmount,GrossProfitRate,CompanyCost";
        private const string _WhereSub = null;
        private const string _SortColumns = null;

        public string TableName { get { return _TableName; } }
        public string Columns { get { return _Columns; } }
        public string WhereSub { get { return _WhereSub; } }
        public string SortColumns { get { return _SortColumns; } }

        /// <summary>
        /// Every column is required: a DBNull in any of them makes Convert throw
        /// InvalidCastException rather than yielding zero.
        /// </summary>
        public BalanceCost ToModel(IDataReader reader) {
            BalanceCost model = new BalanceCost {
                Id = Convert.ToInt32(reader["Id"]),
                OrderId = Convert.ToInt32(reader["OrderId"]),
                ParentOrderId = Convert.ToInt32(reader["ParentOrderId"]),                
                GrossProfit = Convert.ToDecimal(reader["GrossProfit"]),
                CompanyCost = Convert.ToDecimal(reader["CompanyCost"]),
                HandingCharge = Convert.ToDecimal(reader["HandingCharge"]),
                TaxAmount = Convert.ToDecimal(reader["TaxAmount"]),
                GrossProfitRate = Convert.ToDecimal(reader["GrossProfitRate"]),
            };
            return model;
        }

        /// <summary>
        /// Id is omitted and keys match case-insensitively; decimals go through decimal.ToString(),
        /// so the current culture sets the separator, for example 0.15 becomes "0,15" under a
        /// comma-decimal culture.
        /// </summary>
        public Dictionary<string, object> ToDictionary(BalanceCost model) {
            return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
               {"OrderId",model.OrderId.ToString()},
               {"ParentOrderId",model.ParentOrderId.ToString()},
               {"GrossProfit",model.GrossProfit.ToString()},
               {"CompanyCost",model.CompanyCost.ToString()},
               {"HandingCharge",model.HandingCharge.ToString()},
               {"TaxAmount",model.TaxAmount.ToString()},
               {"GrossProfitRate",model.GrossProfitRate.ToString()},
            };
        }
    }
}
