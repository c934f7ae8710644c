using System;
using StoreStandIn;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inapp;
using zaltanix.idlechoco;
using zaltanix.json;
using Zenject;

namespace zaltanix.inapp
{
    /// <summary>
    /// Buys in-apps: the app store takes the payment, then the server gives what was bought.
    /// </summary>
    public class InAppSystem
    {
        [Inject] private CallFactory _callFactory;
        [Inject] private IJsonSystem _jsonSystem;
        [Inject] private UserController _userController;
        [Inject(Id = "localplayer")] private UserModel _userModel;
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;

        /// <summary>
        /// onFinished gets the call with its result (a CallInApp.ePurchaseResult). origin (the screen the purchase
        /// started from) is for analytics, which this build has none of.
        /// </summary>
        public void Purchase(InAppStaticModel inApp, string origin, Action<CallInApp> onFinished)
        {
            CallInApp call = _callFactory.Create<CallInApp>();
            call.inApp = inApp.id;
            PayAndClaim(inApp.sku, call, result =>
            {
                call.result = (int)result;
                onFinished(call);
            });
        }

        /// <summary>
        /// Pays the sku in the app store; when paid, makes the claim and takes the user and dynamic model it answers.
        /// </summary>
        public void PayAndClaim(string sku, CallClaimInapp claim, Action<CallInApp.ePurchaseResult> onFinished)
        {
            AppStore.Purchase(sku, payment =>
            {
                if (payment != AppStorePurchaseResult.Paid)
                {
                    onFinished(payment == AppStorePurchaseResult.Cancelled
                        ? CallInApp.ePurchaseResult.CANCELED
                        : CallInApp.ePurchaseResult.ERROR);
                    return;
                }
                claim.Call(reply =>
                {
                    _jsonSystem.PopulateObject(claim.user.ToString(), _userModel);
                    _jsonSystem.PopulateObject(claim.game_dynamic.ToString(), _gameDynamicModel);
                    _userController.Show(_userModel);
                    onFinished(CallInApp.ePurchaseResult.COMPLETED);
                }, reply => onFinished(CallInApp.ePurchaseResult.ERROR));
            });
        }
    }
}
