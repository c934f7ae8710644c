/*
 * Drives the main game screen's heads-up display: money, gems and earnings labels, per-farm bars,
 * heat and alert indicators, sale and booster widgets, the quest button and the buttons that open
 * popups. OnInAnimationStart finds scene objects, loads shared colors and icons into static fields
 * once, subscribes to gem changes and kitchen refresh events, and resets every widget.
 * OnOutAnimationStart releases those subscriptions. Update, named like Unity's per-frame callback
 * and also called once at the end of opening, rewrites the money and earnings labels, per-farm
 * state, the video power-up timer and the booster timers. Lock/Unlock pairs freeze the money and
 * gems labels, and _questMode makes quest popups appear only when the button's state changes.
 */
using Zaltanix.Core.Game.Authentication;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Frameworks.Quests.Warehouses;
using zaltanix.input;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using Zenject;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using zaltanix.ui;
using System.Collections.Generic;
using Zaltanix.Core.Game.AssetsProviders;

namespace zaltanix.idlechoco
{
	public class MainMenu : IdleChocoBasicMenu
	{
		/// <summary>
		/// Last state shown on the quest button. NONE matches neither real state, so the next
		/// refresh always counts as a change.
		/// </summary>
		public enum eQuestMode
		{
			NONE = 0,
			COMPLETED,
			IN_PROGRESS
		};

		/// <summary>
		/// Indexed by farm index, as are tapBonusWidgets. UpdateFarm reads both at the same index.
		/// </summary>
		public PlantBarWidget[] plantBarWidgets;

		public TextMeshProUGUI moneyLabel;
		public TextMeshProUGUI moneyUnitLabel;
		public TextMeshProUGUI gemsLabel;
		public TextMeshProUGUI moneyEarningsLabel;
		public TextMeshProUGUI moneyEarningsUnitLabel;

		 /// <summary>
		 /// The length of this array caps how many farms Update refreshes each pass.
		 /// </summary>
		 public TapBonusWidget[] tapBonusWidgets;
		 private ThermometerController thermometerController;
		 public BirdGiftWidget birdGiftWidget;
		 public BoosterBonusWidget[] boosterBonusWidgets;
		 /// <summary>
		 /// Holds two widgets per farm: the even index is the crop warning and the odd index is the
		 /// vehicle warning. Farm i uses 2*i and 2*i+1, so the array needs twice as many entries as
		 /// the farms refreshed.
		 /// </summary>
		 public FullWarningWidget[] fullWarningWidgets;
		 public VerticalLayoutGroup fullWarningsLayout;
		 
		// Video button
		public GameObject videoPowerUpLabel;
		public GameObject timeLeftContainer;
		public TextMeshProUGUI timeLeftLabel;

		// Sale buttons
		public SaleButtonWidget[] saleButtonWidgets;
		
		public BasicButton shopButton;
		public GameObject bottomUIWidget;
		public GameObject topButtonsWidget;
		public GameObject tapScreen;

		public Animator videoButtonAnimator;
		public Image questImage;

		public ParticleSystem plantsSelectorFx;
		public QuestInfoWidget questInfoWidget;

		public BasicButton googlePlayButton;
		public GameObject boosterInventoryNotificationIcon;
		public BasicButton boosterInventoryButton;

		// Fx
		private PooledParticle itsBurningParticles;
		/// <summary>
		/// While true, the gems subscription callback leaves the label alone, so changes made
		/// during that time are not shown until UnlockGems.
		/// </summary>
		private bool _lockGems;
		/// <summary>
		/// Handle returned by SubscribeLocal and passed back to UnSubscribeLocal on close.
		/// </summary>
		private System.IDisposable _gemsSubscription;
		private bool _lockMoney;
		/// <summary>
		/// Looked up on open and set to null on close. RefreshChallengeButton reads its quest list.
		/// </summary>
		private QuestGroup _challengesGroup;
		
		
		[Inject]
		private GameController _gameController;

		[Inject]
		private FarmSystem _farmSystem;

		[Inject]
		private MapSystem _mapSystem;

		[Inject]
		private UserController _userController;

		[Inject]
		private ServerTimeController _serverTimeController;

		[Inject]
		private FilteredInputModule _inputModule;

		[Inject(Id = "localplayer")]
		private GameDynamicModel _gameDynamicModel;

		[Inject(Id = "localplayer")]
		private UserModel _userModel;
		
		[Inject]
		private IAssetProvider _assetProvider;
		
		[Inject]
		private ColorLibrary _colorLibrary;
		
		
		[Inject]
		private IAuthenticationSystem _authenticateSystem;

		[Inject]
		private QuestsGroupsWarehouse _questsGroupsWarehouse;

		[Inject]
		private IMessageBusGlobalSubscriber _messageBus;

		[Inject]
		private GameStaticModel _gameStaticModel;
		
		[Inject]
		private MusicSystem _musicSystem;
		
		
		private float[] fruitsFrameHeights = new float[]{ 90f, 165f, 232f, 300f };

		/// <summary>
		/// Static, so the colors and icons below are loaded by the first opening only and then
		/// shared by every later opening and instance.
		/// </summary>
		private static bool _isStaticInitialized = false;
		private static Color _googlePlayButtonConnectedColor;
		private static Color _googlePlayButtonDisconnectedColor;
		private static Color _tapBonusWidgetColorGreen;
		private static Color _tapBonusWidgetColorPurple;
		
		/// <summary>
		/// Heat bands used by GetColorResistance. _colorBlue overrides all of them while the
		/// ULTRA_CAT booster is active.
		/// </summary>
		private static Color _colorUntil50, _colorUntil75, _colorUntil85, _colorUpper85, _colorBlue;

		private static Sprite _questCompletedIcon;
		private static Sprite _questProgressIcon;

		private QuestSign _questSign;
		/// <summary>
		/// Lazily finds a QuestSign in the scene and caches it. Unity's overloaded null check also
		/// treats a destroyed object as null, so a destroyed sign triggers a fresh search.
		/// </summary>
		private QuestSign QuestSign
		{
			get
			{
				if (_questSign == null)
				{
					_questSign = FindObjectOfType<QuestSign>();
				}

				return _questSign;
			}
		}
		
		private eQuestMode _questMode = eQuestMode.NONE;

		/// <summary>
		/// Returns early when topButtonsWidget is unassigned. Otherwise it shows both bars and the
		/// shop, hides the quest info at once and re-evaluates which sale buttons are visible.
		/// </summary>
		public void EnableUI()
		{
			if (topButtonsWidget == null)
			{
				return;
			}
			
			shopButton.gameObject.SetActive(true);
			bottomUIWidget.SetActive(true);
			topButtonsWidget.SetActive(true);
			questInfoWidget.HideNow();
			
			CheckSale();
		}

		/// <summary>
		/// Also deactivates the quest info widget, so a pending info popup does not stay on screen
		/// over the hidden bar.
		/// </summary>
		public void DisableTopUI()
		{
			if (topButtonsWidget == null)
			{
				return;
			}
			
			shopButton.gameObject.SetActive(false);
			topButtonsWidget.SetActive(false);
			questInfoWidget.gameObject.SetActive(false);
		}

		/// <summary>
		/// Deactivates the quest info widget here as well, the same as DisableTopUI.
		/// </summary>
		public void EnableTopUI()
		{
			if (topButtonsWidget == null)
			{
				return;
			}
			
			shopButton.gameObject.SetActive(true);
			topButtonsWidget.SetActive(true);
			questInfoWidget.gameObject.SetActive(false);
		}

		public void DisableBottomUI()
		{
			if (bottomUIWidget == null)
			{
				return;
			}
			
			bottomUIWidget.SetActive(false);
		}

		public void EnableBottomUI()
		{
			if (bottomUIWidget == null)
			{
				return;
			}
			
			bottomUIWidget.SetActive(true);
		}

		public void ShowTapScreen()
		{
			tapScreen.SetActive(true);
		}

		public void HideTapScreen()
		{
			tapScreen.SetActive(false);
		}

		/// <summary>
		/// Pair with UnlockGems. Gem changes received in between are dropped from the label, not
		/// queued.
		/// </summary>
		public void LockGems()
		{
			_lockGems = true;
		}

		/// <summary>
		/// Rewrites the label from the controller's current amount to make up for updates skipped
		/// while locked.
		/// </summary>
		public void UnlockGems()
		{
			_lockGems = false;
			gemsLabel.text = _userController.GetResourceAmount("gems").ToDotSeparated();
		}

		public void LockMoney()
		{
			_lockMoney = true;
		}

		/// <summary>
		/// RefreshMoney writes the current model value, so nothing queued during the lock needs
		/// replaying.
		/// </summary>
		public void UnlockMoney()
		{
			_lockMoney = false;
			RefreshMoney();
		}
		/// <summary>
		/// Taken from the children of the first crop of the first farm. It is refreshed on each
		/// RefreshKitchenEvent and again by UpdateFarm whenever it is null.
		/// </summary>
		private CookingController cookingController;
		/// <summary>
		/// The event argument is ignored, which is why direct callers pass null.
		/// </summary>
		public void RefreshCookingController(IMessageBusEvent obj)
		{
			cookingController = _gameController.mapController.farms[0].crops[0].cropTransform.GetComponentInChildren<CookingController>();
		}

		/// <summary>
		/// Order matters: the thermometer is found before it is force-hidden, static colors load
		/// before RefreshSocialStatus uses them, and _challengesGroup is set before
		/// RefreshNewQuestButton may read it.
		/// </summary>
		public void OnInAnimationStart()
		{			
			thermometerController = FindObjectOfType<ThermometerController>();
			_messageBus.SubscribeToGlobalBus<RefreshKitchenEvent>(RefreshCookingController);
			RefreshCookingController(null);
			
			if (!_isStaticInitialized)
			{
				_isStaticInitialized = true;
				_googlePlayButtonConnectedColor = _colorLibrary.GetAssociatedColor("googlePlayButtonConnected");
				_googlePlayButtonDisconnectedColor = _colorLibrary.GetAssociatedColor("googlePlayButtonDisconnected");
				_tapBonusWidgetColorGreen = _colorLibrary.GetAssociatedColor("tapBonusWidgetColorGreen");
				_tapBonusWidgetColorPurple = _colorLibrary.GetAssociatedColor("tapBonusWidgetColorPurple");
				_colorUntil50 = _colorLibrary.GetAssociatedColor("tapBonusWidgetColorUntil50");
				_colorUntil75 = _colorLibrary.GetAssociatedColor("tapBonusWidgetColorUntil75");
				_colorUntil85 = _colorLibrary.GetAssociatedColor("tapBonusWidgetColorUntil85");
				_colorUpper85 = _colorLibrary.GetAssociatedColor("tapBonusWidgetColorUpper85");
				_colorBlue	  = _colorLibrary.GetAssociatedColor("tapBonusWidgetColorCool");

				_questCompletedIcon = _assetProvider.ProvideResourceByName<Sprite>("icon_quest_completed");
				_questProgressIcon = _assetProvider.ProvideResourceByName<Sprite>("icon_quest_progress");
			}

			_challengesGroup = _questsGroupsWarehouse.Find("CHALLENGES");

			// Writes every gem change to the label unless the gems are locked. The handle is kept
			// so the close can remove it.
			_gemsSubscription = _userController.SubscribeLocal("gems", gems =>
			{
				if (!_lockGems)
				{
					gemsLabel.text = gems.ToDotSeparated();
				}
			});
			
			GetFocus();
			
			RefreshPlantBarWidgets();

			for (int i = 0; i < tapBonusWidgets.Length; i++)
			{
				TapBonusWidget tapBonusWidget = tapBonusWidgets[i];
				tapBonusWidget.ForceHide();
			}
			thermometerController.ForceHide();

			birdGiftWidget.Hide();
			
			// Wires click handlers by parity: even widgets open the crop popup and odd widgets
			// open the shipping depot for the farm in the widget's typeIndex.
			for (int i = 0; i < fullWarningWidgets.Length; i++)
			{
				FullWarningWidget fullWarningWidget = fullWarningWidgets[i];
				if (i % 2 == 0)
				{
					fullWarningWidget.SetClickCallback(OnCropFullWarningWidgetClick);
				}
				else
				{
					fullWarningWidget.SetClickCallback(OnVehicleFullWarningWidgetClick);
				}
				fullWarningWidget.ForceHide();
			}
			
			CheckSale();

			for (int i = 0; i < boosterBonusWidgets.Length; i++)
			{
				BoosterBonusWidget boosterBonusWidget = boosterBonusWidgets[i];
				boosterBonusWidget.ForceHide();
			}

			RefreshNewQuestButton();
			RefreshBoosterInventoryNotificationIcon();
			
			googlePlayButton.gameObject.SetActive(true);
			RefreshSocialStatus();
			
			// Runs one refresh now so the labels show real values on the first frame instead of
			// their scene defaults.
			Update();
		}

		public void OnOutAnimationStart()
		{
			// These unsubscribes must mirror the subscribes in OnInAnimationStart, or each reopening
			// adds another handler. The locks are cleared so the next open starts with live
			// labels.
			_messageBus.UnSubscribeFromGlobalBus<RefreshKitchenEvent>(RefreshCookingController);
			_userController.UnSubscribeLocal(_gemsSubscription);
			_challengesGroup = null;
			_lockMoney = false;
			_lockGems = false;
			plantsSelectorFx.Stop();
			LoseFocus();
		}

		/// <summary>
		/// Shows active sales in the first widgets and hides the rest. A sale is active when
		/// start_time &lt;= now &lt; end_time. During a tutorial, after the main tutorial this
		/// session, or when offline, no sale qualifies and every widget is hidden. Sales without
		/// static info are skipped. Example: with 3 widgets and 2 active sales, widgets 0 and 1 are
		/// filled and widget 2 is hidden.
		/// </summary>
		public void CheckSale()
		{
			if (saleButtonWidgets.Length == 0)
			{
				return;
			}

			int visibleSalesAmount = 0;
			if (!_userModel.isTutorialRunning && !_userModel.wasMainTutorialShownThisSession && !_userModel.isOffline)
			{
				int currentTimestamp = _serverTimeController.GetServerTimestamp();

				foreach (string saleId in _gameDynamicModel.Sales)
				{
					SaleDynamicModel saleDynamicModel = _gameDynamicModel.GetSale(saleId);
					SaleInfoStaticModel saleInfoStaticModel = _gameStaticModel.GetSaleInfo(saleDynamicModel.id);

					if (saleInfoStaticModel == null)
					{
						continue;
					}
					
					if (currentTimestamp >= saleDynamicModel.start_time && currentTimestamp < saleDynamicModel.end_time && visibleSalesAmount < saleButtonWidgets.Length)
					{
						// Active sales are packed into the first widgets in order; sales beyond the
						// last widget get no button.
						SaleButtonWidget saleButtonWidget = saleButtonWidgets[visibleSalesAmount];
						saleButtonWidget.SetSaleDynamicModel(saleDynamicModel);
						saleButtonWidget.Show();
						visibleSalesAmount++;
					}
				}
			}

			for (int saleWidgetIndex = visibleSalesAmount; saleWidgetIndex < saleButtonWidgets.Length; saleWidgetIndex++)
			{
				SaleButtonWidget saleButtonWidget = saleButtonWidgets[saleWidgetIndex];
				saleButtonWidget.Hide();
			}
		}

		/// <summary>
		/// Gives each radio button its array index, which OnPlantButtonClick later uses to pick the
		/// farm. Bars with no farm model at that index are hidden.
		/// </summary>
		public void RefreshPlantBarWidgets()
		{
			for (int i = 0; i < plantBarWidgets.Length; i++)
			{
				PlantBarWidget plantBarWidget = plantBarWidgets[i];
				RadioButton button = plantBarWidget.button;
				button.SetIndex(i);

				FarmModel farmModel = _farmSystem.GetModel(i);
				if (farmModel != null)
				{
					plantBarWidget.SetFarmModel(farmModel);
					plantBarWidget.Show();
				}
				else
				{
					plantBarWidget.Hide();
				}
			}
		}

		/// <summary>
		/// ToLongUnit returns the shortened number and writes its unit separately, so the two
		/// labels can be styled apart.
		/// </summary>
		public void SetMoney(double money)
		{
			string units;
			moneyLabel.text = money.ToLongUnit(out units);
			moneyUnitLabel.text = units;
		}

		/// <summary>
		/// Resetting the mode to NONE makes the next refresh count as a change, so the completed or
		/// in-progress info shows again.
		/// </summary>
		public void RefreshNewQuestButton()
		{
			_questMode = eQuestMode.NONE;
			RefreshQuestButton();
		}

		/// <summary>
		/// Only the first local goal value is checked, and progress equal to the goal counts as
		/// done. For example, with goal 100 and progress 100 the quest is completed. With no
		/// current local quest or quest model, the button falls back to challenge state.
		/// </summary>
		public void RefreshQuestButton()
		{
			GameModel gameModel = _gameController.model;
			LocalQuestModel localQuestModel = gameModel.currentLocalQuest;
			Quest localQuest = gameModel.currentQuest;
			
			if (localQuestModel == null || localQuest == null)
			{
				RefreshChallengeButton();
				return;
			}

			double goalValue = localQuest.Template.local_goal_values[0];
			bool isQuestCompleted = localQuestModel.progressValue >= goalValue;
			if (isQuestCompleted)
			{
				QuestSign.SetQuestAsCompleted();
				// The info popup shows only when the mode changes, outside the tutorial.
				if (ShowQuestButtonAsCompleted() && !_userModel.isTutorialRunning)
				{
					questInfoWidget.ShowInfo( Language.Get("UI_MAIN_MENU_QUEST_DIALOG_COMPLETED", "UI"), _questCompletedIcon);
				}
			}
			else
			{
				QuestSign.SetQuestAsPending();
				if (ShowQuestButtonAsInProgress() && !_userModel.isTutorialRunning)
				{
					questInfoWidget.ShowInfo( Language.Get("UI_MAIN_MENU_QUEST_DIALOG_IN_PROGRESS", "UI"), _questProgressIcon);
				}
			}
		}

		/// <summary>
		/// Returns true only on a transition into COMPLETED. Callers use that to decide whether to
		/// show a popup.
		/// </summary>
		private bool ShowQuestButtonAsCompleted()
		{
			if (_questMode != eQuestMode.COMPLETED)
			{
				_questMode = eQuestMode.COMPLETED;
				QuestSign.SetQuestAsCompleted();
				return true;
			}

			return false;
		}

		/// <summary>
		/// On a transition into IN_PROGRESS it also swaps the quest image to the new-mission icon.
		/// Repeated calls in the same state do nothing and return false.
		/// </summary>
		private bool ShowQuestButtonAsInProgress()
		{
			if (_questMode != eQuestMode.IN_PROGRESS)
			{
				_questMode = eQuestMode.IN_PROGRESS;
				questImage.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_new_mission");

				QuestSign.SetQuestAsPending();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Any current local challenge puts the button into the completed state. The notification
		/// tier comes from the first dictionary entry enumerated, so the default of 1 is always
		/// replaced here. The available notification also needs at least one quest in the
		/// challenges group.
		/// </summary>
		private void RefreshChallengeButton()
		{
			if (_gameController.model.currentLocalChallenges.Count > 0)
			{
				bool showedAsCompleted = ShowQuestButtonAsCompleted();
				if (showedAsCompleted && !_userModel.isTutorialRunning)
				{
					ChallengeNotificationMenu challengeNotificationMenu = _menuProvider.GetMenuNow<ChallengeNotificationMenu>("ChallengeNotificationMenu");
					int tier = 1;
					foreach (KeyValuePair<int, LocalQuestModel> entry in _gameController.model.currentLocalChallenges)
					{
						tier = entry.Value.tier;
						break;
					}
					challengeNotificationMenu.ShowAsCompleted(tier);
				}
			}
			else
			{
				bool showedAsInProgress = ShowQuestButtonAsInProgress();
				if (showedAsInProgress && !_userModel.isTutorialRunning && _challengesGroup.Data.quests.Length > 0)
				{
					ChallengeNotificationMenu challengeNotificationMenu = _menuProvider.GetMenuNow<ChallengeNotificationMenu>("ChallengeNotificationMenu");
					challengeNotificationMenu.ShowAsAvailable();
				}
			}
		}

		private void RefreshMoney()
		{
			GameModel gameModel = _gameController.model;
			SetMoney(gameModel.currentMoney);
		}
		

		/// <summary>
		/// Returns at once while the game controller is disabled, leaving every label at its last
		/// value.
		/// </summary>
		private void Update()
		{
			if (!_gameController.isEnabled)
			{
				return;
			}
			
			GameModel gameModel = _gameController.model;
			
			if (!_lockMoney)
			{
				RefreshMoney();
			}

			string moneyEarningsUnits;
			moneyEarningsLabel.text = gameModel.moneyEarnings.ToPerSecondUnit(out moneyEarningsUnits);
			moneyEarningsUnitLabel.text = moneyEarningsUnits;

			// Farms beyond the tap bonus widget count are skipped. With 5 farm models and 4
			// widgets, farms 0 to 3 are refreshed.
			int actualMaxFarmsAmount = _farmSystem.modelManager.models.Count;
			int iterateFarmsAmount = Mathf.Min(actualMaxFarmsAmount, tapBonusWidgets.Length);
			for (int farmIndex = 0; farmIndex < iterateFarmsAmount; farmIndex++)
			{
				UpdateFarm(farmIndex);
			}

			// Remaining time is clamped at zero. With end 1000 and now 940 the label shows 60
			// seconds; at now 1010 it is 0, so the video label returns and the timer hides.
			int endPowerUpTimestamp = _gameController.model.finishVideoPowerUpTimestamp;
			int currentTimestamp = _serverTimeController.GetServerTimestamp();
			int remainingTime = Mathf.Max(endPowerUpTimestamp - currentTimestamp, 0);
			if (remainingTime > 0)
			{
				videoPowerUpLabel.SetActive(false);
				timeLeftContainer.SetActive(true);

				timeLeftLabel.text = remainingTime.ToShortReadableTime();
				videoButtonAnimator.SetBool("Play", false);
			}
			else
			{
				videoPowerUpLabel.SetActive(true);
				timeLeftContainer.SetActive(false);

				// Offline, the video button stops its attention animation.
				if (_userModel.isOffline)
				{
					videoButtonAnimator.SetBool("Play", false);
				}
				else
				{
					videoButtonAnimator.SetBool("Play", true);
				}
			}

			// Widget i shows the booster whose enum value is i, so the widget order must follow
			// the enum.
			for (int boosterIndex = 0; boosterIndex < boosterBonusWidgets.Length; boosterIndex++)
			{
				BoosterBonusWidget boosterBonusWidget = boosterBonusWidgets[boosterIndex];
				
				var boosterType = (BoosterStaticModel.eBoosterId)boosterIndex;
				int endTimestamp = gameModel.GetBoosterEndTimestamp(boosterType);
				// An end timestamp of zero or less means the booster was never started, and an
				// expired one is hidden the same way.
				if (endTimestamp > 0)
				{
					int boosterRemainingTime = endTimestamp - currentTimestamp;
					if (boosterRemainingTime > 0)
					{
						boosterBonusWidget.timeLeftLabel.text = boosterRemainingTime.ToCronometer(minUnit: ExtensionMethods.TIME_UNIT.HOURS);
						boosterBonusWidget.Show();
					}
					else
					{
						boosterBonusWidget.Hide();
					}
				}
				else
				{
					boosterBonusWidget.Hide();
				}
			}
		}

		/// <summary>
		/// Farm index must be below the model count and both widget arrays, and fullWarningWidgets
		/// needs entry 2*farmIndex+1.
		/// </summary>
		private void UpdateFarm(int farmIndex)
		{
			GameModel gameModel = _gameController.model;
			FarmModel farmModel = _farmSystem.modelManager.models[farmIndex];
			TapBonusWidget tapBonusWidget = tapBonusWidgets[farmIndex];
			PlantBarWidget plantBarWidget = plantBarWidgets[farmIndex];

			if (cookingController == null)
			{
				RefreshCookingController(null);
			}
			
			
			plantBarWidget.plantsLabel.text = farmModel.plants.ToDotSeparated();

			// Ready to evolve alert
			int fruitLevelCount = farmModel.staticModel.fruit_values.Length;
			// Both indexes are clamped to fruitLevelCount - 1 so the price lookups stay in range once
			// the last level is reached. With 5 fruit values and level 4 discovered, the index is
			// Min(5, 4) = 4, so the alert keeps comparing against the last price.
			int nextFruitLvlToDiscover = Mathf.Min(farmModel.fruitLevelDiscovered + 1, fruitLevelCount - 1);
			double newFruitMoneyCost = farmModel.staticModel.discover_prices[nextFruitLvlToDiscover];
			
			int nextPlantLvl = Mathf.Min(farmModel.dynamicModel.level + 1, fruitLevelCount - 1);
			double evolveMoneyCost = farmModel.staticModel.evolve_prices[nextPlantLvl];
			
			// Either price strictly below current money turns on the engineer's alert. A farm
			// without an engineer is skipped silently.
			if (newFruitMoneyCost < gameModel.currentMoney || evolveMoneyCost < gameModel.currentMoney)
			{
				if (farmModel.engineer != null)
				{
					farmModel.engineer.ShowAlert();
				}
			}
			else
			{
				if (farmModel.engineer != null)
				{
					farmModel.engineer.HideAlert();
				}
			}
			
			// Two decimals are always shown, so a multiplier of 1.5 reads "x1.50".
			tapBonusWidget.tapBonusLabel.text = "x" + farmModel.tapValueMultiplier.ToString("0.00");

			// The bar shows heat, the complement of resistance. Resistance 0.2 gives heat 0.8,
			// which falls in the up-to-85 color band.
			float resistancePercentage = farmModel.GetResistancePercentage();
			tapBonusWidget.resistanceBar.value = 1f - resistancePercentage;
			Color actualColor = GetColorResistance(1f - resistancePercentage);
			
			if(thermometerController != null)
			{
				thermometerController.SetFillAmount(1f - resistancePercentage);
				thermometerController.SetColorMaterial(actualColor);
			}
			
			// Resistance at or below 0.02, meaning heat of at least 0.98, counts as maximum heat.
			if (resistancePercentage <= 0.02f)
			{
				ShowMaxHeatEffect();
			}
			else
			{
				HideMaxHeatEffect();
			}

			tapBonusWidget.fillBar.color = actualColor;
			// The widget and thermometer stay visible while there is any heat or a multiplier
			// above 1.
			if ((resistancePercentage < 1f) || farmModel.tapValueMultiplier > 1f)
			{ 
				tapBonusWidget.Show();
				if (thermometerController != null)
				{
					thermometerController.Show();
				}
			}
			else
			{
				tapBonusWidget.Hide();
				if (thermometerController != null)
				{
					thermometerController.Hide();
				}
			}

			// Full warning widgets

			if (cookingController != null)
			{
				FullWarningWidget fullCropWarningWidget = fullWarningWidgets[farmIndex * 2];
				if (farmModel.cropWarningMode == FarmModel.eWarningMode.ENABLED)
				{	// Crop is full, show warning.
					
					cookingController.ShowAlert();
				}
				else
				{
					cookingController.HideAlert();
				}
			}
			

			// The vehicle-full state turns on the mechanic's alert when the farm has a mechanic.
			FullWarningWidget fullVehicleWidget = fullWarningWidgets[farmIndex * 2 + 1];
			if (farmModel.vehicleWarningMode == FarmModel.eWarningMode.ENABLED)
			{	// Vehicle is full, show warning.
				if (farmModel.mechanic != null)
				{
					farmModel.mechanic.ShowAlert();
				}
			}
			else
			{
				if (farmModel.mechanic != null)
				{
					farmModel.mechanic.HideAlert();
				}
			}
		}

		/// <summary>
		/// Starts only when no effect is held or the held one has stopped, so repeated calls do not
		/// restart it. It needs the cooking controller for its position, takes a pooled particle
		/// once, and plays the steam sound only when the effect was not already playing.
		/// </summary>
		private void ShowMaxHeatEffect()
		{
			if (itsBurningParticles == null || itsBurningParticles.effect.isStopped)
			{	// Didn't show the fx, then show it.
				if (cookingController != null)
				{
					if (itsBurningParticles == null)
					{
						itsBurningParticles = GameObjectPool.instance.getObject("FX_ItsBurning").GetComponent<PooledParticle>();
					}
					itsBurningParticles.SetParentTransform(cookingController.fxTapPosition);

					if (!itsBurningParticles.effect.isPlaying)
					{
						_musicSystem.PlayUISound("steam_pot");
					}

					itsBurningParticles.effect.Play();
				}
			}
		}

		/// <summary>
		/// Drops the reference after stopping, so the next ShowMaxHeatEffect takes a fresh pooled
		/// object.
		/// </summary>
		private void HideMaxHeatEffect()
		{
			if (itsBurningParticles != null)
			{	// Fx showed, hide.
				itsBurningParticles.effect.Stop();
				itsBurningParticles = null;
			}
		}

		#region Button click

        public void OnShopButtonClick()
		{
			ShopPopup shopPopup = _menuProvider.GetMenuNow<ShopPopup>("ShopPopup");
			shopPopup.Show();
		}

		public void OnSettingsButtonClick()
		{
			SettingsPopup settingsPopup = _menuProvider.GetMenuNow<SettingsPopup>("SettingsPopup");
			settingsPopup.Show();
		}

		public void OnPrestigeButtonClick()
		{
			PrestigePopup prestigePopup = _menuProvider.GetMenuNow<PrestigePopup>("PrestigePopup");
			prestigePopup.Show();
		}
		
		/// <summary>
		/// Opens the quest popup while a local quest exists, and otherwise the challenges popup,
		/// the same split RefreshQuestButton uses.
		/// </summary>
		public void OnQuestButtonClick()
		{
			if (_gameController.model.currentLocalQuest != null)
			{
				QuestPopup questPopup = _menuProvider.GetMenuNow<QuestPopup>("QuestPopup");
				questPopup.Show();
			}
			else
			{
				ChallengesPopup challengesPopup = _menuProvider.GetMenuNow<ChallengesPopup>("ChallengesPopup");
				challengesPopup.Show();
			}
		}

		public void OnVideoButtonClick()
		{
			MultiplyEarningsPopup multiplyEarningsPopup = _menuProvider.GetMenuNow<MultiplyEarningsPopup>("MultiplyEarningsPopup");
			multiplyEarningsPopup.Show();
		}

		public void OnPremiumResearchButtonClick()
		{
			PremiumResearchPopup premiumResearchPopup = _menuProvider.GetMenuNow<PremiumResearchPopup>("PremiumResearchPopup");
			premiumResearchPopup.Show();
		}

		/// <summary>
		/// A null farm model is passed before showing.
		/// </summary>
		public void OnResearchButtonClick()
		{
			ResearchPopup researchPopup = _menuProvider.GetMenuNow<ResearchPopup>("ResearchPopup");
			researchPopup.SetFarmModel(null);
			researchPopup.Show();
		}

		/// <summary>
		/// typeIndex names the farm, not the widget's position in the array.
		/// </summary>
		private void OnCropFullWarningWidgetClick(FullWarningWidget fullWarningWidget)
		{
			OnCropButtonClick(fullWarningWidget.typeIndex);
		}

		public void OnCropButtonClick(int index)
		{
			FarmModel farmModel = _farmSystem.GetModel(index);
			CropPopup cropPopup = _menuProvider.GetMenuNow<CropPopup>("CropPopup");
			cropPopup.SetFarmModel(farmModel);
			cropPopup.Show();
		}

		private void OnVehicleFullWarningWidgetClick(FullWarningWidget fullWarningWidget)
		{
			FarmModel farmModel = _farmSystem.GetModel(fullWarningWidget.typeIndex);
			ShippingDepotPopup shippingDepotPopup = _menuProvider.GetMenuNow<ShippingDepotPopup>("ShippingDepotPopup");
			shippingDepotPopup.SetFarmModel(farmModel);
			shippingDepotPopup.Show();
		}
		
		/// <summary>
		/// The index set in RefreshPlantBarWidgets selects the farm shown in the popup.
		/// </summary>
		public void OnPlantButtonClick(RadioButton plantButton)
		{
			EvolutionPopup evolutionPopup = _menuProvider.GetMenuNow<EvolutionPopup>("EvolutionPopup");
			FarmModel farmModel = _farmSystem.GetModel(plantButton.index);

			evolutionPopup.SetFarmModel(farmModel);
			evolutionPopup.Show();

		}
		
		public void OnBoosterInventoryButtonClick()
		{
			BoosterInventoryPopup boosterInventoryPopup = _menuProvider.GetMenuNow<BoosterInventoryPopup>("BoosterInventoryPopup");
			boosterInventoryPopup.Show();
		}

		/// <summary>
		/// When not signed in, it authenticates first and, on success, refreshes the icon and opens
		/// achievements. A failure is only logged. When already signed in it opens achievements
		/// directly.
		/// </summary>
		public void OnGooglePlayButtonClick()
		{
            if (!_authenticateSystem.IsAuthenticated())
            {
            	_authenticateSystem.Authenticate(info =>
				{
					RefreshSocialStatus();
					ShowBadges(info);
				}, error => { UnityEngine.Debug.LogError("OnGooglePlayButtonClick Authenticate fail: " + error); });
            }
            else
            {
                ShowBadges(string.Empty);
            }
		}
		
		
			
		/// <summary>
		/// After the achievements UI reports back, it stores the current sign-in state under
		/// HasBeenAuthenticated and recolors the button.
		/// </summary>
		private void ShowBadges(string info)
		{
			UnityEngine.Debug.Log("antes de mostrar achievements. User autenticado? " + _authenticateSystem.IsAuthenticated());
			GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI(status =>
			{

                if (_authenticateSystem.IsAuthenticated())
                {
                    PlayerPrefsX.SetBool("HasBeenAuthenticated", true);
                }
                else
                {
                    PlayerPrefsX.SetBool("HasBeenAuthenticated", false);
                }
                
                UnityEngine.Debug.Log("despues de mostrar achievements. User autenticado? " + _authenticateSystem.IsAuthenticated());
				RefreshSocialStatus();
			});
		}

		#endregion
		
		/// <summary>
		/// Relies on the static colors loaded by the first OnInAnimationStart.
		/// </summary>
		public void RefreshSocialStatus()
		{
			if (_authenticateSystem.IsAuthenticated())
			{
				googlePlayButton.icon.color = _googlePlayButtonConnectedColor;
			}
			else
			{
				googlePlayButton.icon.color = _googlePlayButtonDisconnectedColor;
			}
		}

		/// <summary>
		/// The icon shows whenever the player holds at least one item.
		/// </summary>
		public void RefreshBoosterInventoryNotificationIcon()
		{
			if (_gameDynamicModel.items.Count > 0)
			{
				boosterInventoryNotificationIcon.SetActive(true);
			}
			else
			{
				boosterInventoryNotificationIcon.SetActive(false);
			}
		}
		
		/// <summary>
		/// An active ULTRA_CAT booster overrides the heat bands. Otherwise the bounds are
		/// inclusive: 0.5 gives the up-to-50 color, 0.6 up-to-75, 0.8 up-to-85 and 0.9 the top
		/// color.
		/// </summary>
		private Color GetColorResistance(float percentage)
		{
			int currentTimestamp = _serverTimeController.GetServerTimestamp();
			
			int ultraCatEndTimestamp = _gameController.model.GetBoosterEndTimestamp(BoosterStaticModel.eBoosterId.ULTRA_CAT);
			if (ultraCatEndTimestamp > currentTimestamp)
			{
				return _colorBlue;
			}
			
			if (percentage <= .5f)
			{
				return _colorUntil50;
			}
			if (percentage <= .75f)
			{
				return _colorUntil75;
			}
			if (percentage <= .85f)
			{
				return _colorUntil85;
			}
			
			return _colorUpper85;		
		}
	}
}
