/*
 * Order variant whose AddParams ignores the transaction and returns an empty string.
 */
using System.Data;

namespace Weldavia.Boss.BLL.Order {

    internal class DynamicOrder : IntentOrder {

        public override string AddParams(IDbTransaction transaction) {
            return string.Empty;
        }

    }
}
