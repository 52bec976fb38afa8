/*
 * Copies each DataTable row into a dictionary under a fixed set of keys, one dictionary per row in
 * row order; an empty table gives an empty list. Both methods write the row id under the lowercase
 * key "id". GetIBDDsList reads the column as "id" and GetMenuList reads it as "Id".
 */
using System;using System.Collections.Generic;using System.Linq;using System.Text;using System.Data;using Library.Dal;using Library.Common;namespace Library.Bll.Sys{public static class SysBLL{public static
List<Dictionary<string,object>>GetIBDDsList(DataTable dt){List<Dictionary<string,object>>val=new List<Dictionary<string,object>>();Dictionary<string,object>item;foreach(DataRow row in dt.Rows){item=new
Dictionary<string,object>();item["id"]=row["id"];item["No"]=row["No"];item["Name"]=row["Name"];item["Description"]=row["Description"];item["ParentId"]=row["ParentId"];item["ClassId"]=row["ClassId"];
// Reading a column the table lacks throws, and database nulls are copied as DBNull.Value, not
// null.
item["Value1"]=row["Value1"];item["Value2"]=row["Value2"];item["Value3"]=row["Value3"];item["Value4"]=row["Value4"];item["SortOrder"]=row["SortOrder"];item["IsValid"]=row["IsValid"];val.Add(item);
}return val;}public static List<Dictionary<string,object>>GetMenuList(DataTable dt){List<Dictionary<string,object>> val=new List<Dictionary<string,object>>();Dictionary<string,object>item;foreach(DataRow
row in dt.Rows){item=new Dictionary<string,object>();item["id"]=row["Id"];item["No"]=row["No"];item["Name"]=row["Name"];item["Description"]=row["Description"];item["ParentId"]=row["ParentId"];item["DefaultUrl"]=
row["DefaultUrl"];item["SortOrder"]=row["SortOrder"];item["IsValid"]=row["IsValid"];val.Add(item);}return val;}}}
