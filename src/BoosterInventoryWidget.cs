using TMPro;
using UnityEngine;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.controllers;
using zaltanix.json;
using zaltanix.ui;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Inventory tile for one booster: the shop tile with the time left while it runs and a use
    /// button, disabled while none is owned.
    /// </summary>
    public class BoosterInventoryWidget : BoosterShopWidget
    {
        public BasicButton useButton;
        public BasicButton disabledUseButton;
        public TextMeshProUGUI timeLeftLabel;

        [Inject] private GameController _gameController;
        [Inject] private ServerTimeController _serverTimeController;
        [Inject] private CallFactory _callFactory;
        [Inject] private IJsonSystem _jsonSystem;
        [Inject] private SaveSystem _saveSystem;
        [Inject] private MenuProvider _menuProvider;

        /// <summary>
        /// Polled each frame while open, so the time left runs down.
        /// </summary>
        private void Update()
        {
            RefreshButton();
        }

        public override void RefreshButton()
        {
            base.RefreshButton();
            useButton.gameObject.SetActive(GetAmount() > 0);
            disabledUseButton.gameObject.SetActive(GetAmount() <= 0);

            int timeLeft = GetEndTimestamp() - _serverTimeController.GetServerTimestamp();
            timeLeftLabel.gameObject.SetActive(timeLeft > 0);
            timeLeftLabel.text = timeLeft.ToCronometer(minUnit: ExtensionMethods.TIME_UNIT.HOURS);
        }

        /// <summary>
        /// Uses one owned booster: the server takes it from the items, and the booster runs its
        /// duration from now, or on from its end while it runs. Nothing happens with none owned.
        /// </summary>
        public void OnUseButtonClick()
        {
            if (GetAmount() <= 0)
            {
                return;
            }

            CallUseItem call = _callFactory.Create<CallUseItem>();
            call.itemId = boosterStaticModel.id;
            call.Call(reply =>
            {
                _jsonSystem.PopulateObject(call.game_dynamic.ToString(), _gameDynamicModel);
                int start = Mathf.Max(GetEndTimestamp(), _serverTimeController.GetServerTimestamp());
                _gameController.model.boosterEndTimestamps[boosterStaticModel.id] = start + (int)boosterStaticModel.duration;
                _saveSystem.Save();
                _menuProvider.GetMenuNow<MainMenu>("MainMenu").RefreshBoosterInventoryNotificationIcon();
                RefreshButton();
            }, reply => Debug.LogError("BoosterInventoryWidget: the booster was not used: " + reply.errorCode));
        }

        private int GetEndTimestamp()
        {
            return _gameController.model.GetBoosterEndTimestamp(boosterStaticModel.id.ToEnum(BoosterStaticModel.eBoosterId.BOLT_2));
        }
    }
}
