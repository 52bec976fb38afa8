/*
 * Carries one costed item of an order: its name, type id and type name, amount, note and ticket
 * number, tied to an order and its group. The class holds data only.
 */
namespace Weldavia.Boss.BLL.Order {
    public class Mortgage {
        public int Id { get; set; }
        public int OrderId { get; set; }        //行程编号
        public int ParentOrderId { get; set; }  //团号
        public string Name { get; set; }        //项目名称
        public int MortgageTypeId { get; set; } //项目类型
        public string MortgageTypeName { get; set; } //项目类型名称
        public decimal Amount { get; set; }     //项目金额
        public string Summary { get; set; }     //备注
        public string TicketNo { get; set; }    //票证编号
    }
}
