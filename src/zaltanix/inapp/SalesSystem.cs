/*
 * Purchase finds the sku through the sale's in_app id, first in the dynamic model and then in the
 * static one. It hands a CallPurchaseSale as the claim to InAppSystem.PayAndClaim, so the user and
 * dynamic model the claim answers are loaded before onSuccess runs.
 */
using System;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inapp;
using zaltanix.idlechoco;
using Zenject;

namespace zaltanix.inapp
{
    /// <summary>
    /// Buys sales (through the sale's in-app) and keeps the sales warehouse in step with the dynamic model.
    /// </summary>
    public class SalesSystem : ISalesSystem
    {
        [Inject] private CallFactory _callFactory;
        [Inject] private InAppSystem _inAppSystem;
        [Inject] private GameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;

        public void Purchase(string saleId, Action<CallPurchaseSale> onSuccess, Action onFail)
        {
            CallPurchaseSale call = _callFactory.Create<CallPurchaseSale>();
            call.saleId = saleId;
            string sku = _gameStaticModel.GetInApp(_gameDynamicModel.GetSale(saleId).in_app).sku;
            _inAppSystem.PayAndClaim(sku, call, result =>
            {
                // Cancelled payments, failed payments and failed claims all reach onFail, with no
                // reason given.
                if (result == CallInApp.ePurchaseResult.COMPLETED)
                    onSuccess(call);
                else
                    onFail();
            });
        }

        public void RefreshWarehouses()
        {
            // All the work is done by the dynamic model.
            _gameDynamicModel.RefreshWarehouses();
        }
    }
}
