using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Library.Bll;
using Library.Bll.Sys;
using Library.Common;
using Library.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Library.Tests
{
    public class CommonBllTests
    {
        /// <summary>
        /// Returns the audit rows whose bigclass is the given table, ordered by Id, so a test can
        /// check which writes were logged and in what order.
        /// </summary>
        internal static List<Dictionary<string, object>> AuditRows(string table)
        {
            return CommonBLL.GetList(Database.Default, "Sys_IBsysOperateLogs", "*", "Id",
                new List<ConditionInfo> { new ConditionInfo("bigclass", CompareType.Equal, table) });
        }

        private static List<ConditionInfo> Where(string field, CompareType compareType, object value)
        {
            return new List<ConditionInfo> { new ConditionInfo(field, compareType, value) };
        }

        [Fact]
        public void GenericDataJob()
        {
            using (new WebContext())
            {
                // Add fills the creator columns itself: the model read back has CreateUserId 7 and
                // IsValid true, though neither was passed.
                int id = CommonBLL.Add("Sys_IBRoles", new Dictionary<string, object> { { "Name", "Guide" } });
                Assert.True(id > 0);
                var model = CommonBLL.GetModel("Sys_IBRoles", "Id,Name,CreateUserId,IsValid", id);
                Assert.Equal("Guide", model["Name"]);
                Assert.Equal(7, model["CreateUserId"]);
                Assert.Equal(true, model["IsValid"]);
                Assert.True(CommonBLL.Exists("Sys_IBRoles", Where("Name", CompareType.Equal, "Guide")));

                Assert.Equal(1, CommonBLL.Update("Sys_IBRoles", new Dictionary<string, object> { { "Name", "Leader" } }, "Id=" + id));
                // The field is read as name rather than Name, so the returned dictionary matches
                // keys without regard to case.
                Assert.Equal("Leader", CommonBLL.GetModel("Sys_IBRoles", "Name", id)["name"]);

                // Delete keeps the row and sets IsValid to false, which is why the following
                // GetModel still finds it.
                Assert.Equal(1, CommonBLL.Delete("Sys_IBRoles", "Id=" + id));
                Assert.Equal(false, CommonBLL.GetModel("Sys_IBRoles", "IsValid", id)["IsValid"]);

                var audit = AuditRows("Sys_IBRoles");
                // Three entries are expected, and the delete is logged with the same operate text
                // as the update.
                Assert.Equal(new[] { "添加", "修改", "修改" }, audit.Select(r => r["operate"]).ToArray());
                Assert.All(audit, r => Assert.Equal("7", r["userName"]));
                Assert.All(audit, r => Assert.Equal("127.0.0.1", r["ipaddress"]));
                // The logged SQL shows the columns Add inserts besides Name.
                Assert.StartsWith("SQL:INSERT INTO Sys_IBRoles(CreateDate,[Name],[CreateUserId],[CreateLoginId])", (string)audit[0]["Content"]);
            }
        }

        [Fact]
        public void ConditionListsCoverEveryCompareType()
        {
            using (new WebContext())
            {
                var rows = new[] { "Beijing", "Shanghai", "Shenzhen", "Hangzhou" }
                    .Select(n => new Dictionary<string, object> { { "Name", n } }).ToList();
                // The list overload returns the number of rows inserted. It also writes the
                // stamped CreateUserId back into each dictionary, as the string 7.
                Assert.Equal(4, CommonBLL.Add(Database.Db1, "Base_AirType", rows));
                Assert.All(rows, r => Assert.Equal("7", r["CreateUserId"]));
                // A null where string means no condition, so MIN(Id) gives the first of the four
                // new ids.
                int first = Convert.ToInt32(CommonBLL.GetModel("Base_AirType", "MIN(Id) AS Id", (string)null)["Id"]);

                Func<CompareType, object, string[]> names = (type, value) =>
                    CommonBLL.GetList("Base_AirType", "Name", "Id", Where("Name", type, value)).Select(r => (string)r["Name"]).ToArray();
                // The numbers below hold while these four rows are the table's only ones, with ids
                // first to first+3. For offset 1: > leaves 2 rows, >= leaves 3, < leaves 1 and <=
                // leaves 2.
                Func<CompareType, int, int> count = (type, offset) =>
                    CommonBLL.GetList("Base_AirType", "Id", "Id", Where("Id", type, (first + offset).ToString())).Count;

                Assert.Equal(new[] { "Shanghai" }, names(CompareType.Equal, "Shanghai"));
                Assert.Equal(3, names(CompareType.NotEqual, "Shanghai").Length);
                Assert.Equal(2, count(CompareType.GreaterThan, 1));
                Assert.Equal(3, count(CompareType.GreaterThanEqual, 1));
                Assert.Equal(1, count(CompareType.LessThan, 1));
                Assert.Equal(2, count(CompareType.LessThanEqual, 1));
                Assert.Equal(new[] { "Shanghai", "Shenzhen" }, names(CompareType.StartsWith, "Sh"));
                Assert.Equal(new[] { "Beijing" }, names(CompareType.EndsWith, "jing"));
                // Contains with an picks Shanghai and Hangzhou but not Shenzhen.
                Assert.Equal(new[] { "Shanghai", "Hangzhou" }, names(CompareType.Contains, "an"));

                // The last two arguments are a group number and a position within the group. The
                // expected rows show group 1 acting as "starts with B or ends with zhou", combined
                // with group 2's IsValid true.
                var orGroups = new List<ConditionInfo>
                {
                    new ConditionInfo(true, "Name", CompareType.StartsWith, "B", 1, 0),
                    new ConditionInfo(false, "Name", CompareType.EndsWith, "zhou", 1, 1),
                    new ConditionInfo(true, "IsValid", CompareType.Equal, true, 2, 0),
                };
                Assert.Equal(new[] { "Beijing", "Hangzhou" }, CommonBLL.GetList("Base_AirType", "Name", "Id", orGroups).Select(r => r["Name"]));

                // Grouping by IsValid yields one row that counts all four rows, so they share one
                // IsValid value.
                using (IDataReader reader = CommonBLL.GetReader(Database.Db1, "Base_AirType", "COUNT(*) AS N,IsValid", null, "IsValid", "Name<>'x'"))
                {
                    Assert.True(reader.Read());
                    Assert.Equal(4, reader["N"]);
                }
                // A where string that matches nothing makes GetModel return null and Exists return
                // false.
                Assert.Null(CommonBLL.GetModel("Base_AirType", "Name", "Name='Nowhere'"));
                Assert.False(CommonBLL.Exists(Database.Db1, "Base_AirType", "Name='Nowhere'"));
            }
        }

        [Fact]
        public void PagedListGivesThePageAndBothCounts()
        {
            using (new WebContext())
            {
                CommonBLL.Add("Sys_IBDepartments", Enumerable.Range(1, 5)
                    .Select(i => new Dictionary<string, object> { { "Name", "Dept" + i }, { "pId", "90" } }).ToList());
                // The five rows sorted by Name descending run Dept5 to Dept1. With two per page,
                // page 2 holds Dept3 and Dept2, and 5/2 rounded up gives 3 pages.
                var paged = CommonBLL.GetPagedList("Sys_IBDepartments", "Id,Name", "Name DESC", "pId=90", new PagedInfo { PageIndex = 2, PageSize = 2 });
                Assert.Equal(5, paged.PagedInfo.RecordCount);
                Assert.Equal(3, paged.PagedInfo.PageCount);
                Assert.Equal(new[] { "Dept3", "Dept2" }, paged.Result.Tables[0].Rows.Cast<DataRow>().Select(r => r["Name"]));
            }
        }

        [Fact]
        public void UpdatesByKeyColumnsConditionsAndSetValid()
        {
            using (new WebContext())
            {
                int a = CommonBLL.Add("Sys_WebSite", new Dictionary<string, object> { { "WebSiteName", "a" }, { "WebSiteSate", "0" } });
                int b = CommonBLL.Add("Sys_WebSite", new Dictionary<string, object> { { "WebSiteName", "b" }, { "WebSiteSate", "0" } });

                // The string array names the key columns: Id goes into the WHERE clause and the
                // other entries are set.
                Assert.Equal(1, CommonBLL.Update("Sys_WebSite", new Dictionary<string, object> { { "Id", a.ToString() }, { "WebSiteSate", "1" } }, new[] { "Id" }));
                Assert.Equal(1, CommonBLL.Update("Sys_WebSite", new Dictionary<string, object> { { "WebSiteName", "bb" } }, Where("Id", CompareType.Equal, b.ToString())));
                // The update stamps UpdateUserId with the context user, 7.
                Assert.Equal(7, CommonBLL.GetModel("Sys_WebSite", "UpdateUserId", b)["UpdateUserId"]);
                Assert.Equal(new[] { "bb" }, SelectTableBLL.getWebSites().Where(r => (int)r["id"] == b).Select(r => r["name"]));

                // SetValid takes a comma-separated id list and returns the number of rows changed.
                Assert.Equal(2, CommonBLL.SetValid("Sys_WebSite", a + "," + b, false));
                Assert.False(CommonBLL.Exists("Sys_WebSite", "IsValid=1 AND Id IN (" + a + "," + b + ")"));
                Assert.Equal(1, CommonBLL.Delete("Sys_WebSite", Where("Id", CompareType.Equal, a.ToString())));
                // An update given no key columns is refused with a plain Exception.
                Assert.Throws<Exception>(() => CommonBLL.Update("Sys_WebSite", new Dictionary<string, object> { { "WebSiteName", "c" } }, new string[0]));
                // The failure for a non-numeric WebSiteSate comes from the server as SqlException.
                Assert.Throws<System.Data.SqlClient.SqlException>(() => CommonBLL.Update("Sys_WebSite", new Dictionary<string, object> { { "WebSiteSate", "abc" } }, "Id=" + a));
            }
        }

        [Fact]
        public void TransactionsCommitAndRollBack()
        {
            using (new WebContext())
            {
                int kept;
                IDbConnection connection;
                // Calls that take the transaction run on its connection and see its uncommitted
                // rows, as the Exists and GetModel checks show.
                using (IDbTransaction transaction = CommonBLL.BeginTransaction())
                {
                    connection = transaction.Connection;
                    kept = CommonBLL.Add(transaction, "Supp_Unit", new Dictionary<string, object> { { "CompanyName", "Kept" } });
                    Assert.True(CommonBLL.Exists(transaction, "Supp_Unit", "CompanyName='Kept'"));
                    Assert.Equal(1, CommonBLL.Update(transaction, "Supp_Unit", new Dictionary<string, object> { { "Id", kept.ToString() }, { "ShortName", "K" } }, new[] { "Id" }));
                    Assert.Equal("K", CommonBLL.GetModel(transaction, "Supp_Unit", "ShortName", kept)["ShortName"]);
                    transaction.Commit();
                }
                // After commit, disposing the transaction leaves its connection closed.
                Assert.Equal(ConnectionState.Closed, connection.State);
                using (IDbTransaction transaction = CommonBLL.BeginTransaction(Database.Db1))
                {
                    // Rollback undoes the insert, the delete and the raw update: Lost is absent,
                    // and Kept still has ShortName K and IsValid true.
                    CommonBLL.Add(transaction, "Supp_Unit", new List<Dictionary<string, object>> { new Dictionary<string, object> { { "CompanyName", "Lost" } } });
                    CommonBLL.Delete(transaction, "Supp_Unit", "Id=" + kept);
                    // ParameterInfo names leave out the @ used in the SQL, and values are passed
                    // as strings with a DbType.
                    Assert.Equal(1, CommonBLL.ExecuteSQL4NonQuery(transaction, "UPDATE Supp_Unit SET ShortName=@S WHERE Id=@Id",
                        new ParameterInfo("S", DbType.String, "L"), new ParameterInfo("Id", DbType.Int32, kept.ToString())));
                    transaction.Rollback();
                }
                Assert.False(CommonBLL.Exists("Supp_Unit", "CompanyName='Lost'"));
                Assert.Equal(new[] { "Kept" }, SelectTableBLL.getCompanyList().Select(r => r["name"]));
                var kept2 = CommonBLL.GetModel("Supp_Unit", "ShortName,IsValid", kept);
                Assert.Equal("K", kept2["ShortName"]);
                Assert.Equal(true, kept2["IsValid"]);
                // Four audit entries are expected for Supp_Unit, although only the first
                // transaction committed.
                Assert.Equal(4, AuditRows("Supp_Unit").Count);
            }
        }

        [Fact]
        public void ProceduresSqlAndCatalogue()
        {
            using (new WebContext())
            {
                var result = new ParameterInfo("Result", DbType.Int16, null, ParameterDirection.Output);
                // The procedure writes an audit row with bigclass Manual, and the call itself is
                // logged under the procedure name with operate NonQuery.
                Assert.Equal(1, CommonBLL.ExecuteSp4NonQuery(Database.Default, "Sys_IBsysOperateLogInsert",
                    new ParameterInfo("bigclass", DbType.String, "Manual"), new ParameterInfo("Content", DbType.String, "c"),
                    new ParameterInfo("operate", DbType.String, "o"), new ParameterInfo("userName", DbType.String, "u"),
                    new ParameterInfo("ipaddress", DbType.String, "1.1.1.1"), result));
                Assert.Equal(1, Convert.ToInt32(result.Value));
                Assert.Single(AuditRows("Manual"));
                Assert.Contains(AuditRows("Sys_IBsysOperateLogInsert"), r => (string)r["operate"] == "NonQuery");

                var pageCount = new ParameterInfo("PageCount", DbType.Int32, null, ParameterDirection.Output);
                var recordCount = new ParameterInfo("RecordCount", DbType.Int32, null, ParameterDirection.Output);
                // GroupId 2 holds four seeded statuses. Page 1 of size 3 returns ids 7, 8 and 9,
                // and four rows over pages of 3 give a page count of 2.
                var paging = new[] { new ParameterInfo("TableName", DbType.String, "Order_Status"), new ParameterInfo("SelectFields", DbType.String, "Id,Name"),
                    new ParameterInfo("SortFields", DbType.String, "Id"), new ParameterInfo("SqlWhere", DbType.String, "GroupId=2"),
                    new ParameterInfo("PageIndex", DbType.Int32, "1"), new ParameterInfo("PageSize", DbType.Int32, "3") };
                DataSet statuses = CommonBLL.ExecuteSp4Dataset(Database.BOSSDATABASE, "GetPagedResult", paging.Concat(new[] { pageCount, recordCount }).ToArray());
                Assert.Equal(new object[] { 7, 8, 9 }, statuses.Tables[0].Rows.Cast<DataRow>().Select(r => r["Id"]));
                Assert.Equal(2, Convert.ToInt32(pageCount.Value));
                Assert.Equal(4, Convert.ToInt32(recordCount.Value));
                // A fresh RecordCount parameter proves that the reader call filled it. In ADO.NET,
                // output values of a data reader can be read only after the reader is closed, so
                // the check comes after the using block.
                var readCount = new ParameterInfo("RecordCount", DbType.Int32, null, ParameterDirection.Output);
                using (IDataReader reader = CommonBLL.ExecuteSp4Reader(Database.BOSSDATABASE, "GetPagedResult", paging.Concat(new[] { pageCount, readCount }).ToArray()))
                {
                    Assert.True(reader.Read());
                }
                Assert.Equal(4, Convert.ToInt32(readCount.Value));

                // These totals rest on seeded data: 19 statuses, three of them in group 3.
                Assert.Equal(19, Convert.ToInt32(CommonBLL.ExecuteSQL4Scalar("SELECT COUNT(*) FROM Order_Status")));
                Assert.Equal(3, CommonBLL.ExecuteSQL4Dataset("SELECT Id FROM Order_Status WHERE GroupId=@G", new ParameterInfo("G", DbType.Int32, "3")).Tables[0].Rows.Count);
                Assert.Throws<System.Data.SqlClient.SqlException>(() => CommonBLL.ExecuteSp4Scalar("No_Such_Procedure"));

                Assert.True(CommonBLL.IsTableExists(Database.Db1, "Order_Orders"));
                Assert.False(CommonBLL.IsTableExists(Database.Db1, "Order_Nothing"));
                // Each column comes back as a dictionary, with the name under No and the SQL type
                // under DataType, in table order.
                var columns = CommonBLL.GetTableColumns(Database.Db1, "Order_Status");
                Assert.Equal(new[] { "Id", "Name", "GroupId" }, columns.Take(3).Select(c => c["No"]));
                Assert.Equal(new[] { "int", "nvarchar", "int" }, columns.Take(3).Select(c => c["DataType"]));
            }
        }
    }

    public class LookupTests
    {
        [Fact]
        public void IbddLookupJob()
        {
            using (new WebContext())
            {
                // ValueNo1 and ValueNo3 name the Value1 and Value3 slots of this class's items.
                // ValueNo2 is left unset.
                int classId = CommonBLL.Add("Sys_IBClasses", new Dictionary<string, object> { { "Name", "Airport" }, { "ValueNo1", "Code" }, { "ValueNo3", "City" } });
                int id = CommonBLL.Add("Sys_IBDDs", new Dictionary<string, object>
                    { { "No", "PEK" }, { "Name", "Capital" }, { "ClassId", classId.ToString() }, { "Value1", "PEK" }, { "Value2", "x" }, { "Value3", "Beijing" }, { "SortOrder", "1" } });

                Assert.Equal(new[] { "Capital" }, IbddBLL.GetList(classId, null, true).Select(r => r["Name"]));
                Assert.Empty(IbddBLL.GetList(classId, 5, null));
                var dictionary = IbddBLL.GetDictionary(id);
                // GetDictionary maps each slot name to the item's value, read here through the
                // lower-case key code. Value2 has no name and so no entry.
                Assert.Equal("PEK", dictionary["code"]);
                Assert.False(dictionary.ContainsKey("Value2"));
                Assert.Equal("Beijing", IbddBLL.GetValue(id, "City"));
                Assert.Null(IbddBLL.GetValue(id, "Terminal"));
                Assert.Null(IbddBLL.GetDictionary(id + 1000));
                // GetValues returns only the named slots in slot order, so the x in Value2 is left
                // out.
                Assert.Equal(new[] { "PEK", "Beijing" }, IbddBLL.GetValues(id));
                Assert.Equal("Capital", IbddBLL.GetNameById(id));
                Assert.Null(IbddBLL.GetNameById(id + 1000));
            }
        }

        [Fact]
        public void SelectTableJob()
        {
            using (new WebContext())
            {
                Assert.Equal("护照", SelectTableBLL.getNameById("Id", "2", "Sys_IBDDs", "Name"));
                // A value containing quotes matches no row and yields an empty string rather than
                // some other row.
                Assert.Equal("", SelectTableBLL.getNameById("Name", "x' OR '1'='1", "Sys_IBDDs", "Name"));
                // Each comma-separated id is looked up, and the names are joined with the given
                // separator.
                Assert.Equal("身份证|护照", SelectTableBLL.getNameByArr("1,2", "Id", "Sys_IBDDs", "Name", "|"));
                Assert.Equal("b,c", SelectTableBLL.getNameByArr("1,x", new[] { "c", "b" }));
                Assert.Equal(new[] { "身份证", "护照" }, SelectTableBLL.getProType(8042).Select(r => r["name"]));

                int root = CommonBLL.Add("Base_ProTree", new Dictionary<string, object> { { "Name", "Asia" }, { "pId", "0" } });
                CommonBLL.Add("Base_ProTree", new List<Dictionary<string, object>>
                {
                    new Dictionary<string, object> { { "Name", "Japan" }, { "pId", root.ToString() } },
                    new Dictionary<string, object> { { "Name", "Korea" }, { "pId", root.ToString() } },
                });
                // getChildBypId returns the rows whose pId is the given id. getChildDt joins their
                // Name values with commas and gives an empty string when there are none.
                Assert.Equal(new[] { "Japan", "Korea" }, SelectTableBLL.getChildBypId(root.ToString(), "Base_ProTree").Select(r => r["Name"]));
                Assert.Equal("Japan,Korea", SelectTableBLL.getChildDt("Base_ProTree", root.ToString(), "Name"));
                Assert.Equal("", SelectTableBLL.getChildDt("Base_ProTree", "-1", "Name"));
                Assert.Equal(new[] { "Asia", "Japan", "Korea" }, SelectTableBLL.getPro("Name").Select(r => r["name"]));

                CommonBLL.Add("Sys_autoColumn", new List<Dictionary<string, object>>
                {
                    new Dictionary<string, object> { { "File", "O'Hare.xls" }, { "Name", "second" }, { "order", "2" } },
                    new Dictionary<string, object> { { "File", "O'Hare.xls" }, { "Name", "first" }, { "order", "1" } },
                });
                // Rows come back ordered by their order value, and the apostrophe in the file name
                // still matches.
                Assert.Equal(new[] { "first", "second" }, SelectTableBLL.getColumnByFile("O'Hare.xls").Select(r => r["Name"]));

                // Theme_Type is written to the OfflineWebsite database, which getThemeType reads.
                CommonBLL.Add(Database.OfflineWebsite, "Theme_Type", new Dictionary<string, object> { { "Title", "Island" } });
                Assert.Equal(new[] { "Island" }, SelectTableBLL.getThemeType().Select(r => r["name"]));
                Assert.Empty(SelectTableBLL.getProSeries("1", ""));
            }
        }

        [Fact]
        public void SysRowsBecomeDictionaries()
        {
            DataTable table = CommonBLL.ExecuteSQL4Dataset("SELECT * FROM Sys_IBDDs WHERE ClassId=8007 ORDER BY SortOrder").Tables[0];
            var items = SysBLL.GetIBDDsList(table);
            Assert.Equal(new object[] { "成人", "儿童" }, items.Select(i => i["Name"]));
            // DBNull values are copied into the dictionaries unchanged, not turned into null.
            Assert.Equal(DBNull.Value, items[0]["Value1"]);
            // GetMenuList rejects a Sys_IBDDs table with ArgumentException.
            Assert.Throws<ArgumentException>(() => SysBLL.GetMenuList(table));
        }
    }
}
