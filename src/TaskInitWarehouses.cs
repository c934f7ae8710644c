/*
 * Initializes the player's dynamic model and subscribes so that a successful gacha call or a
 * refresh event rebuilds its warehouses. It then refreshes the sales warehouses once and
 * completes, and the subscriptions stay active after completion.
 */
using System;
using zaltanix.coreserver.calls.gachas;
using zaltanix.inapp;
using zaltanix.kernel;
using zaltanix.taskmanager;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using Zenject;

namespace zaltanix.idlechoco
{
    public class TaskInitWarehouses : Task
    {
        [Inject(Id = "localplayer")] private zaltanix.corebase.IGameDynamicModel _gameDynamicModel;
        [Inject] private ISalesSystem _salesSystem;

        [Inject] private IMessageBusGlobalSubscriber _messageBus;

        /// <summary>
        /// Init runs before the subscriptions and the first refresh. The casts require the injected
        /// model to be a GameDynamicModel, and any other implementation throws.
        /// </summary>
        protected override void DoStart()
        {
            ((GameDynamicModel)_gameDynamicModel).Init();

            _messageBus.Subscribe<EventGachaCallSuccessful>(RefreshMainWarehouse);
            _messageBus.Subscribe<EventRefreshWarehouses>(RefreshMainWarehouse);

            _salesSystem.RefreshWarehouses();

            Complete();
        }

        protected void RefreshMainWarehouse(IMessageBusEvent ev)
        {
          ((GameDynamicModel)_gameDynamicModel).RefreshWarehouses();
        }
    }
}
