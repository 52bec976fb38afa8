/*
 * Turns stored ids into display names and loads id/name row lists from lookup tables, mostly by
 * building a where clause and passing it to CommonBLL.GetModel or CommonBLL.GetList. Single-value
 * lookups double any single quote in the value before placing it inside quotes. The getNameByArr
 * overloads split a comma list and join one result per piece, either from a database lookup or
 * from a string array. Most list methods filter on isValid = 1 and alias the display column as
 * "name", and ArrToList builds that same id/name shape from an array in memory. Every member is
 * static and no state is shared.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Library.Common;
using Library.Dal;

namespace Library.Bll
{
    public class SelectTableBLL
    {
        /// <summary>
        /// Builds "table.idColumn = 'value'", so tableName "Sys_IBUsers", id "id" and Val "O'B"
        /// give Sys_IBUsers.id = 'O''B'. The row is read under the lower-cased selectColumn, and ""
        /// is returned when GetModel returns null.
        /// </summary>
        public static string getNameById(string id, string Val, string tableName, string selectColumn)
        {
            string strWhere = string.Format("{0}.{1} = '{2}'", tableName, id, Val == null ? null : Val.Replace("'", "''"));
            Dictionary<string, object> dictionary = CommonBLL.GetModel(tableName, selectColumn, strWhere);
            if (dictionary != null)
                return dictionary[selectColumn.ToLower()].ToString();
            return "";
        }
        /// <summary>
        /// Same lookup, but the int is cast to the Database enum and passed to CommonBLL.GetModel
        /// along with the query.
        /// </summary>
        public static string getNameById(int database, string id, string Val, string tableName, string selectColumn)
        {
            string strWhere = string.Format("{0}.{1} = '{2}'", tableName, id, Val == null ? null : Val.Replace("'", "''"));
            Dictionary<string, object> dictionary = CommonBLL.GetModel((Database)database, tableName, selectColumn, strWhere);
            if (dictionary != null)
                return dictionary[selectColumn.ToLower()].ToString();
            return "";
        }

        public static string getNameByArr(string arrs, string id, string tableName, string selectColumn)
        {
            string str = "";
            // Each piece is looked up on its own, including empty pieces, so the output keeps one
            // entry per input position: "3,5" could give "A,B".
            foreach (string s in arrs.Split(','))
            {
                string val = getNameById(id, s, tableName, selectColumn);
                str += val + ",";
            }
            return Utils.ClearLastChar(str);
        }

        public static string getNameByArr(string arrs, string id, string tableName, string selectColumn, string split)
        {
            string str = "";
            foreach (string s in arrs.Split(','))
            {
                string val = getNameById(id, s, tableName, selectColumn);
                str += val + split;
            }
            // Exactly split.Length characters are cut, and this is always possible because Split
            // returns at least one piece, so str always ends with one separator. With split " / ",
            // "1,2" gives "A / B".
            return str.Substring(0, str.Length - split.Length);
        }

        public static string getNameByArr(string arrs, string[] arr)
        {
            string str = "";
            foreach (string s in arrs.Split(','))
            {
                // Each piece is parsed as an array index, with 0 passed to StrToInt as its
                // fallback, so this pairs with lists built by ArrToList, whose ids are the same
                // positions.
                string val = arr[Utils.StrToInt(s, 0)];
                str += val + ",";
            }
            return Utils.ClearLastChar(str);
        }

        public static string getNameByArr(string arrs, string[] arr, string split)
        {
            string str = "";
            foreach (string s in arrs.Split(','))
            {
                string val =  arr[Utils.StrToInt(s,0)];
                str += val + split;
            }
            return str.Substring(0, str.Length - split.Length);
        }

        /// <summary>
        /// The caller's name argument picks which Supp_Unit column is returned under the alias
        /// "name".
        /// </summary>
        public static List<Dictionary<string, object>> getSupplierList(string name)
        {
            string strWhere = string.Format("isValid=1");
            return CommonBLL.GetList("Supp_Unit", "id," + name + " as name", "id", strWhere);
        }
        public static List<Dictionary<string, object>> getCompanyList()
        {
            return CommonBLL.GetList("supp_unit", "ID as id,CompanyName as name", "id", "");
        }

        public static List<Dictionary<string, object>> getProType(int type)
        {
            // type is an int, so it is written into the clause as a number, and rows with an empty
            // name are left out.
            string strWhere = string.Format("[ClassID]={0} and name <> '' and [IsValid] = 1", type);
            return CommonBLL.GetList("Sys_IBDDs", "id as id,[name] as name", "id", strWhere);
        }

        public static List<Dictionary<string, object>> getUsers()
        {
            return CommonBLL.GetList("Sys_IBUsers", "id,realname as name", "id", "realname <> ''");
        }

        public static List<Dictionary<string, object>> getWebSites()
        {
            return CommonBLL.GetList("Sys_WebSite", "id,webSiteName as name", "id", "WebSiteSate = 0");
        }

        /// <summary>
        /// An empty string skips that filter, and other values go through StrToInt; d "2" with b ""
        /// gives "isvalid = 1 and desttype=2".
        /// </summary>
        public static List<Dictionary<string, object>> getProSeries(string  d,string b)
        {
            string strWhere = "isvalid = 1";
            if(d!="")
                strWhere += " and desttype=" + Utils.StrToInt(d, 0);
            if (b != "")
                strWhere += " and busitype=" + Utils.StrToInt(b, 0);

            return CommonBLL.GetList("Base_ProSeries", "id,ProSeriesName as name", "id", strWhere);
        }

        /// <summary>
        /// Special labels come from the same Sys_IBDDs rows as getProType, selected by classId.
        /// </summary>
        public static List<Dictionary<string, object>> getDestSpecialLabel(int classId)
        {
            return getProType(classId);
        }

        public static List<Dictionary<string, object>> getAirs(string name)
        {
            string strWhere = string.Format("isValid=1");
            return CommonBLL.GetList("Base_AirType", "id," + name + " as name", "id", strWhere);
        }

        public static List<Dictionary<string, object>> getRoleName(string name)
        {
            string strWhere = string.Format("isValid=1");
            return CommonBLL.GetList("Sys_IBRoles", "id," + name + " as name", "id", strWhere);
        }

        public static List<Dictionary<string, object>> getDepartName(string name)
        {
            string strWhere = string.Format("isValid=1");
            return CommonBLL.GetList("Sys_IBDepartments", "id," + name + " as name", "id", strWhere);
        }

        public static List<Dictionary<string, object>> getPro(string name)
        {
            string strWhere = string.Format("isValid=1");
            return CommonBLL.GetList("Base_ProTree", "id," + name + " as name", "id", strWhere);
        }

        public static List<Dictionary<string, object>> getDest()
        {
            string strWhere = string.Format("isValid=1");
            return CommonBLL.GetList("Dest_Destination", "id,destinationName as name", "id", strWhere);
        }

        public static List<Dictionary<string, object>> getIBClass(string name)
        {
            string strWhere = string.Format("isValid=1");
            return CommonBLL.GetList("Sys_IBClasses", "id," + name + " as name", "id", strWhere);
        }


        public static List<Dictionary<string, object>> getClubmed()
        {
            string strWhere = string.Format("isValid=1");
            return CommonBLL.GetList("Clubmed_ResortInfo", "id,ResortName as name", "id", strWhere);
        }

        public static List<Dictionary<string, object>> getOilTan()
        {
            string strWhere = string.Format("isValid=1");
            return CommonBLL.GetList("OilTan_Info", "id,OilTanName as name", "id", strWhere);
        }

        public static List<Dictionary<string, object>> getThemeType()
        {
            string strWhere = string.Format("isValid=1");
            // Unlike the other lists, this one reads from the Database.OfflineWebsite connection.
            return CommonBLL.GetList(Database.OfflineWebsite,"Theme_Type", "id,title as name", "id", strWhere);
        }

        /// <summary>
        /// 根据父id获得子项
        /// </summary>
        public static List<Dictionary<string, object>> getChildBypId(string ids, string tableName)
        {
            // Returns every column of the matching child rows, and the empty order argument gives
            // no sort column.
            string strWhere = string.Format("isValid = 1 and pId = '{0}'", ids == null ? null : ids.Replace("'", "''"));
            return CommonBLL.GetList(tableName, "*", string.Empty,strWhere);
        }

        /// <summary>
        /// Each id is the item's position in arr, so {"A","","C"} gives ids 0 and 2, matching the
        /// indexes that getNameByArr(arrs, arr) reads.
        /// </summary>
        public static List<Dictionary<string, object>> ArrToList(string[] arr)
        {
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            int i = 0;
            foreach (string item in arr)
            {
                if (item != "")
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("id", i);
                    dic.Add("name", item);
                    list.Add(dic);
                }

                // The counter moves forward for skipped empty entries too; if it moved only on
                // added items, ids would stop matching array positions.
                ++i;
            }
            return list;
        }

        public static string getChildDt(string name, string pId, string column)
        {
            // Calls the full overload with an empty typecolumn, so only the isvalid and pid
            // filters apply.
            return getChildDt(name, pId, "", "", column);
        }

        public static string getChildDt(string name, string pId,string typecolumn,string val, string column)
        {
            string names = "";
            // pId is forced to an int, so the clause holds a number and is never quoted.
            string strWhere = "isvalid = 1 and pid=" + Utils.StrToInt(pId, 0);
            if(typecolumn != "")
                strWhere += string.Format(" and {0}={1}",typecolumn,Utils.StrToInt(val,0) );
            // Rows come back ordered by id, so the joined names follow id order.
            List<Dictionary<string, object>> rows = CommonBLL.GetList(name, "*", "id", strWhere);
            foreach (var row in rows)
            {
                names += row[column.ToLower()] + ",";
            }
            // The trailing comma is removed only when at least one row was appended, and no rows
            // gives "".
            if (rows.Count > 0)
            {
                names = Utils.ClearLastChar(names);
            }

            return names;
        }

        public static List<Dictionary<string, object>> getColumnByFile(string file)
        {
            // file passes through Utils.ChkSQL before it is quoted into the clause, and the
            // columns are sorted by the [order] field.
            return CommonBLL.GetList("Sys_autoColumn", "*", "[order]", "isValid = 1 and [File] ='" + Utils.ChkSQL(file) + "'");
        }
    }
}
