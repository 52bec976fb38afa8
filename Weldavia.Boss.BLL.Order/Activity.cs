/*
 * Data holder for a workflow activity definition; IntentOrder.CreateTasks picks the ones whose
 * CategoryId matches the order and whose SortOrder is 1, and passes their Id values to
 * Flow.AddTasks.
 */
using Library.Bll;
using Library.Common;


namespace Weldavia.Boss.BLL.Order
{
    public class Activity
    {
        public int Id { get; set; }
        public string No { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int CategoryId { get; set; }
        public int SortOrder { get; set; }
        public int ViewId { get; set; }

        /// <summary>
        /// 是否能被激活
        /// </summary>
        public bool CanActive { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Summary { get; set; }


    }
}
