/*
 * Holds one order's profit, fee, tax, profit-rate and company-cost figures, together with the
 * order and group numbers they belong to. The class only carries values.
 */
namespace Weldavia.Boss.BLL.Order {
    public class BalanceCost {
        public int Id { get; set; }
        public int OrderId { get; set; }            //行程编号
        public int ParentOrderId {get;set;}         //团号
        public decimal GrossProfit { get; set; }    //收入大毛利
        public decimal HandingCharge { get; set; }  //经手费(团款返点)
        public decimal TaxAmount { get; set; }      //税费
        public decimal GrossProfitRate { get; set; }//毛利率
        public decimal CompanyCost { get; set; }    //公司成本
    }
}
