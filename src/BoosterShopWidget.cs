using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Shop tile for one booster: its icon, name, how long it runs, and on its button how many the
    /// player owns.
    /// </summary>
    public class BoosterShopWidget : MonoBehaviour
    {
        public Image icon;
        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI durationLabel;
        public TextMeshProUGUI amountLabel;

        [Inject] private IAssetProvider _assetProvider;
        [Inject(Id = "localplayer")] protected GameDynamicModel _gameDynamicModel;

        public BoosterStaticModel boosterStaticModel { get; private set; }
        public ShopWidget.OnPurchase purchaseCallback { get; private set; }

        public void SetPurchaseCallback(ShopWidget.OnPurchase newPurchaseCallback)
        {
            purchaseCallback = newPurchaseCallback;
        }

        public void SetBoosterStaticModel(BoosterStaticModel newBoosterStaticModel)
        {
            boosterStaticModel = newBoosterStaticModel;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(boosterStaticModel.icon);
            nameLabel.text = Language.Get(boosterStaticModel.id, "BOOSTERS");
            durationLabel.text = boosterStaticModel.duration.ToLongReadableTime(1);
            RefreshButton();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            boosterStaticModel = null;
            purchaseCallback = null;
        }

        /// <summary>
        /// How many of this booster the player owns (0 when none).
        /// </summary>
        public int GetAmount()
        {
            int amount;
            _gameDynamicModel.items.TryGetValue(boosterStaticModel.id, out amount);
            return amount;
        }

        /// <summary>
        /// Shows the amount of this booster the player owns.
        /// </summary>
        public virtual void RefreshButton()
        {
            amountLabel.text = "x" + GetAmount().ToDotSeparated();
        }
    }
}
