/*
 * Maps between Order objects and the Order_Orders table. It supplies the table name and column
 * list, builds an Order from one data reader row, and turns an Order back into a column-to-value
 * dictionary. The seven Linker columns are flat on the table side and grouped into a Linker object
 * on the model side.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Weldavia.Boss.BLL.Order;

namespace Weldavia.Boss.BLL.Order.Table {
    /// <summary>
    /// Visible only inside its assembly; OrderPersistence hands an instance to
    /// Persistence&lt;Order&gt;.
    /// </summary>
    class OrderTable : IModelTable<Order> {
        #region IModelTable<Order> Members

        private const string _TableName = "Order_Orders";
        /// <summary>
        /// Every name ToModel reads must appear here, since each field is fetched from the reader
        /// by name. The verbatim string keeps its line breaks and indentation between the names.
        /// </summary>
        private const string _Columns = @"Id,No,Name,ParentId,CategoryId,DepartmentId,SupplierId,OperateUserId,LinkerName,
                                          LinkerPhone,LinkerEmail,LinkerFax,LinkerFixPhone,LinkerAddress,LinkerZip,ProductId,
                                          ProductName,ContractNo,OrderCount,OrderTypeId,OrderFromType,OrderFromId,OrderFromName,
                                          SaleChannelId,SaleChannelName,CustomerCount,ActivityStatusId,FinanceStatusId,
                                          ContractStatusId,BalanceStatusId,SupplierStatusId,IsUsed,StartDate,ReturnDate,CreateDate";//所有字段
        private const string _WhereSub = "";//自动加的条件
        private const string _SortColumns = "";//可排序字段

        /// <summary>
        /// The four properties only return the constants above.
        /// </summary>
        public string TableName {
            get { return _TableName; }
        }

        public string Columns {
            get { return _Columns; }
        }

        public string WhereSub {
            get { return _WhereSub; }
        }

        public string SortColumns {
            get { return _SortColumns; }
        }

        public Order ToModel( IDataReader reader ) {
            // Columns read without a DBNull check (ids, counts, status ids, CreateDate) must hold
            // a value, because Convert.ToInt32 and Convert.ToDateTime throw on DBNull. Text
            // columns read through ToString come back as an empty string when NULL. SupplierId,
            // ProductId, SaleChannelId, IsUsed, StartDate and ReturnDate are tested against
            // DBNull.Value and become null instead.
            return new Order() {
                Id = Convert.ToInt32( reader["Id"] ),
                No = reader["No"].ToString(),
                Name = reader["Name"].ToString(),
                ParentId = Convert.ToInt32( reader["ParentId"] ),
                CategoryId = Convert.ToInt32( reader["CategoryId"] ),
                DepartmentId = Convert.ToInt32( reader["DepartmentId"] ),
                SupplierId = ( reader["SupplierId"] != DBNull.Value ? new Nullable<int>( Convert.ToInt32( reader["SupplierId"] ) ) : null ),
                OperateUserId = Convert.ToInt32( reader["OperateUserId"] ),
                Linker = new Linker() {
                    Name=reader["LinkerName"].ToString(),
                    Phone = reader["LinkerPhone"].ToString(),
                    Email = reader["LinkerEmail"].ToString(),
                    Fax = reader["LinkerFax"].ToString(),
                    FixPhone = reader["LinkerFixPhone"].ToString(),
                    Address = reader["LinkerAddress"].ToString(),
                    Zip = reader["LinkerZip"].ToString()
                },
                ProductId = ( reader["ProductId"] != DBNull.Value ? new Nullable<int>( Convert.ToInt32( reader["ProductId"] ) ) : null ),
                ProductName = reader["ProductName"].ToString(),
                ContractNo = reader["ContractNo"].ToString(),
                OrderCount = Convert.ToInt32( reader["OrderCount"] ),
                OrderTypeId = Convert.ToInt32( reader["OrderTypeId"] ),
                OrderFromType = Convert.ToInt32( reader["OrderFromType"] ),
                OrderFromId = Convert.ToInt32( reader["OrderFromId"] ),
                OrderFromName = reader["OrderFromName"].ToString(),
                SaleChannelId = ( reader["SaleChannelId"] != DBNull.Value ? new Nullable<int>( Convert.ToInt32( reader["SaleChannelId"] ) ) : null),
                SaleChannelName = reader["SaleChannelName"].ToString(),
                CustomerCount = Convert.ToInt32( reader["CustomerCount"] ),
                ActivityStatusId = Convert.ToInt32( reader["ActivityStatusId"] ),
                FinanceStatusId = Convert.ToInt32( reader["FinanceStatusId"] ),
                ContractStatusId = Convert.ToInt32( reader["ContractStatusId"] ),
                BalanceStatusId = Convert.ToInt32( reader["BalanceStatusId"] ),
                SupplierStatusId = Convert.ToInt32( reader["SupplierStatusId"] ),
                IsUsed = ( reader["IsUsed"] != DBNull.Value ? new Nullable<bool>( Convert.ToBoolean( reader["IsUsed"] ) ) : null ),
                StartDate = ( reader["StartDate"] != DBNull.Value ? new Nullable<DateTime>( Convert.ToDateTime( reader["StartDate"] ) ) : null ),
                ReturnDate = ( reader["ReturnDate"] != DBNull.Value ? new Nullable<DateTime>( Convert.ToDateTime( reader["ReturnDate"] ) ) : null ),
                CreateDate = Convert.ToDateTime( reader["CreateDate"] )
            };
        }

        public Dictionary<string, object> ToDictionary( Order model ) {
            // A missing Linker is replaced on the passed model itself. After this call
            // model.Linker is never null, and the seven Linker columns take the new Linker's
            // values.
            if (model.Linker==null){
                model.Linker = new Linker();
            }
            // Keys compare case-insensitively, and Id and CreateDate are not included. Most values
            // are strings from ToString, so an empty nullable such as SupplierId or StartDate
            // becomes an empty string. Dates and booleans use the default text forms, for example
            // "True" for IsUsed.
            return new Dictionary<string, object>( StringComparer.OrdinalIgnoreCase ) {
                {"No",model.No},
                {"Name",model.Name},
                {"ParentId",model.ParentId.ToString()},
                {"CategoryId",model.CategoryId.ToString()},
                {"DepartmentId",model.DepartmentId.ToString()},
                {"SupplierId",model.SupplierId.ToString()},
                {"OperateUserId",model.OperateUserId.ToString()},
                {"LinkerName",model.Linker.Name},
                {"LinkerPhone",model.Linker.Phone},
                {"LinkerEmail",model.Linker.Email},
                {"LinkerFax",model.Linker.Fax},
                {"LinkerFixPhone",model.Linker.FixPhone},
                {"LinkerAddress",model.Linker.Address},
                {"LinkerZip",model.Linker.Zip},
                {"ProductId",model.ProductId.ToString()},
                {"ProductName",model.ProductName},
                {"ContractNo",model.ContractNo},
                {"OrderCount",model.OrderCount.ToString()},
                {"OrderTypeId",model.OrderTypeId.ToString()},
                {"OrderFromType",model.OrderFromType.ToString()},
                {"OrderFromId",model.OrderFromId.ToString()},
                {"OrderFromName",model.OrderFromName},
                {"SaleChannelId",model.SaleChannelId.ToString()},
                {"SaleChannelName",model.SaleChannelName},
                {"CustomerCount",model.CustomerCount},
                {"ActivityStatusId",model.ActivityStatusId.ToString()},
                {"FinanceStatusId",model.FinanceStatusId.ToString()},
                {"ContractStatusId",model.ContractStatusId.ToString()},
                {"BalanceStatusId",model.BalanceStatusId.ToString()},
                {"SupplierStatusId",model.SupplierStatusId.ToString()},
                {"IsUsed",model.IsUsed.ToString()},
                {"StartDate",model.StartDate.ToString()},
                {"ReturnDate",model.ReturnDate.ToString()}
            };
        }

        #endregion
    }
}
