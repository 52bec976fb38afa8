/*
 * Tour task handler whose Assign ignores its arguments and returns an empty string.
 */
using System.Data;
using Library.Bll;
using Library.Common;

namespace Weldavia.Boss.BLL.Order {

    public class TourDeal : IDeal {

        public string Assign(IDbTransaction transaction, Task task, string sign) {
			return string.Empty;
        }
    }
}
