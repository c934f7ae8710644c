/*
 * Shows a countdown button for one active sale. SetSaleDynamicModel must be called before Show,
 * because Show reads the model's id to find the static sale info, and that info's popup colour
 * picks the icon. Show then plays an effect and starts a coroutine that recomputes the remaining
 * time from server time five times a second. When the time runs out, the coroutine hides the
 * button. A click opens the sale popup with the same dynamic model, and Hide clears both models
 * and stops the countdown.
 */
using System.Collections;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.coreserver.controllers;
using zaltanix.ui;
using TMPro;
using UnityEngine;
using Zenject;

namespace zaltanix.idlechoco
{
    public class SaleButtonWidget : BasicButton
    {
        public TextMeshProUGUI timeLeftLabel;
        public ParticleSystem fx;

        // Dependency Injection
        [Inject] private MenuProvider _menuProvider;
        [Inject] private ServerTimeController _serverTimeController;
        [Inject] private Zaltanix.Core.Game.AssetsProviders.IAssetProvider _assetProvider;
        [Inject] private GameStaticModel _gameStaticModel;

        // Variables
        public SaleDynamicModel saleDynamicModel { get; private set; }

        private Coroutine _refreshTimeLeftCoroutine;
        private SaleInfoStaticModel _saleInfoStaticModel;

        public void SetSaleDynamicModel(SaleDynamicModel newSaleDynamicModel)
        {
            saleDynamicModel = newSaleDynamicModel;
        }
        
        public void Show()
        {
            gameObject.SetActive(true);

            _saleInfoStaticModel = _gameStaticModel.GetSaleInfo(saleDynamicModel.id);
            icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_offer_" + _saleInfoStaticModel.popup_color);

            // StartCoroutine fails on a GameObject that is inactive in the hierarchy, so when a
            // parent is disabled the icon is still set but the effect and countdown are skipped.
            if (!gameObject.activeInHierarchy)  return;

            fx.Play();
            
            // Stopping any previous countdown first keeps repeated Show calls from running two
            // coroutines on the same label.
            StopRefreshTimeLeft();
            _refreshTimeLeftCoroutine = StartCoroutine(RefreshTimeLeft());
        }
    
        public void Hide()
        {
            gameObject.SetActive(false);
            
            saleDynamicModel = null;
            _saleInfoStaticModel = null;
            StopRefreshTimeLeft();
        }

        public void OnButtonClick()
        {
            SalePopup menu = _menuProvider.GetMenuNow<SalePopup>("SalePopup"); 
            menu.SetSaleDynamicModel(saleDynamicModel);
            menu.Show();
        }
        
        private void StopRefreshTimeLeft()
        {
            if (_refreshTimeLeftCoroutine != null)
            {
                StopCoroutine(_refreshTimeLeftCoroutine);
                _refreshTimeLeftCoroutine = null;
            }
        }

        private IEnumerator RefreshTimeLeft()
        {
            // Seeded with a positive value only so the loop body runs at least once; the real
            // value comes from server time inside the loop.
            int timeLeft = 1000;
            while (timeLeft > 0)
            {
                int currentTime = _serverTimeController.GetServerTimestamp();
                // Example: end_time 5000 and server time 4940 give 60, and the label then shows
                // that as a cronometer. The label is still written on the pass where the value
                // drops to zero or below, and then the loop ends.
                timeLeft = saleDynamicModel.end_time - currentTime;
                timeLeftLabel.text = timeLeft.ToCronometer();
                yield return new WaitForSeconds(0.2f);
            }

            Hide();
        }
    }
}
