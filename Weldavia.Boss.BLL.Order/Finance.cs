/*
 * Records money movements against orders and keeps the per-order cost rows and status columns in
 * step with them. Each public method first inserts a record row (Order_Balances through
 * AddBalance, or Order_ChargeOrders, Order_ChargePays or Order_Bills directly). It then runs one
 * parameterised SQL batch on the cost tables, all on the caller's transaction. Every public method
 * commits that transaction itself on success, so the caller must not commit it again. Errors come
 * back as a message string: null means success, otherwise it holds the lookup error or the caught
 * exception's message.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using Library.Common;
using Library.Bll;

namespace Weldavia.Boss.BLL.Order {
    public static class Finance {
        /// <summary>
        /// 团款支付，更新订单总金额，收款结算情况
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="orderId">订单编号</param>
        /// <param name="fromType">付款方类型 1:客户 2:供应商</param>
        /// <param name="payType">订单款类型 1:全款 2:订金</param>
        /// <param name="amount">支付金额</param>
        /// <returns>返回NULL正确，否则为错误信息</returns>
        public static string Pay( IDbTransaction transaction, int orderId, int fromType, int payType, decimal amount ) {
            string msg = "";

            #region 更新收款结算金额

            // The balance record is written first. If the order is missing or the insert fails,
            // the message is returned at once; on an insert failure AddBalance has already rolled
            // the transaction back.
            msg = AddBalance( transaction, (int)BalanceType.Pay, orderId,fromType,payType,amount);
            if (!string.IsNullOrEmpty(msg)) {
                return msg;
            }

            #endregion

            #region 更新订单金额状态

            // The cost update and the status update go into one command, so the IF EXISTS tests
            // read the PayAmount that was just raised.
            StringBuilder sb = new StringBuilder();
            if ( fromType == (int)BalanceFromType.Customer ) {
                // Full payment moves pay, total and remaining amounts together. FinanceStatusId
                // then becomes 10 if PayAmount exceeds CurrentAmount, 9 if they are equal, and 8
                // otherwise. Example: CurrentAmount 1000 and PayAmount 600; paying 400 gives 1000
                // and status 9, while paying 500 gives 1100 and status 10.
                if (payType == (int)OrderFinanceType.All) {
                    sb.Append("UPDATE Order_CustomerCosts SET PayAmount=PayAmount+@Amount,TotalAmount=TotalAmount+@Amount,LeftAmount=LeftAmount-@Amount WHERE OrderId=@OrderId ");
                    sb.Append("IF EXISTS(SELECT 1 FROM Order_CustomerCosts WHERE PayAmount>CurrentAmount AND OrderId=@OrderId) ");
                    sb.Append("UPDATE Order_Orders SET FinanceStatusId=10 WHERE Id=@OrderId ");
                    sb.Append("ELSE IF EXISTS(SELECT 1 FROM Order_CustomerCosts WHERE PayAmount=CurrentAmount AND OrderId=@OrderId) ");
                    sb.Append("UPDATE Order_Orders SET FinanceStatusId=9 WHERE Id=@OrderId ");
                    sb.Append("ELSE UPDATE Order_Orders SET FinanceStatusId=8 WHERE Id=@OrderId");
                } else {
                    // Any other payType is booked as a deposit: PayDeposit, TotalAmount and
                    // ReturnAmount rise, and FinanceStatusId is not touched.
                    sb.Append("UPDATE Order_CustomerCosts SET PayDeposit=PayDeposit+@Amount,TotalAmount=TotalAmount+@Amount,ReturnAmount=ReturnAmount+@Amount WHERE OrderId=@OrderId");
                }
                
            } else {
                // Any fromType other than BalanceFromType.Customer takes this supplier path, and
                // payType is not consulted here.
                sb.Append("UPDATE Order_SupplierCosts SET PayAmount=PayAmount+@Amount,TotalAmount=TotalAmount+@Amount,LeftAmount=LeftAmount-@Amount WHERE OrderId=@OrderId ");
                // With >=, an exact payment and an overpayment both give BalanceStatusId 17, and
                // any shortfall gives 16. Example: CurrentAmount 500 and PayAmount 300; paying 200
                // reaches 500 and gives 17.
                sb.Append("IF EXISTS(SELECT 1 FROM Order_SupplierCosts WHERE PayAmount>=CurrentAmount AND OrderId=@OrderId) ");
                sb.Append("UPDATE Order_Orders SET BalanceStatusId=17 WHERE Id=@OrderId ");
                sb.Append("ELSE UPDATE Order_Orders SET BalanceStatusId=16 WHERE Id=@OrderId");
            }
            // Amount is bound as a decimal, and OrderId as its string form typed DbType.Int32.
            ParameterInfo[] parameters = new ParameterInfo[] {
                new ParameterInfo("OrderId",DbType.Int32,orderId.ToString()),
                new ParameterInfo("Amount",DbType.Decimal,amount)
            };
            try {
                CommonBLL.ExecuteSQL4NonQuery( transaction, sb.ToString(), parameters );
                // Commit ends the caller's transaction here. An exception from the batch or from
                // the commit becomes the returned message instead of propagating.
                transaction.Commit();
            } catch (Exception err) {
                msg = err.Message;
            }

            #endregion
            
            return msg;
        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="orderId">订单编号</param>
        /// <param name="toType">退款方类型 1:客户 2:供应商</param>
        /// <param name="payType">订单款类型 1:全款 2:订金</param>
        /// <param name="amount">支付金额</param>
        /// <returns>返回NULL正确，否则为错误信息</returns>
        public static string Return( IDbTransaction transaction, int orderId, int toType, int payType, decimal amount ) {
            string msg = "";

            #region 更新收款结算金额

            // Writes the same balance record as Pay, but typed BalanceType.Return, with toType
            // stored as the aim type.
            msg = AddBalance( transaction, (int)BalanceType.Return, orderId, toType, payType, amount );
            if ( !string.IsNullOrEmpty( msg ) ) {
                return msg;
            }

            #endregion

            #region 更新团款状态

            // Only customer refunds update cost columns; for any other toType only the balance
            // record is written and committed.
            if ( toType == (int)BalanceFromType.Customer ) {
                // A refund adds to HaveReturn and lowers TotalAmount, leaving PayAmount,
                // LeftAmount and FinanceStatusId as they are. Example: TotalAmount 1000 and a 200
                // refund give 800.
                string sql = "UPDATE Order_CustomerCosts SET HaveReturn=HaveReturn+@Amount,TotalAmount=TotalAmount-@Amount WHERE OrderId=@OrderId";
                ParameterInfo[] parameters = new ParameterInfo[] {
                new ParameterInfo("OrderId",DbType.Int32,orderId.ToString()),
                new ParameterInfo("Amount",DbType.Decimal,amount)
            };
                try {
                    CommonBLL.ExecuteSQL4NonQuery( transaction, sql, parameters );
                    transaction.Commit();
                } catch ( Exception err ) {
                    msg = err.Message;
                }

                return msg;
            }

            #endregion

            // Non-customer refunds still commit, so the balance record inserted above is kept.
            transaction.Commit();
            return msg;
        }

        /// <summary>
        /// 转团订单收款/退款处理
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="fromOrderId">转出订单编号</param>
        /// <param name="toOrderId">转入订单编号</param>
        /// <param name="chargeType">转团类型 1:转入 2:转出</param>
        /// <param name="forType">款项来源 1:收退款 2:应收应付</param>
        /// <param name="amount">金额</param>
        /// <returns>返回Null正确，否则返回错误信息</returns>
        public static string ChargeOrder( IDbTransaction transaction, int fromOrderId, int toOrderId, int chargeType, int forType, decimal amount ) {
            //获取转出,转入团订单信息
            Order fromOrder = OrderPersistence.Order.GetModel( fromOrderId );
            // Both orders must exist before anything is written, so these early returns leave the
            // transaction untouched.
            if ( fromOrder == null ) {
                return string.Format( "不存在编号为 {0} 的订单！", fromOrderId.ToString() );
            }
            Order toOrder = OrderPersistence.Order.GetModel( toOrderId );
            if ( toOrder == null ) {
                return string.Format( "不存在编号为 {0} 的订单！", toOrderId.ToString() );
            }

            #region 添加转团记录

            // The transfer record stores both order ids and their parent group ids, taken from the
            // loaded models, with every value converted to a string.
            Dictionary<string,object> dict = new Dictionary<string,object>();
            dict.Add( "FromOrderId", fromOrderId.ToString() );
            dict.Add( "FromParentOrderId", fromOrder.ParentId.ToString() );
            dict.Add( "ToOrderId", toOrderId.ToString() );
            dict.Add( "ToParentOrderId", toOrder.ParentId.ToString() );
            dict.Add( "ChargeTypeId", chargeType.ToString() );
            dict.Add( "ForTypeId", forType.ToString() );
            dict.Add( "Amount", amount.ToString() );
            string msg = null;
            try {
                CommonBLL.Add( transaction, "Order_ChargeOrders",dict );
            } catch ( Exception err ) {
                // An insert failure rolls back and stops before any cost changes.
                msg = err.Message;
                // Rolling back here ends the transaction, so the cost batch below is never
                // reached.
                transaction.Rollback();
            }

            if ( !string.IsNullOrEmpty( msg ) ) {
                return msg;
            }
            #endregion

            #region 更新订单团款状态

            StringBuilder sb = new StringBuilder();
            // For CollectionCharge, the source order gives up the amount as a refund (HaveReturn
            // up, TotalAmount down) and the target order receives it. Any other chargeType only
            // credits the target's supplier cost row and leaves the source order alone.
            if ( chargeType == (int)ChargeOrderType.CollectionCharge ) {
                sb.Append("UPDATE Order_CustomerCosts SET HaveReturn=HaveReturn+@Amount,TotalAmount=TotalAmount-@Amount WHERE OrderId=@FromOrderId ");
                // When forType equals BalanceFromType.Customer, the target is credited like a full
                // payment, also counted in ChargeReturn, with Pay's 10/9/8 FinanceStatusId rule.
                // Otherwise it is credited like a deposit, with no status change.
                if ( forType == (int)BalanceFromType.Customer ) {
                    sb.Append( "UPDATE Order_CustomerCosts SET PayAmount=PayAmount+@Amount,TotalAmount=TotalAmount+@Amount,ChargeReturn=ChargeReturn+@Amount WHERE OrderId=@ToOrderId " );
                    sb.Append( "IF EXISTS(SELECT 1 FROM Order_CustomerCosts WHERE PayAmount>CurrentAmount AND OrderId=@ToOrderId) " );
                    sb.Append( "UPDATE Order_Orders SET FinanceStatusId=10 WHERE Id=@ToOrderId " );
                    sb.Append( "ELSE IF EXISTS(SELECT 1 FROM Order_CustomerCosts WHERE PayAmount=CurrentAmount AND OrderId=@ToOrderId) " );
                    sb.Append( "UPDATE Order_Orders SET FinanceStatusId=9 WHERE Id=@ToOrderId " );
                    sb.Append( "ELSE UPDATE Order_Orders SET FinanceStatusId=8 WHERE Id=@ToOrderId" );
                }else{
                    sb.Append("UPDATE Order_CustomerCosts SET PayDeposit=PayDeposit+@Amount,TotalAmount=TotalAmount+@Amount,ReturnAmount=ReturnAmount+@Amount WHERE OrderId=@ToOrderId");
                }
            }else{
                // ChargeDueAmount tracks the transferred part on its own, while PayAmount and
                // TotalAmount rise and LeftAmount falls by the same amount.
                sb.Append("UPDATE Order_SupplierCosts SET ChargeDueAmount=ChargeDueAmount+@Amount,PayAmount=PayAmount+@Amount,TotalAmount=TotalAmount+@Amount,LeftAmount=LeftAmount-@Amount WHERE OrderId=@ToOrderId");
            }

            // FromOrderId is bound on every path, even when the chosen batch does not reference
            // it.
            ParameterInfo[] parameters = new ParameterInfo[] {
                new ParameterInfo("FromOrderId",DbType.Int32,fromOrderId.ToString()),
                new ParameterInfo("ToOrderId",DbType.Int32,toOrderId.ToString()),
                new ParameterInfo("Amount",DbType.Decimal,amount)
            };
            try {
                CommonBLL.ExecuteSQL4NonQuery( transaction, sb.ToString(), parameters );
                transaction.Commit();
            } catch ( Exception err ) {
                msg = err.Message;
            }

            #endregion

            return msg;
        }

        /// <summary>
        /// 转团订单预收款预付款
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="orderId">订单编号</param>
        /// <param name="chargeType">预收/预付 1:预收 2:预付</param>
        /// <param name="forType">款项类型 1:占位 2:预付</param>
        /// <param name="amount">金额</param>
        /// <returns>返回Null正确，否则返回错误信息</returns>
        public static string ChargePay( IDbTransaction transaction, int orderId, int chargeType, int forType, string payNo, decimal amount ) {
            // The lookup is needed only for the parent id written into the record row; a missing
            // order returns before the transaction is used.
            Order order = OrderPersistence.Order.GetModel( orderId );
            if ( order == null ) {
                return string.Format( "不存在编号为 {0} 的订单！", orderId.ToString() );
            }

            #region 添加转团记录

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add( "OrderId", orderId.ToString() );
            dict.Add( "ParentOrderId", order.ParentId.ToString() );
            dict.Add( "ChargeTypeId", chargeType.ToString() );
            dict.Add( "ForTypeId", forType.ToString() );
            // payNo goes into the record as given, not converted like the other values.
            dict.Add( "PayNo", payNo );
            dict.Add( "Amount", amount.ToString() );
            string msg = null;
            try {
                CommonBLL.Add( transaction, "Order_ChargePays", dict );
            } catch ( Exception err ) {
                msg = err.Message;
                transaction.Rollback();
            }

            if ( !string.IsNullOrEmpty( msg ) ) {
                return msg;
            }

            #endregion

            #region 预收账款预付款

            string targetColumn;
            // targetColumn can only be one of two fixed names, so the formatted SQL never contains
            // caller text. ChargePayType.Charge selects ChargeOccupy, and every other chargeType
            // selects ChargeImprest.
            if (chargeType==(int)ChargePayType.Charge){
                targetColumn="ChargeOccupy";
            }else{
                targetColumn="ChargeImprest";
            }
            StringBuilder sb = new StringBuilder();
            // Raises TotalAmount, PayAmount and the chosen column by the amount and lowers
            // LeftAmount by it. Example: LeftAmount 500 and an amount of 200 leave 300.
            sb.AppendFormat( "UPDATE Order_SupplierCosts SET TotalAmount=TotalAmount+@Amount,PayAmount=PayAmount+@Amount,{0}={0}+@Amount,LeftAmount=LeftAmount-@Amount WHERE OrderId=@OrderId", targetColumn );

            ParameterInfo[] parameters = new ParameterInfo[] {
                new ParameterInfo("OrderId",DbType.Int32,orderId.ToString()),
                new ParameterInfo("Amount",DbType.Decimal,amount)
            };
            try {
                CommonBLL.ExecuteSQL4NonQuery( transaction, sb.ToString(), parameters );
                transaction.Commit();
            } catch ( Exception err ) {
                msg = err.Message;
                // Rolling back here also discards the Order_ChargePays row inserted above, so
                // record and cost row stay consistent.
                transaction.Rollback();
            }

            #endregion

            return msg;
        }

        /// <summary>
        /// 客户收票或供应商开票
        /// </summary>
        /// <param name="transaction">事务</param>
        /// <param name="orderId">订单编号</param>
        /// <param name="forType">款项类型 1:客户 2:供应商</param>
        /// <param name="amount">金额</param>
        /// <returns>返回Null正确，否则返回错误信息</returns>
        public static string Bill( IDbTransaction transaction, int orderId, int forType,decimal amount ) {
            Order order = OrderPersistence.Order.GetModel( orderId );
            if ( order == null ) {
                return string.Format( "不存在编号为 {0} 的订单！", orderId.ToString() );
            }

            #region 添加开票/收票记录

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add( "OrderId", orderId.ToString() );
            dict.Add( "ParentOrderId", order.ParentId.ToString() );
            dict.Add( "ForTypeId", forType.ToString() );
            dict.Add( "Amount", amount.ToString() );
            string msg = null;
            try {
                // Inserts the invoice record first; if it fails, nothing below runs.
                CommonBLL.Add( transaction, "Order_Bills", dict );
            } catch ( Exception err ) {
                msg = err.Message;
                transaction.Rollback();
            }

            if ( !string.IsNullOrEmpty( msg ) ) {
                return msg;
            }

            #endregion

            #region 应收应付发票金额

            // Customer and supplier invoices both update the cost row of the order itself.
            string table = "Order_CustomerCosts";
            // Any forType above BalanceFromType.Customer selects the supplier table, and Customer
            // itself or any lower value keeps the customer table.
            if ( forType > (int)BalanceFromType.Customer ) {
                table = "Order_SupplierCosts";
            }
            // The table name is one of two constants. PayBill rises and LeftBill falls by the
            // amount; for example, LeftBill 800 and an amount of 300 give 500.
            string sql = string.Format( "UPDATE {0} SET PayBill=PayBill+@Amount,LeftBill=LeftBill-@Amount WHERE OrderId=@OrderId",table);
            ParameterInfo[] parameters = new ParameterInfo[] {
                new ParameterInfo("Amount",DbType.Decimal,amount),
                new ParameterInfo("OrderId",DbType.Int32,orderId.ToString())
            };
            try {
                CommonBLL.ExecuteSQL4NonQuery( transaction, sql, parameters );
                transaction.Commit();
            } catch ( Exception err ) {
                msg = err.Message;
                // Rolling back also removes the Order_Bills row, so no invoice record survives
                // without its amount update.
                transaction.Rollback();
            }

            #endregion

            return msg;
        }

        /// <summary>
        /// Inserts one Order_Balances row for a payment or refund, copying the order's parent id,
        /// and returns null on success. A missing order returns a message without touching the
        /// transaction. An insert failure rolls the transaction back before returning the exception
        /// message, so callers must stop on any non-empty result.
        /// </summary>
        private static string AddBalance( IDbTransaction transaction, int balanceType, int orderId, int aimType, int payType, decimal amount ) {

            Order order = OrderPersistence.Order.GetModel( orderId );
            if ( order == null ) {
                return string.Format("不存在编号为 {0} 的订单！",orderId.ToString());
            }

            Dictionary<string,object> dict = new Dictionary<string,object>();
            dict.Add( "OrderId", orderId.ToString() );
            dict.Add( "ParentOrderId", order.ParentId.ToString() );
            dict.Add( "BalanceTypeId", balanceType.ToString());
            dict.Add("AimTypeId",aimType.ToString());
            dict.Add("PayTypeId",payType.ToString());
            dict.Add("Amount",amount.ToString());
            string msg = null;
            try {
                CommonBLL.Add( transaction, "Order_Balances", dict);
            } catch ( Exception err ) {
                msg = err.Message;
                transaction.Rollback();
            }
            return msg;
        }
	}
}
