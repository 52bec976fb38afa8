/*
 * Chooses the task handler and the order implementation for a category; each call returns a new
 * instance.
 */
namespace Weldavia.Boss.BLL.Order {
    /// <summary>
    /// 工作流工厂
    /// </summary>
    public class Workflow {   
        
        /// <summary>
        /// 任务类图过程工厂
        /// </summary>
        /// <param name="category">分类</param>
        /// <returns>IDeal</returns>
        public static IDeal TaskFactory(Category category) {
            switch (category) {
                case Category.Dynamic: return new DynamicDeal();
                case Category.Tour: return new TourDeal();
                // Any other category, Free included, gets DynamicDeal.
                default: return new DynamicDeal();
            }
        }

        /// <summary>
        /// 订单（意向单）工厂
        /// </summary>
        /// <param name="category">分类</param>
        /// <returns>IntentOrder</returns>
        public static IntentOrder OrderFactory(Category category) {
            switch (category) {
                case Category.Dynamic: return new DynamicOrder();
                case Category.Tour: return new TourOrder();
                case Category.Free: return new FreeOrder();
                // Unlisted categories fall back to TourOrder, unlike TaskFactory, which falls back
                // to DynamicDeal.
                default: return new TourOrder();
            }
        }
    }
}
