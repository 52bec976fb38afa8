using System.Collections.Generic;
using System.Data;
using System.Linq;
using Library.Bll;
using Library.Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Library.Tests
{
    public class CommonBllTests
    {
        private static List<Dictionary<string, object>> AuditRows(string table)
        {
            return CommonBLL.GetList(Database.Default, "Sys_IBsysOperateLogs", "*", "Id",
                new List<ConditionInfo> { new ConditionInfo("bigclass", CompareType.Equal, table) });
        }

        [Fact]
        public void GenericDataJob()
        {
            using (new WebContext())
            {
                int id = CommonBLL.Add("Sys_IBRoles", new Dictionary<string, object> { { "Name", "Guide" } });
                Assert.True(id > 0);
                var model = CommonBLL.GetModel("Sys_IBRoles", "Id,Name,CreateUserId,IsValid", id);
                Assert.Equal("Guide", model["Name"]);
                Assert.Equal(7, model["CreateUserId"]);
                Assert.Equal(true, model["IsValid"]);
                Assert.True(CommonBLL.Exists("Sys_IBRoles", new List<ConditionInfo> { new ConditionInfo("Name", CompareType.Equal, "Guide") }));

                Assert.Equal(1, CommonBLL.Update("Sys_IBRoles", new Dictionary<string, object> { { "Name", "Leader" } }, "Id=" + id));
                Assert.Equal("Leader", CommonBLL.GetModel("Sys_IBRoles", "Name", id)["name"]);

                Assert.Equal(1, CommonBLL.Delete("Sys_IBRoles", "Id=" + id));
                Assert.Equal(false, CommonBLL.GetModel("Sys_IBRoles", "IsValid", id)["IsValid"]);

                var audit = AuditRows("Sys_IBRoles");
                Assert.Equal(new[] { "添加", "修改", "修改" }, audit.Select(r => r["operate"]).ToArray());
                Assert.All(audit, r => Assert.Equal("7", r["userName"]));
                Assert.All(audit, r => Assert.Equal("127.0.0.1", r["ipaddress"]));
            }
        }
    }
}
