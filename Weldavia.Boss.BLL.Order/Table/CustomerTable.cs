/*
 * Maps Customer objects to and from Order_Customers rows through the IModelTable contract: ToModel
 * reads one data-reader row, and ToDictionary builds the column values to write.
 */
using Library.Bll;
using System.Collections.Generic;
using System.Data;
using System;

namespace Weldavia.Boss.BLL.Order.Table
{
    class CustomerTable : IModelTable<Customer>
    {
        private const string _TableName = "Order_Customers";
        /// <summary>
        /// Id is listed for reading, but ToDictionary leaves it out, so writes never supply Id.
        /// </summary>
        private const string _Columns = @"Id,OrderId,ParentOrderId,CustomerId,CustomerTypeId,CName,EName,NationalId,CardTypeId,CardNo,
                                          CardValidDate,CardSendCity,Sex,BirthDay,BirthCity,Phone,Email,Fax,FixPhone,Address,Zip";
        private const string _WhereSub = null;
        private const string _SortColumns = null;

        public string TableName { get { return _TableName; } }

        public string Columns { get { return _Columns; } }

        public string WhereSub { get { return _WhereSub; } }

        public string SortColumns { get { return _SortColumns; } }


        /// <summary>
        /// Nullable columns are checked against DBNull and map to null. The others are converted
        /// directly, so a DBNull in Id, OrderId, ParentOrderId or CustomerTypeId makes
        /// Convert.ToInt32 throw. Text columns go through ToString, which turns DBNull into an
        /// empty string. Dates and Sex are parsed from their string form, following the current
        /// culture and Boolean.Parse rules.
        /// </summary>
        public Customer ToModel(IDataReader reader)
        {
            var model = new Customer
            {
                Id = Convert.ToInt32(reader["Id"]),
                OrderId = Convert.ToInt32(reader["OrderId"]),
                ParentOrderId = Convert.ToInt32(reader["ParentOrderId"]),
                CustomerId = reader["CustomerId"] == DBNull.Value ? default(int?) : Convert.ToInt32(reader["CustomerId"].ToString()) ,
                CustomerTypeId = Convert.ToInt32(reader["CustomerTypeId"]),
                CName = reader["CName"].ToString(),
                EName = reader["EName"].ToString(),
                NationalId = reader["NationalId"] == DBNull.Value ? default(int?) : Convert.ToInt32(reader["NationalId"].ToString()),
                CardTypeId = reader["CardTypeId"] == DBNull.Value ? default(int?) : Convert.ToInt32(reader["CardTypeId"].ToString()),
                CardNo = reader["CardNo"].ToString(),
                CardValidDate = reader["CardValidDate"] == DBNull.Value ? default(DateTime?) : Convert.ToDateTime(reader["CardValidDate"].ToString()),
                CardSendCity = reader["CardSendCity"].ToString(),
                Sex = reader["Sex"] == DBNull.Value ? default(bool?) : Convert.ToBoolean(reader["Sex"].ToString()),
                BirthDay = reader["BirthDay"] == DBNull.Value ? default(DateTime?) : Convert.ToDateTime(reader["BirthDay"].ToString()),
                BirthCity = reader["BirthCity"].ToString(),
                Phone = reader["Phone"].ToString(),
                Email = reader["Email"].ToString(),
                Fax = reader["Fax"].ToString(),
                FixPhone = reader["FixPhone"].ToString(),
                Address = reader["Address"].ToString(),
                Zip = reader["Zip"].ToString(),
            };
            return model;
        }

        /// <summary>
        /// Values are stored as strings under case-insensitive keys. A null nullable field such as
        /// CustomerId or BirthDay becomes an empty string, because Nullable.ToString returns empty
        /// when there is no value. Dates are formatted with the current culture, and text fields
        /// pass through as they are, including null.
        /// </summary>
        public Dictionary<string, object> ToDictionary(Customer model)
        {
            var dic = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
            {"OrderId",model.OrderId.ToString()},
            {"ParentOrderId",model.ParentOrderId.ToString()},
            {"CustomerId",model.CustomerId.ToString()},
            {"CustomerTypeId",model.CustomerTypeId.ToString()},
            {"CName",model.CName},
            {"EName",model.EName},
            {"NationalId",model.NationalId.ToString()},
            {"CardTypeId",model.CardTypeId.ToString()},
            {"CardNo",model.CardNo},
            {"CardValidDate",model.CardValidDate.ToString()},
            {"CardSendCity",model.CardSendCity},
            {"Sex",model.Sex.ToString()},
            {"BirthDay",model.BirthDay.ToString()},
            {"BirthCity",model.BirthCity},
            {"Phone",model.Phone},
            {"Email",model.Email},
            {"Fax",model.Fax},
            {"FixPhone",model.FixPhone},
            {"Address",model.Address},
            {"Zip",model.Zip},
            };
            return dic;
        }
    }
}
