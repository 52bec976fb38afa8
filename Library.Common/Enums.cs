/*
 * Declares the plain data types shared by the data layer. ParameterInfo carries the name, value,
 * size, type and direction of one command parameter, Database names the connection strings to
 * choose from, and CompareType lists the comparison kinds that ConditionInfo uses. The
 * ParameterInfo constructors chain, each adding one setting on top of a shorter overload, so every
 * constructor except the parameterless one sets Name.
 */
namespace Library.Common
{
    #region SQL参数

    /// <summary>
    /// SQL参数类
    /// </summary>
    public class ParameterInfo
    {
        /// <summary>
        /// 参数名
        /// </summary>
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// 参数值
        /// </summary>
        public object Value
        {
            get;
            set;
        }
        /// <summary>
        /// 参数长度
        /// </summary>
        public int Size
        {
            get;
            set;
        }
        /// <summary>
        /// 参数类型
        /// </summary>
        public System.Data.DbType DbType
        {
            get;
            set;
        }
        /// <summary>
        /// 参数方向类型:输入、输出、输入输出
        /// </summary>
        public System.Data.ParameterDirection Direction
        {
            get;
            set;
        }

        /// <summary>
        /// Leaves every property at its default: Name and Value are null, Size is 0, and DbType is
        /// 0, which is DbType.AnsiString.
        /// </summary>
        public ParameterInfo() { }

        public ParameterInfo(string name)
        {
            this.Name = name;
        }

        public ParameterInfo(string name, System.Data.DbType dbType)
            : this(name)
        {
            this.DbType = dbType;
        }

        public ParameterInfo(string name, System.Data.DbType dbType, int size)
            : this(name, dbType)
        {
            this.Size = size;
        }

        public ParameterInfo(string name, System.Data.DbType dbType, int size, object value)
            : this(name, dbType, size)
        {
            this.Value = value;
        }

        /// <summary>
        /// Same as the four-argument form but without a size, so Size stays 0.
        /// </summary>
        public ParameterInfo(string name, System.Data.DbType dbType, object value)
            : this(name, dbType)
        {
            this.Value = value;
        }

        /// <summary>
        /// Direction is applied last, after the chain has set name, type, size and value.
        /// </summary>
        public ParameterInfo(string name, System.Data.DbType dbType, int size, object value, System.Data.ParameterDirection direction)
            : this(name, dbType, size, value)
        {
            this.Direction = direction;
        }

        public ParameterInfo(string name, System.Data.DbType dbType, object value, System.Data.ParameterDirection direction)
            : this(name, dbType, value)
        {
            this.Direction = direction;
        }
    }
    #endregion

    /// <summary>
    /// 数据库连接字符串枚举值
    /// </summary>
    public enum Database
    {
        /// <summary>
        /// Default is listed first, so it is the value 0, which is what an unset Database field
        /// holds.
        /// </summary>
        Default,
        BossMember,
        Info,
        Web,
        Special,
        WebDigData,
        Order,
        Hotel,
        Db1,
        OfflineWebsite,
        BOSSDATABASE,
        WeldaVia_Boss_Order
    }

    /// <summary>
    /// 查询条件操作类型
    /// </summary>
    public enum CompareType
    {
        /// <summary>
        /// Equal comes first, so an unset CompareType means an equality test.
        /// </summary>
        Equal,
        NotEqual,
        GreaterThan,
        GreaterThanEqual,
        LessThan,
        LessThanEqual,
        StartsWith,
        EndsWith,
        Contains
    }
}
