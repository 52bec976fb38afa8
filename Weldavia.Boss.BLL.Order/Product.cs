using System.Collections.Generic;

namespace Weldavia.Boss.BLL.Order {

    /// <summary>
    /// 产品（机票、酒店、车票等）
    /// </summary>
    public class Product {

        /// <summary>
        /// Row key. OrderId and ParentOrderId link the product to its order and that order's
        /// parent. ExtendData holds extra attributes and is null until assigned.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// OrderId
        /// </summary>
        public int OrderId { get; set; }
         
        /// <summary>
        /// 父OrderId
        /// </summary> 
        public int ParentOrderId { get; set; }

        /// <summary>
        /// 产品分类标识
        /// </summary>
        public int CategoryId { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 产品标识
        /// </summary>
        public int ProductTypeId { get; set; }       

        /// <summary>
        /// 客户名称
        /// </summary>
        public string NameCustomer { get; set; }

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string NameSupplier { get; set; }     

        /// <summary>
        /// 成本价
        /// </summary>
        public decimal FootPrice { get; set; }

        /// <summary>
        /// 加收
        /// </summary>
        public decimal AddPrice { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int Quantity { get; set; } 

        /// <summary>
        /// 供应商标识
        /// </summary>
        public int SupplierId { get; set; } 

        /// <summary>
        /// 额外属性
        /// </summary>
        public Dictionary<string, object> ExtendData { get; set; }

    }
}
