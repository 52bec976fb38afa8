/*
 * Maps Line objects to and from Order_Lines rows: ToModel reads one row, and ToDictionary builds
 * the values to insert.
 */
using Library.Bll;
using System.Collections.Generic;
using System.Data;
using System;

namespace Weldavia.Boss.BLL.Order.Table
{
    class LineTable : IModelTable<Line>
    {
        private const string _TableName = "Order_Lines";
        /// <summary>
        /// Id is read back but never written by ToDictionary.
        /// </summary>
        private const string _Columns = "Id,No,Name,OrderId,ParentOrderId,CategoryId,ProductTypeId,ProductId,ProductName,Quantity,TotalAmount";
        private const string _WhereSub = null;
        private const string _SortColumns = null;

        public string TableName { get { return _TableName; } }

        public string Columns { get { return _Columns; } }

        public string WhereSub { get { return _WhereSub; } }

        public string SortColumns { get { return _SortColumns; } }


        /// <summary>
        /// Every numeric column is converted directly, so a DBNull in any of them throws. No, Name
        /// and ProductName turn DBNull into an empty string.
        /// </summary>
        public Line ToModel(IDataReader reader)
        {
            var model = new Line
            {
                Id = Convert.ToInt32(reader["Id"]),
                No = reader["No"].ToString(),
                Name = reader["Name"].ToString(),
                OrderId = Convert.ToInt32(reader["OrderId"]),
                ParentOrderId = Convert.ToInt32(reader["ParentOrderId"]),
                CategoryId = Convert.ToInt32(reader["CategoryId"]),
                ProductTypeId = Convert.ToInt32(reader["ProductTypeId"]),
                ProductId = Convert.ToInt32(reader["ProductId"]),
                ProductName = reader["ProductName"].ToString(),
                Quantity = Convert.ToInt32(reader["Quantity"]),
                TotalAmount = Convert.ToDecimal(reader["TotalAmount"]),
            };
            return model;
        }

        /// <summary>
        /// Numbers become strings under case-insensitive keys, with TotalAmount formatted by the
        /// current culture. No and Name pass through unchanged, and IntentOrder.AddLines never sets
        /// them, so they are null for the lines it creates.
        /// </summary>
        public Dictionary<string, object> ToDictionary(Line model)
        {
            var dic = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            { 
	        {"No",model.No},
            {"Name",model.Name},
            {"OrderId",model.OrderId.ToString()},
            {"ParentOrderId",model.ParentOrderId.ToString()},
            {"CategoryId",model.CategoryId.ToString()},
            {"ProductTypeId",model.ProductTypeId.ToString()},
            {"ProductId",model.ProductId.ToString()},
            {"ProductName",model.ProductName},
            {"Quantity",model.Quantity.ToString()},
            {"TotalAmount",model.TotalAmount.ToString()},
            };
            return dic;
        }
    }
}
