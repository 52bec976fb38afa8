/*
 * Reads data-dictionary items from the Sys_IBDDs table through CommonBLL and hands them back as
 * dictionaries or strings. GetList builds a parameterized query on the class, and adds a parent
 * filter and a validity filter only when they are given; rows come back ordered by SortOrder.
 * GetDictionary joins one item to its Sys_IBClasses row so that the class's ValueNo names label
 * the item's Value1 to Value4 columns. GetValue and GetValues work on that dictionary, while
 * GetNameById reads only Name by Id.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Text;using System.Data;using Library.Common;namespace Library.Bll{public static class IbddBLL{private const string
_TableName_IBClass="Sys_IBClasses";private const string _Columns_IBClass=
"Id,No,Name,Description,ValueNo1,ValueName1,ValueNo2,ValueName2,ValueNo3,ValueName3,ValueNo4,ValueName4,IsValid";private const string _TableName_IBDD="Sys_IBDDs";private const string _Columns_IBDD=
"Id,No,Name,Description,ParentId,ClassId,Value1,Value2,Value3,Value4,IsValid";public static List<Dictionary<string,object>>GetList(int classId,int?parentId,bool?isValid){StringBuilder
sb=new StringBuilder();sb.Append("SELECT Id,No,Name,Description,ParentId,Value1,Value2,Value3,Value4,SortOrder,Remark ");sb.Append("FROM Sys_IBDDs WHERE ClassId=@ClassId");List<ParameterInfo>
ps=new List<ParameterInfo>();ps.Add(new ParameterInfo("ClassId",DbType.Int32,classId.ToString()));if(parentId.HasValue){sb.Append(" AND ParentId=@ParentId");ps.Add(new ParameterInfo("ParentId",DbType.Int32,
parentId.Value.ToString()));}if(isValid.HasValue){sb.Append(" AND IsValid=@IsValid");ps.Add(new ParameterInfo("IsValid",DbType.Boolean,isValid.Value));}sb.Append(" ORDER BY SortOrder");using(IDataReader
dr=CommonBLL.ExecuteSQL4Reader(sb.ToString(),ps.ToArray())){return ConvertHelper.ReaderToDictionaryList(dr);}}public static Dictionary<string,object>GetDictionary(int id){StringBuilder sb=new StringBuilder();sb.Append("SELECT a.Id,a.No,a.Name,a.Description,a.ParentId,ClassId,a.Value1,a.Value2,a.Value3,a.Value4,");sb.Append("b.ValueNo1,b.ValueNo2,b.ValueNo3,b.ValueNo4 FROM Sys_IBDDs a INNER JOIN Sys_IBClasses b ON b.Id=a.ClassId WHERE a.Id=@Id");ParameterInfo p=new ParameterInfo("Id",DbType.Int32,id.ToString());using(IDataReader dr=CommonBLL.ExecuteSQL4Reader(sb.ToString(),new ParameterInfo[]{p})){if(!dr.Read()){return
null;}Dictionary<string,object> val=new Dictionary<string,object>(StringComparer.OrdinalIgnoreCase);val.Add("Id",id.ToString());val.Add("No",dr["No"]);val.Add("Name",dr["Name"]);val.Add("Description",dr["Description"]);
// Only value slots whose class ValueNo is non-empty get an entry, keyed by that name. For example,
// ValueNo1 "Color" with the other three empty gives a single "Color" entry holding Value1. Keys
// are case-insensitive, and Add throws if a name repeats an earlier key.
val.Add("ParentId",dr["ParentId"]);val.Add("ClassId",dr["ClassId"]);for(int i=1;i<5;i++){string no=dr["ValueNo"+i.ToString()].ToString();if(!string.IsNullOrEmpty(no)){val.Add(no,dr["Value"+i.ToString()]);}}
// Returns null when no row has this id or the class names no such value; lookup ignores case, and
// a database null comes back as an empty string.
dr.Close();return val;}}public static string GetValue(int id,string valueNo){Dictionary<string,object>dic=GetDictionary(id);if(dic==null){return null;}if(dic.ContainsKey(valueNo)){return dic[valueNo].ToString();}
// Removing the six fixed keys leaves only the named value slots, whose values are returned as
// strings.
return null;}public static string[]GetValues(int id){Dictionary<string,object>dic=GetDictionary(id);if(dic==null){return null;}string[]keys={"Id","No","Name","Description","ParentId","ClassId"};foreach(string
k in keys){dic.Remove(k);}List<string>vals=new List<string>();foreach(string valueNo in dic.Keys){vals.Add(dic[valueNo].ToString());}return vals.ToArray();}public static string GetNameById(int id){string val=
null;List<ConditionInfo>cs=new List<ConditionInfo>();cs.Add(new ConditionInfo("Id",CompareType.Equal,id.ToString()));using(IDataReader dr=CommonBLL.GetReader(_TableName_IBDD,"Name",null,cs)){if(dr.Read())
{val=dr["Name"].ToString();}dr.Close();}return val;}}}
