namespace Weldavia.Boss.BLL.Order
{
    /// <summary>
    /// 订单类型
    /// </summary>
    public enum Category
    {
        /// <summary>
        /// 普通动态包
        /// </summary>
        Dynamic = 1,

        /// <summary>
        /// 跟团游
        /// </summary>
        Tour = 1142,

        /// <summary>
        /// 自由行
        /// </summary>
        Free = 1143,

        /// <summary>
        /// 单订
        /// </summary>
        Ticket = 1144,

        /// <summary>
        /// 机票
        /// </summary>
        Air = 1145,

        /// <summary>
        /// 酒店
        /// </summary>
        Hotel = 1146,

        /// <summary>
        /// 签证
        /// </summary>
        Visa = 1147,

        /// <summary>
        /// 地中海
        /// </summary>
        Clubmed = 1148,

        /// <summary>
        /// 邮轮
        /// </summary>
        Cruise = 1149,

        /// <summary>
        /// 零星小项
        /// </summary>
        Item = 1150,

        /// <summary>
        /// 地接社
        /// </summary>
        Local = 1151,

        /// <summary>
        /// 渠道
        /// </summary>
        Company = 1152,

        /// <summary>
        /// 岛屿
        /// </summary>
        Island = 1153,

        /// <summary>
        /// 车
        /// </summary>
        Car = 1154,

        /// <summary>
        /// 保险
        /// </summary>
        Insurance = 1155
    }

    /// <summary>
    /// 订单状态枚举
    /// </summary>
    public enum OrderStatus
    {
        /// <summary>
        /// 计调状态
        /// </summary>
        Activity = 1,
        /// <summary>
        /// 财务状态
        /// </summary>
        Finance = 2,
        /// <summary>
        /// 合同状态
        /// </summary>
        Contract = 3,
        /// <summary>
        /// 订单对账状态
        /// </summary>
        Balance = 4,
        /// <summary>
        /// 供应商状态
        /// </summary>
        Supplier = 5,
    }

    /// <summary>
    /// 计调环节状态
    /// </summary>
    public enum ActivityStatus
    {
        /// <summary>
        /// 待定
        /// </summary>
        Wait = 1,
        /// <summary>
        /// 计调中
        /// </summary>
        Dealing = 2,
        /// <summary>
        /// 全退
        /// </summary>
        Full = 3,
        /// <summary>
        /// 确认
        /// </summary>
        Ensure = 4,
        /// <summary>
        /// 正常
        /// </summary>
        OK = 5,
        /// <summary>
        /// 取消
        /// </summary>
        Cancel = 6,
    }

    /// <summary>
    /// 财务环节状态
    /// </summary>
    public enum FinaceStatus
    {
        /// <summary>
        /// 未付款
        /// </summary>
        NotPay = 7,
        /// <summary>
        /// 部分付款
        /// </summary>
        PartPay = 8,
        /// <summary>
        /// 全部付款
        /// </summary>
        AllPay = 9,
        /// <summary>
        /// 超额付款
        /// </summary>
        OverPay = 10,
    }

    /// <summary>
    /// 合同状态
    /// </summary>
    public enum ContractStatus
    {
        /// <summary>
        /// 没有签约
        /// </summary>
        NotSign = 11,
        /// <summary>
        /// 正在签约
        /// </summary>
        Sign = 12,
        /// <summary>
        /// 已签约
        /// </summary>
        Signed = 13,
    }

    /// <summary>
    /// 结算状态
    /// </summary>
    public enum BalanceStatus
    {
        /// <summary>
        /// 未结算
        /// </summary>
        NotBalance = 14,
        /// <summary>
        /// 已结算
        /// </summary>
        Balance = 15,
        /// <summary>
        /// 未全部结算
        /// </summary>
        PartBalance = 16,
        /// <summary>
        /// 完成结算
        /// </summary>
        Balanced = 17,
    }

    /// <summary>
    /// 是否下单
    /// </summary>
    public enum SupplierStatus
    {
        /// <summary>
        /// 否
        /// </summary>
        False = 18,
        /// <summary>
        /// 是
        /// </summary>
        True = 19,
    }

    /// <summary>
    /// 收款结算类型
    /// </summary>
    public enum BalanceType
    {
        /// <summary>
        /// 支付
        /// </summary>
        Pay = 1,
        /// <summary>
        /// 退款
        /// </summary>
        Return = 2,
    }

    /// <summary>
    /// 付款方类型
    /// </summary>
    public enum BalanceFromType
    {
        /// <summary>
        /// 客户
        /// </summary>
        Customer = 1,
    }

    /// <summary>
    /// 订单款类型
    /// </summary>
    public enum OrderFinanceType
    {
        /// <summary>
        /// 全款
        /// </summary>
        All = 1,
    }

    /// <summary>
    /// 转团款项来源
    /// </summary>
    public enum ChargeOrderType
    {
        /// <summary>
        /// 收退款
        /// </summary>
        CollectionCharge = 1,
    }

    /// <summary>
    /// 预收/预付
    /// </summary>
    public enum ChargePayType
    {
        /// <summary>
        /// 预收
        /// </summary>
        Charge = 1,
    }
}
