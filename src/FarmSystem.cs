/*
 * Runs the idle-farm economy for every farm held in modelManager. Each frame, UpdateSystem turns
 * plants, fruit capacity, fruit value and active boosters into money, grows plants and regenerates
 * tap resistance, then updates quests, cash achievements, challenge completion and the tutorial or
 * review prompts. Taps go through AddPlants and research purchases through UpgradeResearch, and
 * both depend on RefreshResearch to rebuild the stat multipliers stored on FarmModel and
 * GameModel. Offline or silo earnings are computed in closed form by CalculateMoneyEarned, which
 * splits the span at each booster and video power-up expiry. Enable caches the config, main menu
 * and booster models these methods read, while Disable drops the menu and boosters, empties
 * modelManager and ends the ancient-seed subscription.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Quests;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using zaltanix.ui;
using UnityEngine;
using Zenject;

namespace zaltanix.idlechoco
{
	public class FarmSystem
	{
		/// <summary>
		/// Zenject fills these fields by injection, so they stay null until the container has
		/// injected this instance. Enable checks _gameStaticModel for exactly that case, and
		/// _userModel is the binding registered under the id "localplayer".
		/// </summary>
		[Inject] private GameController _gameController;
		[Inject] private GameStaticModel _gameStaticModel;
		[Inject] private ServerTimeController _serverTimeController;
		[Inject] private MenuController _menuController;
		[Inject(Id = "localplayer")] private UserModel _userModel;
		[Inject] private CharacterSystem _characterSystem;
		[Inject] private MapSystem _mapSystem;
		[Inject] private MenuProvider _menuProvider;
		[Inject] private UserController _userController;
		[Inject] private BadgesDispatcher _badgesDispatcher;

		/// <summary>
		/// Ascending plant-count thresholds. When a tap carries the plant count across the entry at
		/// index i, AddTestPlants unlocks achievement FARM_PLANTS_(i+1).
		/// </summary>
		public static double[] achievement_farm_plants = { 30, 50000, 250000, 1000000, 50000000, 150000000, 300000000 };
		/// <summary>
		/// Ascending cash thresholds, checked once per UpdateSystem. When the balance crosses the
		/// entry at index i within a frame, achievement CASH_MONEY_(i+1) unlocks.
		/// </summary>
		public static double[] achievement_cash_money = { 1000000, 1000000000, 1000000000000, 1000000000000000, 1000000000000000000000d, 1000000000000000000000000000000000d };
		private const string appStoreId = "YOUR_APP_STORE_ID";
		/// <summary>
		/// Prefix for the per-index review flags, which are stored as AppReviewShown_{index}
		/// through PlayerPrefsX.
		/// </summary>
		private const string KEY_APP_REVIEW_SHOWN = "AppReviewShown";
		private const string KEY_APP_REVIEW_SHOWN_INDEX = "AppReviewShownIndex";
		public const string MANAGER_RESEARCH_ID = "UNLOCK_MANAGER";
		/// <summary>
		/// ResetFarm seeds cropPlantModes with the negative of this value for its single crop slot.
		/// </summary>
		public const int CROP_PLANT_MODE_DELTA = 2;
		/// <summary>
		/// Upper bound for extractorLevel when UpgradeResearch raises it after the first level of a
		/// manager research.
		/// </summary>
		public const int MAX_EXTRACTOR_LEVEL = 7;

		public bool GetAppReviewShown(int index) { return PlayerPrefsX.GetBool($"{KEY_APP_REVIEW_SHOWN}_{index}"); }
		public void SetAppReviewShown(int index, bool value) { PlayerPrefsX.SetBool($"{KEY_APP_REVIEW_SHOWN}_{index}", value); }
		/// <summary>
		/// Index of the next review threshold to consider. It is kept in PlayerPrefs, starts at 0,
		/// and UpdateTutorialStatus advances it after each prompt it shows.
		/// </summary>
		public int CurrentAppReviewShownIndex
		{
			get { return PlayerPrefs.GetInt(KEY_APP_REVIEW_SHOWN_INDEX, 0); }
			set { PlayerPrefs.SetInt(KEY_APP_REVIEW_SHOWN_INDEX, value); }
		}

		/// <summary>
		/// Template ids that UpgradeResearch treats as manager research. Buying the first level of
		/// any of them raises the farm's extractor level.
		/// </summary>
		public static readonly List<string> MANAGER_RESEARCHES_IDS = new List<string>()
		{
			MANAGER_RESEARCH_ID,
			"MANAGER_SPEECH",
			"MANAGER_PHONE",
			"BUSINESS_MANAGER",
			"NEURONAL_MANAGER",
			"ULTIMATE_MANAGER",
		};

		private GameConfigStaticModel _gameConfig;
		private MainMenu _mainMenu;
		/// <summary>
		/// Cached by Enable and cleared by Disable. GetTemporaryValueBonus reads their bonus
		/// values, so money calculations need Enable to have run first.
		/// </summary>
		private BoosterStaticModel _bolt2StaticModel;
		private BoosterStaticModel _bolt4StaticModel;
		private BoosterStaticModel _bolt50StaticModel;
		/// <summary>
		/// Latest ancient_seeds value pushed by the subscription made in Enable. It scales
		/// GetInfinitySeedsBonus and is 0 until the subscription delivers a value.
		/// </summary>
		private int _ancientSeeds;

		/// <summary>
		/// Created here and passed as the same instance to every UnlockFarmTierAchievement call, so
		/// whatever it holds persists across research purchases.
		/// </summary>
		private Dictionary<int, bool> _areResearchTiersCompleted = new Dictionary<int, bool>();

		private IDisposable _subscription;

		/// <summary>
		/// modelManager is created here so it is never null, even before Enable or after Disable,
		/// which replaces it with a fresh, empty manager.
		/// </summary>
		public FarmSystem()
		{
			modelManager = new ModelManager<FarmModel>();
		}

		public ModelManager<FarmModel> modelManager { get; private set; }

		/// <summary>
		/// Returns early when injection has not happened yet, leaving every cache null. Enable may
		/// be called again: any existing ancient-seed subscription is removed before a new one is
		/// made, so callbacks never stack.
		/// </summary>
		public void Enable()
		{
			if (_gameStaticModel == default)
			{
				return;
			}

			_gameConfig = _gameStaticModel.GetGameConfig();
			_mainMenu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");

			_bolt2StaticModel = _gameStaticModel.GetBooster(BoosterStaticModel.eBoosterId.BOLT_2.ToString());
			_bolt4StaticModel = _gameStaticModel.GetBooster(BoosterStaticModel.eBoosterId.BOLT_4.ToString());
			_bolt50StaticModel = _gameStaticModel.GetBooster(BoosterStaticModel.eBoosterId.BOLT_50.ToString());
			if (_subscription != default)
			{
				_userController.UnSubscribeLocal(_subscription);
			}

			_subscription = _userController.SubscribeLocal("ancient_seeds", (int seeds) =>
			{
				_ancientSeeds = seeds;
			});
		}

		public void Disable()
		{
			_mainMenu = default;
			_bolt2StaticModel = default;
			_bolt4StaticModel = default;
			_bolt50StaticModel = default;
			modelManager = new ModelManager<FarmModel>();
			if (_subscription != default)
			{
				_userController.UnSubscribeLocal(_subscription);
				_subscription = default;
			}
		}

		/// <summary>
		/// Derived stats are refreshed before the farm is registered, so UpdateSystem never sees it
		/// with unset maxPlants, capacities or multipliers.
		/// </summary>
		public void AddModel(FarmModel model)
		{
			RefreshFarm(model);
			modelManager.AddModel(model);
		}

		public FarmModel GetModel(int id)
		{
			return modelManager.GetModel(id);
		}

		public void RemoveModel(int id)
		{
			modelManager.RemoveModel(id);
		}

		/// <summary>
		/// Base stats are computed first and then every research type is reapplied. Handlers such
		/// as MAX_PLANTS_MULT or VEHICLE_CAPACITY_MULT call their Refresh method again with the new
		/// multiplier, so values from the first pass that used old multipliers get recomputed.
		/// </summary>
		public void RefreshFarm(FarmModel farmModel)
		{
			RefreshMaxPlants(farmModel);
			RefreshMaxResistance(farmModel);
			RefreshResistanceRegeneration(farmModel);
			RefreshFruitValue(farmModel);
			RefreshVehicleCapacity(farmModel);
			RefreshTruckCapacity(farmModel);
			// Casts each integer from 0 to 25 to a research type and reapplies it. A value with no
			// matching case in RefreshResearch's switch computes a modifier but stores nothing.
			for (int i = 0; i < 26; i++)
			{
				ResearchStaticModel.eResearchType type = (ResearchStaticModel.eResearchType)i;
				RefreshResearch(farmModel, type);
			}

			// Recounts total research levels and the highest tier that has at least one level. The
			// tier starts at 1, so a farm with no research still reports tier 1.
			farmModel.researchLevelsCount = 0;
			farmModel.researchHighestTier = 1;
			for (int i = 0; i < farmModel.researches.Count; i++)
			{
				ResearchModel researchModel = farmModel.researches[i];
				farmModel.researchLevelsCount += researchModel.level;
				if (researchModel.level > 0)
				{
					farmModel.researchHighestTier = Math.Max(farmModel.researchHighestTier, researchModel.tier);
				}
			}
		}

		/// <summary>
		/// Returns a farm to its starting state: research levels go to 0, crop, vehicle and truck
		/// lists hold a single slot at level 0, plants are cleared, money goes back to 100, and
		/// every character is removed through CharacterSystem. RefreshFarm runs only after the
		/// levels change so the derived stats match them. Resistance is then filled to the newly
		/// computed maximum.
		/// </summary>
		public void ResetFarm(FarmModel farmModel)
		{
			for (int i = 0; i < farmModel.researches.Count; i++)
			{
				ResearchModel researchModel = farmModel.researches[i];
				researchModel.level = 0;
			}

			FarmDynamicModel dynamicModel = farmModel.dynamicModel;
			dynamicModel.cropLevels.Clear();
			dynamicModel.cropLevels.Add(0);
			// cropPlantModes is reduced to a single entry, matching the single crop level added
			// above.
			farmModel.cropPlantModes.Clear();
			farmModel.cropPlantModes.Add(-CROP_PLANT_MODE_DELTA);
			dynamicModel.vehicleLevels.Clear();
			dynamicModel.vehicleLevels.Add(0);
			dynamicModel.truckLevels.Clear();
			dynamicModel.truckLevels.Add(0);
			dynamicModel.fruitsProduced = 0;
			dynamicModel.plants = 0;
			farmModel.tapValueMultiplier = 1.0f;
			// Money lives on the shared GameModel, so resetting any one farm also resets the
			// global balance and earnings rates.
			GameModel gameModel = _gameController.model;
			gameModel.currentMoney = 100;
			gameModel.moneyEarnings = 0;
			gameModel.baseMoneyEarnings = 0;
			_characterSystem.ResetGameFarmModel(farmModel);
			// Each character goes through RemoveCharacter before its list is cleared. Clearing
			// first would drop the references without removing the characters.
			for (int i = 0; i < farmModel.farmers.Count; i++)
			{
				CharacterController farmer = farmModel.farmers[i];
				_characterSystem.RemoveCharacter(farmer);
			}

			farmModel.farmers.Clear();
			for (int i = 0; i < farmModel.chefs.Count; i++)
			{
				CharacterController chef = farmModel.chefs[i];
				_characterSystem.RemoveCharacter(chef);
			}

			farmModel.chefs.Clear();
			for (int i = 0; i < farmModel.managers.Count; i++)
			{
				CharacterController manager = farmModel.managers[i];
				_characterSystem.RemoveCharacter(manager);
			}

			farmModel.managers.Clear();
			// Single-slot roles are removed only when present and then nulled, so a second reset
			// skips them.
			if (farmModel.mayor != default)
			{
				_characterSystem.RemoveCharacter(farmModel.mayor);
				farmModel.mayor = default;
			}

			if (farmModel.engineer != default)
			{
				_characterSystem.RemoveCharacter(farmModel.engineer);
				farmModel.engineer = default;
			}

			if (farmModel.mechanic != default)
			{
				_characterSystem.RemoveCharacter(farmModel.mechanic);
				farmModel.mechanic = default;
			}

			if (farmModel.scientist != default)
			{
				_characterSystem.RemoveCharacter(farmModel.scientist);
				farmModel.scientist = default;
			}

			if (farmModel.premiumScientist != default)
			{
				_characterSystem.RemoveCharacter(farmModel.premiumScientist);
				farmModel.premiumScientist = default;
			}

			farmModel.cropWarningMode = FarmModel.eWarningMode.NONE;
			farmModel.vehicleWarningMode = FarmModel.eWarningMode.NONE;
			RefreshFarm(farmModel);
			farmModel.resistance = farmModel.maxResistance;
		}

		/// <summary>
		/// A normal tap is worth one plant.
		/// </summary>
		public bool AddPlants(FarmModel farmModel)
		{
			return AddTestPlants(farmModel, 1);
		}

		/// <summary>
		/// Returns whether the tap counted. It fails when the farm is already full, or when
		/// resistance is below 1 while ULTRA_CAT is inactive. While ULTRA_CAT is active, taps cost
		/// no resistance.
		/// </summary>
		public bool AddTestPlants(FarmModel farmModel, double numPlants)
		{
			if (farmModel.plants >= farmModel.maxPlants)
			{
				return false;
			}

			// Set before the resistance check, so even a tap rejected for low resistance restarts
			// the wait before UpdateFarm regenerates resistance.
			farmModel.lastClickTimeLeft = farmModel.staticModel.resistance_regen_wait;
			int timestamp = _serverTimeController.GetServerTimestamp();
			int ultraCatEndTimestamp = _gameController.model.GetBoosterEndTimestamp(BoosterStaticModel.eBoosterId.ULTRA_CAT);
			if (farmModel.resistance < 1.0f && ultraCatEndTimestamp < timestamp)
			{
				return false;
			}

			double oldPlants = farmModel.plants;
			// Clamped to maxPlants, so a large numPlants fills the farm and goes no further.
			farmModel.plants = Math.Min(farmModel.plants + numPlants, farmModel.maxPlants);
			if (ultraCatEndTimestamp < timestamp)
			{
				--farmModel.resistance;
			}

			// The multiplier first jumps to at least its floor of maxTapValueMult + 1, then grows
			// by tap_bonus_per_tap times that factor, up to (tap_bonus +
			// maxTapValueMultiplierIncrease) times the factor. Example: with maxTapValueMult 0,
			// tap_bonus 3, an increase of 0 and a per-tap bonus of 0.5, a multiplier of 1 goes to
			// 1.5, 2, 2.5 and reaches the cap of 3 after four taps.
			float maxTapValue = (farmModel.staticModel.tap_bonus + farmModel.maxTapValueMultiplierIncrease) * (farmModel.maxTapValueMult + 1);
			farmModel.tapValueMultiplier = Mathf.Min(Mathf.Max(farmModel.tapValueMultiplier, farmModel.maxTapValueMult + 1) + farmModel.staticModel.tap_bonus_per_tap * (farmModel.maxTapValueMult + 1), maxTapValue);
			// Reads the cached main menu, so this needs Enable to have run. The widget is chosen
			// by the farm's type_index.
			PlantBarWidget plantBarWidget = _mainMenu.plantBarWidgets[farmModel.staticModel.type_index];
			plantBarWidget.addPlantsFx.Play();
			_gameController.SetQuestProgress(LocalQuestModel.eType.FARM_PLANTS, farmModel.plants);
			// Thresholds are walked from highest to lowest, so every threshold this tap crossed
			// unlocks. The walk stops at the first threshold that was already reached before the
			// tap, because all lower ones were reached too. Example: going from 40000 to 60000
			// plants unlocks FARM_PLANTS_2 at 50000, then stops at 30.
			for (int i = achievement_farm_plants.Length - 1; i >= 0; i--)
			{
				double threshold = achievement_farm_plants[i];
				if (farmModel.plants >= threshold)
				{
					if (oldPlants < threshold)
					{
						_badgesDispatcher.UnlockAchievement("FARM_PLANTS_" + (i + 1));
					}
					else
					{
						break;
					}
				}
			}

			return true;
		}

		public double GetPrestigeEarned()
		{
			GameModel model = _gameController.model;
			double seeds = TransformMoneyToSeed(model.totalMoneyEarned);
			return Math.Floor(seeds);
		}

		/// <summary>
		/// seeds = (infinitySeedEarnedMultiplier + 1) × (money /
		/// prestige_earned_divider)^prestige_earned_exponent. Example: a divider of 1e6, an
		/// exponent of 0.5 and a multiplier of 0 turn 1e10 money into 100 seeds.
		/// </summary>
		public double TransformMoneyToSeed(double money)
		{
			GameModel model = _gameController.model;
			return (model.infinitySeedEarnedMultiplier + 1f) * Math.Pow(money / _gameConfig.prestige_earned_divider, _gameConfig.prestige_earned_exponent);
		}

		/// <summary>
		/// Exact inverse of TransformMoneyToSeed under the same config and multiplier. With the
		/// numbers above, 100 seeds map back to 1e10 money.
		/// </summary>
		public double TransformSeedToMoney(double seeds)
		{
			GameModel model = _gameController.model;
			return Math.Pow(seeds / (model.infinitySeedEarnedMultiplier + 1f), 1 / _gameConfig.prestige_earned_exponent) * _gameConfig.prestige_earned_divider;
		}

		/// <summary>
		/// Buys levelsEarned levels at once. The purchase is refused when it would exceed max_level
		/// or when money falls short. Otherwise money is spent, the level and farm counters rise,
		/// and RefreshResearch reapplies the type before quests and achievements are updated.
		/// </summary>
		public bool UpgradeResearch(FarmModel farmModel, ResearchModel researchModel, int levelsEarned = 1)
		{
			if (researchModel.level + levelsEarned > researchModel.staticModel.max_level)
			{
				return false;
			}

			// Price tables are per farm type, picked by type_index. Each bought level is priced at
			// its own level index, and the prices are summed.
			double[] prices = researchModel.staticModel.prices[farmModel.staticModel.type_index];
			double price = 0;
			for (int i = 0; i < levelsEarned; i++)
			{
				price += ResearchModel.GetPrice(prices, researchModel.level + i);
			}

			// The multiplier is added as a fraction of the sum. Example: a sum of 1000 with
			// researchCostMultiplier -0.2 costs 800.
			price += price * farmModel.researchCostMultiplier;
			if (_gameController.model.currentMoney < price)
			{
				return false;
			}

			GameModel gameModel = _gameController.model;
			if (gameModel == default)
			{
				return false;
			}

			int oldLevel = researchModel.level;
			gameModel.currentMoney -= price;
			researchModel.level += levelsEarned;
			farmModel.researchLevelsCount += levelsEarned;
			farmModel.researchHighestTier = Math.Max(farmModel.researchHighestTier, researchModel.staticModel.tier);
			RefreshResearch(farmModel, researchModel.type);
			// Runs only for the first level of a manager research. For each crop slot whose level
			// is 0 or higher, extractorLevel goes up by one, never past MAX_EXTRACTOR_LEVEL, and
			// the map extractor is redrawn.
			if (oldLevel <= 0 && MANAGER_RESEARCHES_IDS.Contains(researchModel.templateId))
			{
				for (int i = 0; i < farmModel.dynamicModel.cropLevels.Count; i++)
				{
					int cropLevel = farmModel.dynamicModel.cropLevels[i];
					if (cropLevel >= 0)
					{
						if (farmModel.dynamicModel.extractorLevel < MAX_EXTRACTOR_LEVEL)
						{
							++farmModel.dynamicModel.extractorLevel;
						}

						_mapSystem.RefreshMapExtractor(farmModel);
					}
				}
			}

			_gameController.IncreaseQuestProgress(LocalQuestModel.eType.RESEARCH_AMOUNT, levelsEarned);
			_badgesDispatcher.IncrementAchievement("RESEARCH_AMOUNT", levelsEarned, 30);
			LocalQuestModel localQuest = gameModel.currentLocalQuest;
			// For a FARM_TIER local quest, the target tier is the first local goal value. Quest
			// progress is recomputed only when the bought research belongs to that tier.
			if (localQuest != default && localQuest.type == LocalQuestModel.eType.FARM_TIER && gameModel.currentQuest is { } quest)
			{
				double tier = quest.Template.local_goal_values[0];
				int intTier = (int)tier;
				if (intTier == researchModel.tier)
				{
					_gameController.RefreshQuestProgress();
				}
			}

			_gameController.UnlockFarmTierAchievement(farmModel, _areResearchTiersCompleted);
			return true;
		}

		/// <summary>
		/// Per-frame tick. Both earnings rates are zeroed and rebuilt from each farm's UpdateFarm
		/// contribution. The balance from before the tick is kept so cash thresholds crossed during
		/// this frame can be detected.
		/// </summary>
		public void UpdateSystem(float deltaTime)
		{
			int serverTimestamp = _serverTimeController.GetServerTimestamp();
			GameModel model = _gameController.model;
			if (model == default)
			{
				return;
			}

			double currentMoneyBefore = model.currentMoney;
			model.moneyEarnings = 0;
			model.baseMoneyEarnings = 0;
			for (int i = 0; i < modelManager.models.Count; i++)
			{
				FarmModel farmModel = modelManager.models[i];
				UpdateFarm(farmModel, deltaTime, serverTimestamp);
			}

			_gameController.SetQuestProgress(LocalQuestModel.eType.MONEY_SECOND, model.baseMoneyEarnings);
			_gameController.SetQuestProgress(LocalQuestModel.eType.LIFETIME_MONEY, model.totalMoneyEarned);
			_gameController.SetQuestProgress(LocalQuestModel.eType.CASH_MONEY, model.currentMoney);
			double currentMoney = model.currentMoney;
			// Same highest-to-lowest walk as the plant achievements, comparing the balance before
			// and after this frame.
			for (int i = achievement_cash_money.Length - 1; i >= 0; i--)
			{
				double threshold = achievement_cash_money[i];
				if (currentMoney >= threshold)
				{
					if (currentMoneyBefore < threshold)
					{
						_badgesDispatcher.UnlockAchievement("CASH_MONEY_" + (i + 1));
					}
					else
					{
						break;
					}
				}
			}

			// A challenge still at progress 0 completes when every configured farm exists and farm
			// i holds at least the plant count the code reads from local_goal_values[i * 2 + 1].
			if (model.currentLocalChallenge != default && model.currentLocalChallenge.progressValue == 0)
			{
				bool completed = true;
				if (modelManager.models.Count < _gameStaticModel.farms.Count)
				{
					completed = false;
				}
				else
				{
					Quest quest = model.currentChallenge;
					for (int i = 0; i < modelManager.models.Count; i++)
					{
						FarmModel farmModel = modelManager.models[i];
						double plantsRequirement = quest.Template.local_goal_values[i * 2 + 1];
						if (farmModel.plants < plantsRequirement)
						{
							completed = false;
							break;
						}
					}
				}

				if (completed)
				{
					// The completed challenge is stored in the per-group table under its group id,
					// then a new challenge is requested and the main menu's quest button is
					// refreshed.
					model.currentLocalChallenge.progressValue = 1;
					model.currentLocalChallenges[model.currentChallenge.Template.group_id] = model.currentLocalChallenge;
					_gameController.SetNewChallenge();
					_mainMenu.RefreshNewQuestButton();
				}
			}

			UpdateTutorialStatus();
		}

		/// <summary>
		/// Starts at most one tutorial per call, and only when no tutorial is running and no popup
		/// is on top. It reads the first farm, so at least one farm must be registered. The evolve
		/// tutorial takes precedence. The prestige tutorial starts only when earnable seeds reach
		/// tutorial_infinity_seeds or the player already holds seeds.
		/// </summary>
		public void UpdateTutorialStatus()
		{
			GameModel model = _gameController.model;
			if (!_userModel.isTutorialRunning && _menuController.PeekTopPopup() == default)
			{
				FarmModel farmModel = modelManager.models[0];
				if (_gameController.evolveTutorial.CanBeEnabled() &&
					(farmModel.dynamicModel.level > 0 || (farmModel.dynamicModel.level == 0 && farmModel.fruitLevelDiscovered >= 1)) &&
					model.currentMoney >= farmModel.staticModel.evolve_prices[1])
				{
					_gameController.evolveTutorial.Enable(false);
				}
				else if (_gameController.prestigeTutorial.CanBeEnabled())
				{
					double seedsEarned = GetPrestigeEarned();
					if (seedsEarned >= _gameConfig.tutorial_infinity_seeds || model.infinitySeeds > 0)
					{
						_gameController.prestigeTutorial.Enable(false);
					}
				}
			}

			// Review prompts follow the app_review_total_money thresholds in order. A prompt shows
			// when no tutorial runs, the current index is unflagged and lifetime money has reached
			// that index's threshold. The index is then flagged and advanced, so each threshold
			// prompts at most once. Accepting the popup flags every index, which stops all later
			// prompts.
			bool showRatePopup = !_userModel.isTutorialRunning && 
				!GetAppReviewShown(CurrentAppReviewShownIndex) &&
				CurrentAppReviewShownIndex < _gameConfig.app_review_total_money.Length && 
				model.totalMoneyEarned >= _gameConfig.app_review_total_money[CurrentAppReviewShownIndex];
			if (showRatePopup)
			{
				RatePopup popup = _menuProvider.GetMenuNow<RatePopup>("RatePopup");
				string unit;
				string formattedMoney = ExtensionsUtil.ToLongNoDecimalsUnit(_gameConfig.app_review_total_money[CurrentAppReviewShownIndex], out unit);
				string textDesc = string.Format(global::Language.Get("UI_RATE_DESC", "UI"), formattedMoney + " " + unit);
				popup.SetDescriptionText(textDesc);
				popup.OnAccept = SetAllReviewsAsShown;
				popup.Show();
				SetAppReviewShown(CurrentAppReviewShownIndex, true);
				++CurrentAppReviewShownIndex;
			}
		}

		/// <summary>
		/// The span ends at whichever comes first: start plus the floored total silo seconds, or
		/// endTimestamp. Example: a start of 1000, 600 silo seconds and an end of 5000 earn only
		/// over 1000 to 1600. A silo duration of zero returns 0.
		/// </summary>
		public double CalculateSilosMoneyEarned(int startTimestamp, int endTimestamp)
		{
			int silosDuration = Mathf.FloorToInt(_gameController.GetTotalSilosDuration());
			int trueEndTimestamp = Mathf.Min(startTimestamp + silosDuration, endTimestamp);
			if (startTimestamp >= trueEndTimestamp)
			{
				return 0;
			}

			return CalculateMoneyEarned(startTimestamp, trueEndTimestamp);
		}

		/// <summary>
		/// Sums the closed-form earnings of each farm. Each per-farm call also overwrites that
		/// farm's stored plants with the count it ends on.
		/// </summary>
		public double CalculateMoneyEarned(int startTimestamp, int endTimestamp)
		{
			if (startTimestamp >= endTimestamp)
			{
				return 0;
			}

			double moneyEarned = 0;
			for (int i = 0; i < modelManager.models.Count; i++)
			{
				FarmModel farmModel = modelManager.models[i];
				moneyEarned += CalculateMoneyEarned(farmModel, startTimestamp, endTimestamp);
			}

			return moneyEarned;
		}

		/// <summary>
		/// Splits the span at every booster and video power-up expiry that falls strictly inside
		/// it, so the temporary bonus is constant within each segment. Each segment's bonus is read
		/// at its last second. Example: a span of 0 to 100 with BOLT_2 ending at 40 gives segments
		/// 0 to 40 with BOLT_2 active and 40 to 100 without it.
		/// </summary>
		private double CalculateMoneyEarned(FarmModel farmModel, int startTimestamp, int endTimestamp)
		{
			if (startTimestamp >= endTimestamp)
			{
				return 0;
			}

			List<int> timestampPoints = new List<int>();
			GameModel model = _gameController.model;
			int boltEndTimestamp = model.GetBoosterEndTimestamp(BoosterStaticModel.eBoosterId.BOLT_2);
			if (boltEndTimestamp > startTimestamp && boltEndTimestamp < endTimestamp)
			{
				timestampPoints.Add(boltEndTimestamp);
			}

			boltEndTimestamp = model.GetBoosterEndTimestamp(BoosterStaticModel.eBoosterId.BOLT_4);
			if (boltEndTimestamp > startTimestamp && boltEndTimestamp < endTimestamp)
			{
				timestampPoints.Add(boltEndTimestamp);
			}

			boltEndTimestamp = model.GetBoosterEndTimestamp(BoosterStaticModel.eBoosterId.BOLT_50);
			if (boltEndTimestamp > startTimestamp && boltEndTimestamp < endTimestamp)
			{
				timestampPoints.Add(boltEndTimestamp);
			}

			if (model.finishVideoPowerUpTimestamp > startTimestamp && model.finishVideoPowerUpTimestamp < endTimestamp)
			{
				timestampPoints.Add(model.finishVideoPowerUpTimestamp);
			}

			timestampPoints.Add(endTimestamp);
			timestampPoints.Sort();
			int currentStartTimestamp = startTimestamp;
			double moneyEarned = 0;
			double plants = 0;
			// Points equal to the current start, such as two boosters ending in the same second,
			// fail the greater-than check and add no empty segment.
			for (int i = 0; i < timestampPoints.Count; i++)
			{
				int timestampPoint = timestampPoints[i];
				if (timestampPoint > currentStartTimestamp)
				{
					float temporaryBonus = GetTemporaryValueBonus(model, timestampPoint - 1);
					// plants receives each segment's reported count, so after the loop it holds
					// the last segment's value, which is then written to the farm.
					double baseEarned = InternalCalculateMoneyEarned(farmModel, currentStartTimestamp, timestampPoint, ref plants);
					double earned = baseEarned * temporaryBonus;
					moneyEarned += earned;
					currentStartTimestamp = timestampPoint;
				}
			}

			farmModel.dynamicModel.plants = plants;
			return moneyEarned;
		}

		/// <summary>
		/// Per-seed bonus: infinitySeedBonus raised by ancient_seed_bonus for each ancient seed.
		/// Example: a bonus of 0.1 with 5 ancient seeds and an ancient_seed_bonus of 0.2 gives 0.1
		/// × (1 + 1) = 0.2.
		/// </summary>
		public float GetInfinitySeedsBonus()
		{
			GameModel model = _gameController.model;
			float seedBonus = model.infinitySeedBonus * (1 + _ancientSeeds * _gameConfig.ancient_seed_bonus);
			return seedBonus;
		}

		/// <summary>
		/// Accept callback of the review popup. It flags every threshold index so no later prompt
		/// appears.
		/// </summary>
		private void SetAllReviewsAsShown()
		{
			for (int i = 0; i < _gameConfig.app_review_total_money.Length; i++)
			{
				SetAppReviewShown(i, true);
			}
		}

		/// <summary>
		/// Closed-form money for one farm over one span, without ticking. Plants grow linearly
		/// until they reach the lower of maxPlants and the count whose fruit fills the smaller of
		/// vehicle and truck capacity. While they grow, plant-seconds form an arithmetic series;
		/// after that, they accumulate at the capped count. finalPlants reports growth limited only
		/// by maxPlants, not by capacity.
		/// </summary>
		private double InternalCalculateMoneyEarned(FarmModel farmModel, int startTimestamp, int endTimestamp, ref double finalPlants)
		{
			if (startTimestamp >= endTimestamp)
			{
				finalPlants = Math.Floor(farmModel.plants);
				return 0;
			}

			double seconds = endTimestamp - startTimestamp;
			double relevantPlants = Math.Floor(farmModel.plants);
			float totalFruitsMultiplier = farmModel.GetTotalFruitsMultiplier();
			double plantsIncreasePerSec = farmModel.GetPlantsIncreasePerSec() * (1 + farmModel.plantsIncreasePerMinMultiplierNotPlaying);
			// Seconds needed per plant. It turns the plant series and the plants gained into
			// elapsed time.
			double inverseIncreasePerSec = 1 / plantsIncreasePerSec;
			double rangedSecs = Math.Floor(seconds);
			double availablePlants = Math.Floor(rangedSecs * plantsIncreasePerSec);
			double maximumPlants = Math.Min(relevantPlants + availablePlants, farmModel.maxPlants);
			double fruitCapacity = Math.Min(farmModel.vehicleCapacity, farmModel.truckFruitCapacity);
			// Dividing fruit capacity by the fruit multiplier, rounded up, gives the plant count
			// beyond which extra plants add no collectable fruit.
			double reachableMaximumPlants = Math.Min(maximumPlants, Math.Ceiling(fruitCapacity / totalFruitsMultiplier));
			double reachablePlants = reachableMaximumPlants - relevantPlants;
			double totalCalculatedPlants = 0;
			if (reachablePlants > 0)
			{
				// Example: 10 plants growing at 1 per second for 100 seconds with maxPlants 50 and
				// ample capacity. Growth adds (10 + 50 − 1) × 40 / 2 = 1180 plant-seconds over 40
				// seconds, and the remaining 60 seconds at 50 plants add 3000, for 4180 in total.
				totalCalculatedPlants = (relevantPlants + reachableMaximumPlants - 1) * reachablePlants / 2;
				totalCalculatedPlants *= inverseIncreasePerSec;
				double calculatedSeconds = reachablePlants * inverseIncreasePerSec;
				seconds -= calculatedSeconds;
			}

			if (seconds > 0)
			{
				totalCalculatedPlants += reachableMaximumPlants * seconds;
			}

			GameModel model = _gameController.model;
			// Dividing by 60 matches UpdateFarm, which also treats the fruit amount as a
			// per-minute rate.
			double collectablePlants = totalCalculatedPlants * totalFruitsMultiplier / 60;
			double collectableMoney = collectablePlants * farmModel.fruitValue;
			collectableMoney += collectableMoney * model.infinitySeeds * GetInfinitySeedsBonus();
			finalPlants = maximumPlants;
			return collectableMoney;
		}

		/// <summary>
		/// One frame for one farm. Money per second comes from the floored plant count's fruit,
		/// capped by the smaller of vehicle and truck capacity, then multiplied by fruit value and
		/// the infinity seed bonus. That base rate goes into baseMoneyEarnings before boosters and
		/// the tap multiplier apply, and the boosted rate goes into moneyEarnings.
		/// </summary>
		private void UpdateFarm(FarmModel farmModel, float deltaTime, int serverTimestamp)
		{
			GameModel gameModel = _gameController.model;
			double floorPlants = Math.Floor(farmModel.plants);
			// Example: 10.7 plants floor to 10. With fruitsMultiplier 0.5 and fruits_per_plant 2,
			// that gives (10 + 5) × 2 = 30 fruits.
			double fruitsProduced = (floorPlants + floorPlants * farmModel.fruitsMultiplier) * farmModel.staticModel.fruits_per_plant;
			farmModel.dynamicModel.fruitsProduced = fruitsProduced;
			double fruitCapacity = Math.Min(farmModel.vehicleCapacity, farmModel.truckFruitCapacity);
			double collectableFruits = Math.Min(fruitsProduced, fruitCapacity);
			double fruitsPerSec = collectableFruits / 60;
			double moneyPerSec = fruitsPerSec * farmModel.fruitValue;
			moneyPerSec += moneyPerSec * gameModel.infinitySeeds * GetInfinitySeedsBonus();
			gameModel.baseMoneyEarnings += moneyPerSec;
			float temporaryBonus = GetTemporaryValueBonus(gameModel, serverTimestamp);
			// Clamped so the temporary bonus can only raise earnings, never lower them.
			moneyPerSec *= Math.Max(temporaryBonus, 1);
			moneyPerSec *= farmModel.tapValueMultiplier;
			gameModel.moneyEarnings += moneyPerSec;
			double earned = moneyPerSec * deltaTime;
			gameModel.AddMoney(earned);
			double plantsIncreasePerSec = farmModel.GetPlantsIncreasePerSec();
			double oldPlants = farmModel.plants;
			farmModel.plants = Math.Min(farmModel.plants + plantsIncreasePerSec * deltaTime, farmModel.maxPlants);
			if (farmModel.plants != oldPlants)
			{
				_gameController.SetQuestProgress(LocalQuestModel.eType.FARM_PLANTS, farmModel.plants);
			}

			// Resistance regenerates only after the wait set by the last tap has run out.
			farmModel.lastClickTimeLeft = Math.Max(farmModel.lastClickTimeLeft - deltaTime, 0);
			if (farmModel.lastClickTimeLeft <= 0)
			{
				farmModel.resistance = Math.Min(farmModel.resistance + farmModel.resistanceRegen * deltaTime, farmModel.maxResistance);
			}

			// Decays by tap_bonus_decay, scaled by the same factor taps use. Once the multiplier
			// falls below the floor of maxTapValueMult + 1, it snaps straight to 1 instead of
			// sitting between 1 and the floor.
			farmModel.tapValueMultiplier = Math.Max(farmModel.tapValueMultiplier - farmModel.staticModel.tap_bonus_decay * (farmModel.maxTapValueMult + 1) * deltaTime, 1);
			if (farmModel.tapValueMultiplier < farmModel.maxTapValueMult + 1)
			{
				farmModel.tapValueMultiplier = 1;
			}

			// The crop warning is on while the farm is full. The vehicle warning is on while
			// produced fruit reaches either capacity, which is when extra plants stop adding
			// money.
			if (farmModel.plants >= farmModel.maxPlants)
			{
				if (farmModel.cropWarningMode != FarmModel.eWarningMode.ENABLED)
				{
					farmModel.cropWarningMode = FarmModel.eWarningMode.ENABLED;
				}
			}
			else if (farmModel.cropWarningMode != FarmModel.eWarningMode.DISABLED)
			{
				farmModel.cropWarningMode = FarmModel.eWarningMode.DISABLED;
			}

			if (fruitsProduced >= farmModel.vehicleCapacity || fruitsProduced >= farmModel.truckFruitCapacity)
			{
				if (farmModel.vehicleWarningMode != FarmModel.eWarningMode.ENABLED)
				{
					farmModel.vehicleWarningMode = FarmModel.eWarningMode.ENABLED;
				}
			}
			else if (farmModel.vehicleWarningMode != FarmModel.eWarningMode.DISABLED)
			{
				farmModel.vehicleWarningMode = FarmModel.eWarningMode.DISABLED;
			}
		}

		/// <summary>
		/// Crop slots with a negative level add nothing. The sum is then scaled by (1 +
		/// maxPlantsMultiplier). Example: slots giving 100 and 300 with a multiplier of 0.5 yield
		/// 600.
		/// </summary>
		public void RefreshMaxPlants(FarmModel farmModel)
		{
			farmModel.maxPlants = 0;
			for (int i = 0; i < farmModel.dynamicModel.cropLevels.Count; i++)
			{
				int level = farmModel.dynamicModel.cropLevels[i];
				if (level >= 0)
				{
					double levelMaxPlants = farmModel.GetMaxPlants(level);
					farmModel.maxPlants += levelMaxPlants;
				}
			}

			farmModel.maxPlants += farmModel.maxPlants * farmModel.maxPlantsMultiplier;
		}

		private void RefreshMaxResistance(FarmModel farmModel)
		{
			farmModel.maxResistance = Mathf.FloorToInt(farmModel.staticModel.max_farmer_resistance + farmModel.maxResistanceIncrease);
		}

		/// <summary>
		/// Base rate refills full resistance over farmer_resistance_regen_time, then scales by (1 +
		/// multiplier). Example: max 10 over 20 seconds gives 0.5 per second, and a multiplier of 1
		/// raises it to 1 per second.
		/// </summary>
		private void RefreshResistanceRegeneration(FarmModel farmModel)
		{
			farmModel.resistanceRegen = farmModel.staticModel.max_farmer_resistance / farmModel.staticModel.farmer_resistance_regen_time;
			farmModel.resistanceRegen += farmModel.resistanceRegen * farmModel.resistanceRegenMultiplier;
		}

		private void RefreshFruitValue(FarmModel farmModel)
		{
			farmModel.fruitValue = farmModel.GetFruitValueMultiplier(farmModel.dynamicModel.level) * (1 + farmModel.fruitValueMultiplier);
		}

		private void RefreshInfinitySeedBonus()
		{
			GameModel gameModel = _gameController.model;
			gameModel.infinitySeedBonus = _gameConfig.infinity_seed_bonus + gameModel.infinitySeedBonusIncrease;
		}

		/// <summary>
		/// Same pattern as RefreshMaxPlants: non-negative vehicle slots are summed, then scaled by
		/// (1 + vehicleCapacityMultiplier).
		/// </summary>
		public void RefreshVehicleCapacity(FarmModel farmModel)
		{
			farmModel.vehicleCapacity = 0;
			for (int i = 0; i < farmModel.dynamicModel.vehicleLevels.Count; i++)
			{
				int level = farmModel.dynamicModel.vehicleLevels[i];
				if (level >= 0)
				{
					double levelMaxFruits = farmModel.GetVehicleMaxFruits(level);
					farmModel.vehicleCapacity += levelMaxFruits;
				}
			}

			farmModel.vehicleCapacity += farmModel.vehicleCapacity * farmModel.vehicleCapacityMultiplier;
		}

		/// <summary>
		/// Same pattern for truck slots, scaled by (1 + truckCapacityMultiplier).
		/// </summary>
		public void RefreshTruckCapacity(FarmModel farmModel)
		{
			farmModel.truckCapacity = 0;
			for (int i = 0; i < farmModel.dynamicModel.truckLevels.Count; i++)
			{
				int level = farmModel.dynamicModel.truckLevels[i];
				if (level >= 0)
				{
					double levelMaxBoxes = farmModel.GetTruckMaxBoxes(level);
					farmModel.truckCapacity += levelMaxBoxes;
				}
			}

			farmModel.truckCapacity += farmModel.truckCapacity * farmModel.truckCapacityMultiplier;
		}

		/// <summary>
		/// Rebuilds one research-derived stat on every farm, after a purchase of a premium research.
		/// </summary>
		public void RefreshResearches(ResearchStaticModel.eResearchType researchType)
		{
			for (int index = 0; index < modelManager.models.Count; ++index)
			{
				FarmModel model = modelManager.models[index];
				RefreshResearch(model, researchType);
			}
		}

		/// <summary>
		/// Recomputes one stat from the farm's research of researchType plus the global premium
		/// research. FRUIT_VALUE_MULT and FRUIT_VALUE_MULT_IT are gathered together. The two _IT
		/// types multiply bonus_per_level^level into itModifier. Every other type adds level ×
		/// bonus_per_level into an accumulator for its tier.
		/// </summary>
		public void RefreshResearch(FarmModel farmModel, ResearchStaticModel.eResearchType researchType)
		{
			bool eitherType = researchType == ResearchStaticModel.eResearchType.FRUIT_VALUE_MULT || researchType == ResearchStaticModel.eResearchType.FRUIT_VALUE_MULT_IT;
			double itModifier = 1;
			List<double> accDiffValue = new List<double>();
			if (farmModel != default)
			{
				for (int i = 0; i < farmModel.researches.Count; i++)
				{
					ResearchModel researchModel = farmModel.researches[i];
					if ((!eitherType && researchModel.type == researchType) || (eitherType &&
						(researchModel.type == ResearchStaticModel.eResearchType.FRUIT_VALUE_MULT || researchModel.type == ResearchStaticModel.eResearchType.FRUIT_VALUE_MULT_IT)))
					{
						// Tiers are 1-based. The list grows until this tier has its own slot, and
						// missing tiers stay 0.
						int index = researchModel.tier - 1;
						while (accDiffValue.Count <= index)
						{
							accDiffValue.Add(0);
						}

						if (researchModel.type == ResearchStaticModel.eResearchType.MAX_TAP_VALUE_MULT_IT || researchModel.type == ResearchStaticModel.eResearchType.FRUIT_VALUE_MULT_IT)
						{
							if (researchModel.level > 0)
							{
								itModifier *= Math.Pow(researchModel.staticModel.bonus_per_level, researchModel.level);
							}
						}
						else
						{
							double value = researchModel.level * researchModel.staticModel.bonus_per_level;
							accDiffValue[index] += value;
						}
					}
				}
			}

			// Tier 1 adds to a base of 1. For the four additive types, later tiers add as well;
			// for every other type, each later tier multiplies the running total by (1 + its sum).
			// Example: tier sums of 0.5 and 0.2 give 1.7 when additive, or 1.5 × 1.2 = 1.8 when
			// compounded.
			double multiplierModifier = 1;
			if (accDiffValue.Count > 0)
			{
				multiplierModifier += accDiffValue[0];
				if (researchType == ResearchStaticModel.eResearchType.MAX_TAP_VALUE_INCR ||
					researchType == ResearchStaticModel.eResearchType.MAX_RESISTANCE ||
					researchType == ResearchStaticModel.eResearchType.PLANTS_INCR_PER_MIN ||
					researchType == ResearchStaticModel.eResearchType.MAX_VEHICLES)
				{
					for (int i = 1; i < accDiffValue.Count; i++)
					{
						multiplierModifier += accDiffValue[i];
					}
				}
				else
				{
					for (int i = 1; i < accDiffValue.Count; i++)
					{
						multiplierModifier += multiplierModifier * accDiffValue[i];
					}
				}
			}

			// Premium research applies after farm research, with the same additive or compounding
			// rule for each type.
			GameModel gameModel = _gameController.model;
			for (int i = 0; i < gameModel.premiumResearches.Count; i++)
			{
				ResearchModel researchModel = gameModel.premiumResearches[i];
				if ((!eitherType && researchModel.type == researchType) || (eitherType &&
					(researchModel.type == ResearchStaticModel.eResearchType.FRUIT_VALUE_MULT || researchModel.type == ResearchStaticModel.eResearchType.FRUIT_VALUE_MULT_IT)))
				{
					if (researchModel.type == ResearchStaticModel.eResearchType.MAX_TAP_VALUE_MULT_IT || researchModel.type == ResearchStaticModel.eResearchType.FRUIT_VALUE_MULT_IT)
					{
						if (researchModel.level > 0)
						{
							itModifier *= Math.Pow(researchModel.staticModel.bonus_per_level, researchModel.level);
						}
					}
					else if (researchModel.type == ResearchStaticModel.eResearchType.MAX_TAP_VALUE_INCR || researchModel.type == ResearchStaticModel.eResearchType.MAX_RESISTANCE ||
						researchModel.type == ResearchStaticModel.eResearchType.PLANTS_INCR_PER_MIN || researchModel.type == ResearchStaticModel.eResearchType.MAX_VEHICLES)
					{
						double diff = researchModel.level * researchModel.staticModel.bonus_per_level;
						multiplierModifier += diff;
					}
					else
					{
						double diff = researchModel.level * researchModel.staticModel.bonus_per_level;
						multiplierModifier += multiplierModifier * diff;
					}
				}
			}

			// The _IT product multiplies the whole total, then 1 is subtracted, so 0 means no
			// research. Example: a total of 1.8 with one _IT research at level 1 with a bonus of 2
			// gives 1.8 × 2 − 1 = 2.6.
			multiplierModifier *= itModifier;
			multiplierModifier--;
			// Stats with derived values call their Refresh method right after the new multiplier
			// is stored. Integer targets truncate the fraction. PRO_LICENSE stores nothing, and
			// MULTI_FARM_TAP is only ever set to true here.
			switch (researchType)
			{
				case ResearchStaticModel.eResearchType.FRUITS_MULT:
					farmModel.fruitsMultiplier = (float)multiplierModifier;
					break;
				case ResearchStaticModel.eResearchType.FRUIT_VALUE_MULT:
				case ResearchStaticModel.eResearchType.FRUIT_VALUE_MULT_IT:
					farmModel.fruitValueMultiplier = (float)multiplierModifier;
					RefreshFruitValue(farmModel);
					break;
				case ResearchStaticModel.eResearchType.TAP_VALUE_MULT:
					farmModel.tapValueMultiplierIncrease = (float)multiplierModifier;
					break;
				case ResearchStaticModel.eResearchType.MAX_TAP_VALUE_INCR:
					farmModel.maxTapValueMultiplierIncrease = (float)multiplierModifier;
					break;
				case ResearchStaticModel.eResearchType.MAX_TAP_VALUE_MULT_IT:
					farmModel.maxTapValueMult = (float)multiplierModifier;
					break;
				case ResearchStaticModel.eResearchType.MAX_PLANTS_MULT:
					farmModel.maxPlantsMultiplier = (float)multiplierModifier;
					RefreshMaxPlants(farmModel);
					break;
				case ResearchStaticModel.eResearchType.RESISTANCE_REGEN_MULT:
					farmModel.resistanceRegenMultiplier = (float)multiplierModifier;
					RefreshResistanceRegeneration(farmModel);
					break;
				case ResearchStaticModel.eResearchType.MAX_RESISTANCE:
					farmModel.maxResistanceIncrease = (float)multiplierModifier;
					RefreshMaxResistance(farmModel);
					break;
				case ResearchStaticModel.eResearchType.PLANTS_INCR_PER_MIN:
					farmModel.plantsIncreasePerMin = multiplierModifier;
					break;
				case ResearchStaticModel.eResearchType.VEHICLE_CAPACITY_MULT:
					farmModel.vehicleCapacityMultiplier = (float)multiplierModifier;
					RefreshVehicleCapacity(farmModel);
					break;
				case ResearchStaticModel.eResearchType.MAX_VEHICLES:
					farmModel.maxVehiclesIncrease = (int)multiplierModifier;
					break;
				case ResearchStaticModel.eResearchType.HOLD_TAP_PLANTS:
					gameModel.holdPlants = (int)multiplierModifier;
					break;
				case ResearchStaticModel.eResearchType.PLANTS_PER_MIN_MULT:
					farmModel.plantsIncreasePerMinMultiplier = (float)multiplierModifier;
					break;
				case ResearchStaticModel.eResearchType.VIDEO_POWER_UP_TIME_INCR:
					gameModel.videoPowerUpTimeIncrease = (int)multiplierModifier;
					break;
				case ResearchStaticModel.eResearchType.MAX_VIDEO_POWER_UP:
					gameModel.maxVideoPowerUpTimeIncrease = (int)multiplierModifier;
					break;
				case ResearchStaticModel.eResearchType.BUILDING_COST_MULT:
					farmModel.buildingCostMultiplier = (float)multiplierModifier;
					break;
				case ResearchStaticModel.eResearchType.VEHICLE_COST_MULT:
					farmModel.vehicleCostMultiplier = (float)multiplierModifier;
					break;
				case ResearchStaticModel.eResearchType.RESEARCH_COST_MULT:
					farmModel.researchCostMultiplier = (float)multiplierModifier;
					break;
				case ResearchStaticModel.eResearchType.SILO_DURATION_INCR:
					gameModel.siloDurationIncrease = (float)multiplierModifier;
					break;
				case ResearchStaticModel.eResearchType.PLANTS_PER_MIN_MULT_NOT_PLAYING:
					farmModel.plantsIncreasePerMinMultiplierNotPlaying = (float)multiplierModifier;
					break;
				case ResearchStaticModel.eResearchType.INFINITY_SEED_BONUS_INCR:
					gameModel.infinitySeedBonusIncrease = (float)multiplierModifier;
					RefreshInfinitySeedBonus();
					break;
				case ResearchStaticModel.eResearchType.INFINITY_SEED_EARNED_MULT:
					gameModel.infinitySeedEarnedMultiplier = (float)multiplierModifier;
					break;
				case ResearchStaticModel.eResearchType.CROW_REWARD_BONUS_MULT:
					gameModel.crowRewardBonusMultiplier = (float)multiplierModifier;
					break;
				case ResearchStaticModel.eResearchType.PRO_LICENSE:
					break;
				case ResearchStaticModel.eResearchType.MULTI_FARM_TAP:
					if (multiplierModifier > 0)
					{
						gameModel.multiFarmTap = true;
					}
					break;
			}
		}

		/// <summary>
		/// Returns baseMoneyEarnings, raised to at least one fruit's value with the infinity seed
		/// bonus applied. The floor is taken from the last farm the loop visits.
		/// </summary>
		public double GetMoneyEarningsWithMinimum()
		{
			GameModel model = _gameController.model;
			double moneyEarnings = model.baseMoneyEarnings;
			double minimum = 0;
			for (int i = 0; i < modelManager.models.Count; i++)
			{
				FarmModel farmModel = modelManager.models[i];
				minimum = farmModel.fruitValue;
				minimum += farmModel.fruitValue * model.infinitySeeds * GetInfinitySeedsBonus();
			}

			moneyEarnings = Math.Max(moneyEarnings, minimum);
			return moneyEarnings;
		}

		/// <summary>
		/// Boosters count as active while their end timestamp is later than serverTimestamp. Active
		/// bolt bonuses add up, the sum is raised to at least 1, and an active video power-up
		/// multiplies it by video_power_up. Example: BOLT_2 at 2 and BOLT_4 at 4 with
		/// video_power_up 2 give (2 + 4) × 2 = 12; with nothing active the result is 1.
		/// </summary>
		private float GetTemporaryValueBonus(GameModel gameModel, int serverTimestamp)
		{
			float bonus = 0;
			int boosterEndTimestamp = gameModel.GetBoosterEndTimestamp(BoosterStaticModel.eBoosterId.BOLT_2);
			if (boosterEndTimestamp > serverTimestamp)
			{
				bonus += _bolt2StaticModel.bonus;
			}

			boosterEndTimestamp = gameModel.GetBoosterEndTimestamp(BoosterStaticModel.eBoosterId.BOLT_4);
			if (boosterEndTimestamp > serverTimestamp)
			{
				bonus += _bolt4StaticModel.bonus;
			}

			boosterEndTimestamp = gameModel.GetBoosterEndTimestamp(BoosterStaticModel.eBoosterId.BOLT_50);
			if (boosterEndTimestamp > serverTimestamp)
			{
				bonus += _bolt50StaticModel.bonus;
			}

			bonus = Math.Max(bonus, 1);
			if (gameModel.finishVideoPowerUpTimestamp > serverTimestamp)
			{
				bonus *= _gameConfig.video_power_up;
			}

			return bonus;
		}

		public bool isTutorialRunning()
		{
			return _userModel.isTutorialRunning;
		}
	}
}
