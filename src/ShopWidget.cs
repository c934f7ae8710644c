/*
 * Shop button for one in-app product. SetInAppStaticModel, and optionally SetPurchaseCallback,
 * must run before Show, which fills in the title, amount, featured frame, optional ancient-seeds
 * bonus line, icon and price. A click shows a wait popup, locks gems on the main menu and starts
 * the purchase. OnInAppPurchaseFinished hides the popup and branches on the result: error and
 * cancel unlock gems, and error also shows a message. Completion shows flying gems and runs the
 * callback, 11 seconds later when the product grants ancient seeds. Hide clears the model and the
 * callback.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.inapp;
using Zenject;
using zaltanix.ui;
using zaltanix.coreserver.calls.inapp;
using zaltanix.corebase;
using zaltanix.corebase.user;

namespace zaltanix.idlechoco
{
    public class ShopWidget : BasicButton
    {
        /// <summary>
        /// Signature of the callback that runs after a completed purchase.
        /// </summary>
        public delegate void OnPurchase();
        public TextMeshProUGUI title;
        public TextMeshProUGUI amountLabel;
        public TextMeshProUGUI ancientSeedsLabel;
        public Image featuredFrame;
        public TextMeshProUGUI featuredLabel;
        public TextMeshProUGUI priceLabel;

        // Dependency Injection
        [Inject] private IAssetProvider _assetProvider;
        [Inject] private InAppSystem _inAppSystem;
        [Inject] private NativeInAppSystem _nativeInAppSystem;
        [Inject] private ColorLibrary _colorLibrary;
        [Inject] private MenuProvider _menuProvider;
        [Inject] private GameController _gameController;
        [Inject] private UserController _userController;

        // Variables
        public InAppStaticModel inAppStaticModel { get; private set; }
        /// <summary>
        /// Runs only on a COMPLETED result, and Hide sets it to null.
        /// </summary>
        private OnPurchase _purchaseCallback;

        public void SetPurchaseCallback(OnPurchase newPurchaseCallback)
        {
            _purchaseCallback = newPurchaseCallback;
        }

        public void SetInAppStaticModel(InAppStaticModel newInAppStaticModel)
        {
            inAppStaticModel = newInAppStaticModel;
        }

        public void Show()
        {
            gameObject.SetActive(true);

            // Resource slot 0 is the product's main reward and drives the title and amount.
            InitCommon(inAppStaticModel.GetResourceType(0), inAppStaticModel.GetResourceAmount(0), inAppStaticModel.featured);
            // The bonus line appears only when slot 1 is ancient_seeds with a positive amount;
            // OnInAppPurchaseFinished uses the same test to choose the delayed completion path.
            if (inAppStaticModel.GetResourceType(1) == "ancient_seeds" && inAppStaticModel.GetResourceAmount(1) > 0)
            {
                ancientSeedsLabel.gameObject.SetActive(true);
                ancientSeedsLabel.text = string.Format(Language.Get("UI_SHOP_WIDGET_ANCIENT_SEEDS", "UI"), inAppStaticModel.GetResourceAmount(1).ToDotSeparated());
            }
            else
            {
                ancientSeedsLabel.gameObject.SetActive(false);
            }

            icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(inAppStaticModel.icon);

            SetPrice();
        }

        public void Hide()
        {
            gameObject.SetActive(false);

            inAppStaticModel = null;
            _purchaseCallback = null;
        }

        private void InitCommon(string resourceId, int amount, string featured)
        {
            title.text = Language.Get(resourceId, "RESOURCES");
            amountLabel.text = amount.ToDotSeparated();
            // The featured id serves as a localization key, as the frame colour key and, with
            // "_TEXT" appended, as the label colour key. Example: featured "X" looks up the
            // colours "X" and "X_TEXT".
            if (!string.IsNullOrEmpty(featured))
            {
                featuredFrame.gameObject.SetActive(true);
                featuredFrame.color = _colorLibrary.GetAssociatedColor(featured);
                featuredLabel.text = Language.Get(featured, "UI");
                featuredLabel.color = _colorLibrary.GetAssociatedColor(featured + "_TEXT");
            }
            else
            {
                featuredFrame.gameObject.SetActive(false);
            } 
        }

        private void SetPrice()
        {
            string text;
            // The store's own price is used only once native in-apps are loaded and the SKU is
            // among them; otherwise the configured pseudoprice is shown after a dollar sign.
            if (_nativeInAppSystem.areNativeInAppsLoaded && _nativeInAppSystem.nativeInApps.ContainsKey(inAppStaticModel.sku)) {
                NativeInApp nativeInApp = _nativeInAppSystem.nativeInApps[inAppStaticModel.sku];
                // A zero store price shows the localized free text instead of a number.
                if (nativeInApp.priceValue == 0) {
                    text = Language.Get("UI_SHOP_FREE", "UI");
                } else if (string.IsNullOrEmpty(nativeInApp.currencySymbol)) {
                    text = nativeInApp.price;
                } else {
                    text = nativeInApp.currencySymbol + " " + nativeInApp.priceValue;
                }
            } else {
                text = "$ " + inAppStaticModel.pseudoprice.ToDotSeparated();
            }
            priceLabel.text = text;
        }

        public void OnButtonClick()
        {
            ShowWaitPopup();

            MainMenu mainMenu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");
            // Gems stay locked while the purchase is pending; only the ERROR and CANCELED branches
            // below unlock them.
            mainMenu.LockGems();

            _inAppSystem.Purchase(inAppStaticModel, "Shop", OnInAppPurchaseFinished);
        }

        private void ShowWaitPopup()
        {
            WaitPopup popup = _menuProvider.GetMenuNow<WaitPopup>("WaitPopup"); 
            popup.SetDescriptionText(Language.Get("ME_WAIT_PURCHASE_DESC", "MESSAGES"));
            popup.Show();
        }
        
        private void OnInAppPurchaseFinished(CallInApp call)
        {
            // The wait popup is hidden for every result, including values the switch does not
            // handle.
            WaitPopup popup = _menuProvider.GetMenuNow<WaitPopup>("WaitPopup"); 
            popup.Hide();

            // The result arrives as an int and is compared with casted enum values; any other
            // value does nothing after the popup is hidden.
            switch (call.result)
            {
                case (int)CallInApp.ePurchaseResult.ERROR:
                    MainMenu mainMenu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");
                    mainMenu.UnlockGems();   //now we allow touch the store again

                    OnPurchaseError(Language.Get("ME_ERROR_INAPP_PURCHASE_DESC", "MESSAGES"));
                    break;
                case (int)CallInApp.ePurchaseResult.CANCELED:
                    mainMenu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");
                    mainMenu.UnlockGems();   //now we allow touch the store again
                    break;
                case (int)CallInApp.ePurchaseResult.COMPLETED:
                    if (inAppStaticModel.GetResourceType(1) == "ancient_seeds" && inAppStaticModel.GetResourceAmount(1) > 0) 
                    {
                        int igp = inAppStaticModel.GetResourceAmount(1);
                        int currentGP = _userController.GetResourceAmount("ancient_seeds");
                        // Example: after buying 50 seeds the user controller reports 150, so the
                        // loading starts from 100 and counts up by 50.
                        currentGP -= igp; // So it counts from there
                        _gameController.ShowArcaneLoading(igp, currentGP);
                        // Started by name, so the flying gems and the callback wait the full 11
                        // seconds. If Hide deactivates the object before then, Unity stops the
                        // coroutine and neither of them runs.
                        StartCoroutine(nameof(WaitAndShowFlyingGems));
                    }
                    else
                    {
                        ShowFlyingGems();
                        _purchaseCallback?.Invoke();
                    }
                    break;
            }
        }
        private System.Collections.IEnumerator WaitAndShowFlyingGems()
        {
            yield return new WaitForSeconds(11f);
            ShowFlyingGems();
            _purchaseCallback?.Invoke();
        }

        private void OnPurchaseError(string description)
        {
            LabelPopup labelPopup = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup"); 
            labelPopup.SetTitleText(Language.Get("UI_LABEL_POPUP_TITLE", "UI"));
            labelPopup.SetDescriptionText(description);
            labelPopup.Show();
        }

        private void ShowFlyingGems()
        {
            // A pooled flying-gems widget is taken by name and launched from this button's world
            // position.
            GameObject newObject = WidgetPool.instance.getObject("FlyingGemsWidget", true);
            var flyingResource = newObject.GetComponent<FlyingResourceWidget>();
            flyingResource.Init(transform.position);
        }
    }
}
