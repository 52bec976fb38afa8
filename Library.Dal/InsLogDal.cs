/*
 * Writes one operation log entry by passing the user name, IP address, category, operation and
 * content to a stored procedure.
 */
using System.Data;
using System.Data.SqlClient;
using Library.DBUtility;
using Library.Common;

namespace Library.Dal
{
    public class InsLogDal
    {
        public static int InsertLog(string userName, string VarIpaddress, string bigclass, string operate, string Content)
        {
            // The parameters are bound by name, so their order does not matter to the procedure,
            // but @Result must stay last because the next line finds it by index.
            SqlParameter[] _params = { 
                                        new SqlParameter("@bigclass", bigclass),                                     
                                        new SqlParameter("@Content", Content),
                                        new SqlParameter("@operate", operate),
                                        new SqlParameter("@userName",userName),
                                        new SqlParameter("@ipaddress", VarIpaddress), 
                                        new SqlParameter("@Result",SqlDbType.SmallInt)
                                    };
            // @Result is set to Output, but its value is never read here.
            _params[_params.Length - 1].Direction = ParameterDirection.Output;
            // The caller gets SqlHelper's return value, not the @Result output.
            return SqlHelper.ExecuteNonQuery(CommandType.StoredProcedure, "Sys_IBsysOperateLogInsert", _params);
        }
    }
}
