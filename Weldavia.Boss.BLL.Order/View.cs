namespace Weldavia.Boss.BLL.Order
{
    /// <summary>
    /// 视图
    /// </summary>
    public class View
    {
        /// <summary>
        /// 视图ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 视图分类ID
        /// </summary>
        public int CategoryId { get; set; }

        /// <summary>
        /// 编辑Url
        /// </summary>
        public string EditUrl { get; set; }

        /// <summary>
        /// 查看Url
        /// </summary>
        public string ViewUrl { get; set; }
    }
}
