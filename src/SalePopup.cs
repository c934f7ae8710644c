/*
 * Fills a sale offer popup from static sale, in-app and tier data when its in-animation starts,
 * runs a countdown against the server clock, and sends the purchase through the sales system.
 * SetSaleDynamicModel has to be called first, because OnInAnimationStart looks up the sale info
 * and in-app models by that sale's ids and caches them. SetPrice and OnBuySuccess later read those
 * cached models. The item widgets share one array, filled in order: the optional pro license, then
 * research cards, then boosters, with the remaining slots hidden. A buy click shows a wait popup
 * and locks gems; the success callback removes the sale, handles the local tier sale and refreshes
 * researches and premium characters, while the failure callback hides the wait popup and unlocks
 * gems.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.coreserver.controllers;
using zaltanix.inapp;
using zaltanix.ui;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.idlechoco
{
  public class SalePopup : IdleChocoBasicPopup
  {
    public Image frame;
    public ScrollingEffectMgr patternScrollEffect;
    public Image titleFrame;
    public TextMeshProUGUI title;
    public Image multiplierFrame;
    public TextMeshProUGUI multiplierLabel;
    public Image illustration;
    public TextMeshProUGUI gemsLabel;
    public BasicButton buyButton;
    public TextMeshProUGUI timeLeftLabel;
    public SaleWidget licenseWidget;
    public GameObject fakeSaleWidget;
    public SaleWidget[] cardSaleWidgets;
    public Image valueImage;
    [Inject]
    private GameController _gameController;
    [Inject]
    private ServerTimeController _serverTimeController;
    [Inject]
    private GameStaticModel _gameStaticModel;
    [Inject]
    private IAssetProvider _assetProvider;
    [Inject]
    private ColorLibrary _colorLibrary;
    [Inject]
    private NativeInAppSystem _nativeInAppSystem;
    [Inject]
    private SalesSystem _salesSystem;
    [Inject]
    private MenuProvider _menuProvider;
    [Inject]
    private FarmSystem _farmSystem;
    [Inject(Id = "localplayer")]
    private GameDynamicModel _gameDynamicModel;
    [Inject]
    private IWarehouse<ISale> _salesWarehouse;
    [Inject]
    private CharacterSystem _characterSystem;
    /// <summary>
    /// Looked up in OnInAnimationStart and set to null in OnOutAnimationStart; OnBuySuccess reads
    /// the sale info again to refresh the bought cards' research types.
    /// </summary>
    private SaleInfoStaticModel _saleInfoStaticModel;
    private zaltanix.corebase.InAppStaticModel _inAppStaticModel;
    private Coroutine _refreshTimeLeftCoroutine;
    private Vector2 _uvOffset;
    private static Vector2 _uvAnimationRate = new Vector2(0.0f, 1f);
    /// <summary>
    /// Local tier and the sale picked from it at TaskCreateLocalSale.lastSaleIndex, captured when
    /// the popup opens so OnBuySuccess can tell whether the bought sale was that local sale; the
    /// sale is null when the tier is missing or has no sales.
    /// </summary>
    private SaleTierStaticModel _localSaleTierStaticModel;
    private Sale _localSaleTierSale;

    /// <summary>
    /// Set only through SetSaleDynamicModel and read for its id, in_app and end_time by the open,
    /// countdown and purchase code.
    /// </summary>
    public SaleDynamicModel saleDynamicModel { get; private set; }

    public void SetSaleDynamicModel(SaleDynamicModel newSaleDynamicModel)
    {
      this.saleDynamicModel = newSaleDynamicModel;
    }

    public void OnInAnimationStart()
    {
      this._saleInfoStaticModel = this._gameStaticModel.GetSaleInfo(this.saleDynamicModel.id);
      this._inAppStaticModel = this._gameStaticModel.GetInApp(this.saleDynamicModel.in_app);
      this._uvOffset = Vector2.zero;
      this.patternScrollEffect.StartAnimation();
      this._localSaleTierStaticModel = this._gameStaticModel.GetSaleTier(TaskCreateLocalSale.LOCAL_SALE_TIER_ID);
      // Both the null checks and the length check must pass before indexing sales; otherwise the
      // local sale is null and OnBuySuccess skips all local-sale handling.
      if (this._localSaleTierStaticModel != null && this._localSaleTierStaticModel.sales != null && this._localSaleTierStaticModel.sales.Length > 0)
      {
        this._localSaleTierSale = (Sale) this._salesWarehouse.Find(this._localSaleTierStaticModel.sales[TaskCreateLocalSale.lastSaleIndex]);
      }
      else
      {
        this._localSaleTierSale = null;
      }
      // One popup_color picks the frame, title key and illustration by suffix, e.g. color 2 gives
      // "gradient_2", "UI_SALE_POPUP_TITLE_2" and "icon_offer_illustration_2"; an x_value of "X3"
      // gives "icon_x3_value".
      int popupColor = this._saleInfoStaticModel.popup_color;
      this.frame.sprite = this._assetProvider.ProvideResourceByName<Sprite>("gradient_" + popupColor);
      this.valueImage.sprite = this._assetProvider.ProvideResourceByName<Sprite>("icon_" + this._saleInfoStaticModel.x_value.ToLower() + "_value");
      this.title.text = Language.Get("UI_SALE_POPUP_TITLE_" + popupColor);
      this.multiplierLabel.text = Language.Get("UI_SALE_POPUP_MULTIPLIER");
      this.illustration.sprite = this._assetProvider.ProvideResourceByName<Sprite>("icon_offer_illustration_" + popupColor);
      this.gemsLabel.text = "+ " + this._inAppStaticModel.GetResourceAmount(0).ToDotSeparated() + " " + Language.Get("gems", "RESOURCES");
      // Either 1 or 0, and used as the offset of the first card slot in cardSaleWidgets.
      int licenseWidgetCount;
      if (this._saleInfoStaticModel.has_pro_license)
      {
        int max_silo = this._gameStaticModel.GetGameConfig().max_silos[1];
        this.licenseWidget.SetName(Language.Get("UI_SALE_POPUP_PRO_LICENSE_NAME"));
        this.licenseWidget.SetDescription(string.Format(Language.Get("UI_SALE_POPUP_PRO_LICENSE_DESCRIPTION"), max_silo));
        this.licenseWidget.Show();
        // With a pro license the fake widget is shown and slot 0 is hidden, so the cards start at
        // slot 1.
        this.fakeSaleWidget.SetActive(true);
        licenseWidgetCount = 1;
        this.cardSaleWidgets[0].Hide();
      }
      else
      {
        this.licenseWidget.Hide();
        this.fakeSaleWidget.SetActive(false);
        licenseWidgetCount = 0;
      }
      // The count of cards is kept so the booster slots and booster amounts can be placed after
      // the cards.
      int cardCount = 0;
      if (this._saleInfoStaticModel.card_ids != null)
      {
        cardCount = this._saleInfoStaticModel.card_ids.Length;
        for (int index = 0; index < this._saleInfoStaticModel.card_ids.Length; ++index)
        {
          // Card i goes in slot licenseWidgetCount + i and takes card_amounts[i]. The
          // cardSaleWidgets array must be long enough for the license, cards and boosters
          // together, or the index throws IndexOutOfRangeException.
          SaleWidget cardSaleWidget = this.cardSaleWidgets[licenseWidgetCount + index];
          int card_amount = this._saleInfoStaticModel.card_amounts[index];
          string card_id = this._saleInfoStaticModel.card_ids[index];
          ResearchModel research = this._gameController.model.GetResearchByTemplateId(card_id);
          cardSaleWidget.SetRarity(Language.Get("UI_SALE_POPUP_PREMIUM_RESEARCH_RARITY"));
          // SetIcon is called only when the research template names an icon.
          if (!string.IsNullOrEmpty(research.staticModel.icon))
          {
            Sprite sprite = this._assetProvider.ProvideResourceByName<Sprite>(research.staticModel.icon);
            cardSaleWidget.SetIcon(sprite);
          }
          string name = "+" + card_amount + " " + Language.Get(research.templateId, "RESEARCHES");
          cardSaleWidget.SetName(name);
          // The localized template-id + "_DESC" text gets the research's description value as its
          // {0}.
          string description = string.Format(Language.Get(research.templateId + "_DESC", "RESEARCHES"), research.GetDescriptionValue());
          cardSaleWidget.SetDescription(description);
          cardSaleWidget.Show();
        }
      }
      // Boosters follow the cards. For a license, 2 cards and 1 booster: slot 0 is hidden, the
      // cards fill slots 1–2, and the booster fills slot 3 using card_amounts[2]. The final loop
      // then hides slot 4 and up.
      int boostWidgetOffset = licenseWidgetCount + cardCount;
      int boostCount = 0;
      if (this._saleInfoStaticModel.boost_ids != null)
      {
        boostCount = this._saleInfoStaticModel.boost_ids.Length;
        for (int index = 0; index < this._saleInfoStaticModel.boost_ids.Length; ++index)
        {
          SaleWidget saleWidget = this.cardSaleWidgets[boostWidgetOffset + index];
          // card_amounts holds the card amounts first and the booster amounts after them, so it
          // needs one entry per card plus one per booster.
          int boostAmount = this._saleInfoStaticModel.card_amounts[cardCount + index];
          string boost_id = this._saleInfoStaticModel.boost_ids[index];
          BoosterStaticModel booster = this._gameStaticModel.GetBooster(boost_id);
          saleWidget.SetRarity(Language.Get("UI_SALE_POPUP_BOOSTER_RARITY"));
          Sprite sprite = this._assetProvider.ProvideResourceByName<Sprite>(booster.icon);
          saleWidget.SetIcon(sprite);
          string name = "+" + boostAmount + " " + Language.Get(boost_id, "BOOSTERS");
          saleWidget.SetName(name);
          // The booster duration is formatted with ToLongReadableTime(1), lowercased and inserted
          // into the localized text; the line breaks are then replaced by spaces.
          string description = string.Format(Language.Get(boost_id + "_DESC", "BOOSTERS"), booster.duration.ToLongReadableTime(1).ToLower());
          string singleLineDescription = description.Replace("\n", " ");
          saleWidget.SetDescription(singleLineDescription);
          saleWidget.Show();
        }
      }
      // Hides every slot after the last booster, so no widget shown for an earlier sale stays
      // visible.
      for (int index = boostWidgetOffset + boostCount; index < this.cardSaleWidgets.Length; ++index)
      {
        SaleWidget saleWidget = this.cardSaleWidgets[index];
        saleWidget.Hide();
      }
      this.SetPrice();
      // Stopping before starting keeps a single countdown coroutine if OnInAnimationStart runs
      // again without OnOutAnimationStart.
      this.StopRefreshTimeLeft();
      this._refreshTimeLeftCoroutine = this.StartCoroutine(this.RefreshTimeLeft());
    }

    public void OnOutAnimationStart()
    {
      // Must come before saleDynamicModel is set to null, because each countdown tick reads its
      // end_time.
      this.StopRefreshTimeLeft();
      this.saleDynamicModel = null;
      this._saleInfoStaticModel = null;
      this._inAppStaticModel = null;
    }

    /// <summary>
    /// The wait popup and gem lock come first. The Purchase call reports back through OnBuySuccess
    /// or OnBuyFail, and both of them hide the wait popup.
    /// </summary>
    public void OnBuyButtonClick()
    {
      this.ShowWaitPopup();
      MainMenu mainMenu = this._menuProvider.GetMenuNow<MainMenu>("MainMenu");
      mainMenu.LockGems();
      this._salesSystem.Purchase(this.saleDynamicModel.id, new Action<CallPurchaseSale>(this.OnBuySuccess), new Action(this.OnBuyFail));
    }

    private void ShowWaitPopup()
    {
      WaitPopup waitPopup = this._menuProvider.GetMenuNow<WaitPopup>("WaitPopup");
      waitPopup.SetDescriptionText(Language.Get("ME_WAIT_PURCHASE_DESC", "MESSAGES"));
      waitPopup.Show();
    }

    private void OnBuySuccess(CallPurchaseSale call)
    {
      WaitPopup waitPopup = this._menuProvider.GetMenuNow<WaitPopup>("WaitPopup");
      waitPopup.Hide();
      FlyingResourceWidget flyingGemsWidget = WidgetPool.instance.getObject("FlyingGemsWidget", true).GetComponent<FlyingResourceWidget>();
      flyingGemsWidget.Init(this.transform.position);
      MainMenu mainMenu = this._menuProvider.GetMenuNow<MainMenu>("MainMenu");
      mainMenu.RefreshBoosterInventoryNotificationIcon();
      // The bought sale is removed by id from both the player's dynamic model and the sales
      // warehouse before the local sale is handled.
      this._gameDynamicModel.RemoveSale(this.saleDynamicModel.id);
      this._salesWarehouse.Unregister(this.saleDynamicModel.id);
      // If the bought sale is the local tier sale, a new local sale is created ending one day
      // after the current server time. Otherwise, the local sale captured at open is added back to
      // the sales and the warehouse under its own id.
      if (this._localSaleTierSale != null)
      {
        if (this._localSaleTierSale.Id == this.saleDynamicModel.id)
        {
          DateTime serverTime = this._serverTimeController.GetServerTime();
          DateTime endTime = serverTime.AddDays(1.0);
          TaskCreateLocalSale.SetNewSale(this._localSaleTierStaticModel, endTime);
        }
        else
        {
          this._gameDynamicModel.sales.Add(this._localSaleTierSale.Id, this._localSaleTierSale.Data);
          this._salesWarehouse.RegisterAndResolve(this._localSaleTierSale.Id, this._localSaleTierSale);
        }
      }
      mainMenu.CheckSale();
      this._gameController.RefreshPremiumResearches();
      // Each bought card refreshes the farm researches of its type; two cards of the same type
      // refresh that type twice.
      if (this._saleInfoStaticModel.card_ids != null)
      {
        for (int index = 0; index < this._saleInfoStaticModel.card_ids.Length; ++index)
        {
          string card_id = this._saleInfoStaticModel.card_ids[index];
          ResearchModel research = this._gameController.model.GetResearchByTemplateId(card_id);
          this._farmSystem.RefreshResearches(research.staticModel.type);
        }
      }
      // Premium characters are refreshed for the farm at index 0 only, and the popup hides last.
      FarmModel farmModel = this._farmSystem.modelManager.models[0];
      this._characterSystem.RefreshPremiumCharacters(farmModel);
      this.Hide();
    }

    private void OnBuyFail()
    {
      WaitPopup waitPopup = this._menuProvider.GetMenuNow<WaitPopup>("WaitPopup");
      waitPopup.Hide();
      MainMenu mainMenu = this._menuProvider.GetMenuNow<MainMenu>("MainMenu");
      mainMenu.UnlockGems();
    }

    private void StopRefreshTimeLeft()
    {
      if (this._refreshTimeLeftCoroutine == null)
        return;
      this.StopCoroutine(this._refreshTimeLeftCoroutine);
      this._refreshTimeLeftCoroutine = null;
    }

    private IEnumerator RefreshTimeLeft()
    {
      // 1000 only makes the loop run at least once. Each pass recomputes the value as end_time
      // minus the server timestamp; e.g. end_time 5000 and timestamp 4940 give 60, shown from
      // hours down to seconds. The loop ends after drawing a value of zero or less.
      int timeLeft = 1000;
      while (timeLeft > 0)
      {
        int timestamp = this._serverTimeController.GetServerTimestamp();
        timeLeft = this.saleDynamicModel.end_time - timestamp;
        this.timeLeftLabel.text = timeLeft.ToCronometer(ExtensionMethods.TIME_UNIT.HOURS, ExtensionMethods.TIME_UNIT.SECONDS);
        // The label is redrawn every 0.2 seconds.
        yield return new WaitForSeconds(0.2f);
      }
    }

    private void SetPrice()
    {
      string priceText;
      // The store's price is used only once native in-apps are loaded and the in-app's sku is
      // among them; otherwise the label falls back to "$ " plus the pseudoprice.
      if (this._nativeInAppSystem.areNativeInAppsLoaded && this._nativeInAppSystem.nativeInApps.ContainsKey(this._inAppStaticModel.sku))
      {
        NativeInApp nativeInApp = this._nativeInAppSystem.nativeInApps[this._inAppStaticModel.sku];
        // A price of exactly 0 shows the free label. Otherwise the label is the currency symbol, a
        // space and priceValue when a symbol is present, or else the store's own price string.
        if ((double) nativeInApp.priceValue == 0.0)
          priceText = Language.Get("BU_SHOP_FREE", "BUILDER");
        else
          priceText = !string.IsNullOrEmpty(nativeInApp.currencySymbol) ? nativeInApp.currencySymbol + " " + nativeInApp.priceValue.ToString() : nativeInApp.price;
      }
      else
        priceText = "$ " + this._inAppStaticModel.pseudoprice.ToDotSeparated();
      this.buyButton.label.text = priceText;
    }
  }
}
