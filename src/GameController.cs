/*
 * Runs one session of an idle farming game inside Unity. Enable chooses between the remote and the
 * local save and builds a fresh GameModel from the winner, registering each saved farm and its
 * researches with the farm system. After that, Update advances the farm, character, drone and
 * music systems each frame while the controller is enabled and not debug-paused. Quest, challenge
 * and achievement code reads farm and research state through the farm system and writes progress
 * into the shared model. Prestige, evolution and arcane sequences run as coroutines that set
 * isEnabled to false, block input and selection, play effects and screens, then restore them and
 * set isEnabled back to true. Enable must run before the other members, since it resolves the
 * quest groups, map controller and main menu they use; Disable drops them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Frameworks.Quests.Warehouses;
using zaltanix.coreserver.controllers;
using zaltanix.input;
using zaltanix.json;
using zaltanix.kernel;
using zaltanix.ui;
using UnityEngine;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A Unity component whose [Inject] members are filled by Zenject, so they are null until
    /// injection has run; Enable reads several of them straight away.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        public Material greyscaleUiMaterial;

        /// <summary>
        /// endPrestigeTutorial is enabled partway through the prestige sequence, which then waits
        /// each frame until it stops running.
        /// </summary>
        public IdleChocoTutorialController mainTutorial;
        public IdleChocoTutorialController evolveTutorial;
        public IdleChocoTutorialController prestigeTutorial;
        public IdleChocoTutorialController endPrestigeTutorial;

        [Inject] public MusicSystem musicSystem;

        /// <summary>
        /// Gates both Update and OnApplicationPause. Each loading coroutine turns it off for its
        /// whole length and turns it back on at its end.
        /// </summary>
        public bool isEnabled { get; private set; }
        /// <summary>
        /// Stops only Update; OnApplicationPause still adds offline money while this is set. Enable
        /// resets it to false.
        /// </summary>
        public bool isDebugPaused { get; set; }
        
        /// <summary>
        /// Replaced by a new GameModel on every LoadSaveModel call, and null until Enable has
        /// loaded a save.
        /// </summary>
        public GameModel model { get; private set; }
        /// <summary>
        /// Resolved by scene object name in Enable and set to null in Disable, so the loading
        /// coroutines and Disable depend on Enable having run first.
        /// </summary>
        public MapController mapController { get; private set; }


        [Inject] private CharacterSystem _characterSystem;
        [Inject] private RestartManager _restartManager;
        [Inject] private MapSystem _mapSystem;
        [Inject] private SelectSystem _selectSystem;
        [Inject] private SaveSystem _saveSystem;
        /// <summary>
        /// Public so other objects can reach it. Enable also hands it to the save system, and
        /// Update drives it each frame.
        /// </summary>
        [Inject] public FarmSystem farmSystem { get; private set; }
        [Inject] private ServerTimeController _serverTimeController;
        [Inject] private MenuProvider _menuProvider;
        [Inject] private FilteredInputModule _inputModule;
        [Inject] private DroneSystem _droneSystem;
        [Inject] public GameStaticModel gameStaticModel { get; private set; }
        /// <summary>
        /// The dynamic model bound under the "localplayer" id. Its premiumResearches dictionary
        /// records purchased premium researches, keyed by template id.
        /// </summary>
        [Inject(Id = "localplayer")] public GameDynamicModel gameDynamicModel { get; private set; }
        [Inject] public JsonSystem jsonSystem { get; private set; }
        [Inject(Id = "localplayer")] public zaltanix.corebase.user.UserModel userModel { get; private set; }
        [Inject] private QuestsGroupsWarehouse _questsGroupsWarehouse;
        [Inject] private FarmSystem _farmSystem;
        [Inject] private BadgesDispatcher _badgesDispatcher;


        /// <summary>
        /// Handles to the running sequence coroutines. Each Show method stops any earlier run
        /// through its handle first, and the Stop methods set the handle back to null.
        /// </summary>
        private Coroutine _doShowEvolutionLoadingCoroutine;
        private Coroutine _doShowPrestigeLoadingCoroutine;
        private Coroutine _doShowArcaneLoadingCoroutine;

        /// <summary>
        /// Cached by Enable and cleared by Disable. SetQuestProgress checks it for null before
        /// refreshing the quest button.
        /// </summary>
        private MainMenu _mainMenu;
        /// <summary>
        /// Set from the "DEFAULT_QUEST" group in Enable; holds the regular quests, taken in list
        /// order.
        /// </summary>
        private QuestGroup _questGroup;
        /// <summary>
        /// Set from the "CHALLENGES" group in Enable. SetNewChallenge scans it when no regular
        /// quest is available.
        /// </summary>
        private QuestGroup _challengesGroup;

        //------------------------------------------------------------------------------------------
        #region PUBLIC API
        public bool IsPremiumResearchPurchased(string premiumResearchId)
        {
            // A premium research counts as purchased as soon as its id is a key in the dynamic
            // model, whatever its level.
            return gameDynamicModel.premiumResearches.ContainsKey(premiumResearchId);
        }
        #endregion
        //------------------------------------------------------------------------------------------
        #region MONOBEHAVIOUR CONTROLLER
        public void Enable()
        {
            isEnabled = true;
            isDebugPaused = false;
            
            // The quest groups have to be resolved before LoadSaveModel, because restoring or
            // choosing the current quest reads _questGroup.
            _questGroup = _questsGroupsWarehouse.Find("DEFAULT_QUEST");
            _challengesGroup = _questsGroupsWarehouse.Find("CHALLENGES");
            
            // GameObject.Find returns null when no object has that name, so the GetComponent call
            // would then throw a NullReferenceException.
            mapController = GameObject.Find("MapController").GetComponent<MapController>();
            _mainMenu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");

            // The farm, drone and music systems are enabled before the save is loaded; the
            // character, map and select systems are enabled only after the farms are registered.
            farmSystem.Enable();
            _droneSystem.Enable();
            musicSystem.Enable();

            // The remote save is whatever the save system last held, and the local one is read
            // from disk now. IsRemoteSaveBetter picks one, and the other is not used in this
            // session.
            var remoteSaveModel = _saveSystem.lastSaveModel;
            var localSaveModel = _saveSystem.LoadLocalSave();
            bool remoteIsBetter = IsRemoteSaveBetter(remoteSaveModel, localSaveModel);
            if (remoteIsBetter)
            {
                LoadSaveModel(remoteSaveModel);
            }
            else
            {
                LoadSaveModel(localSaveModel);
            }

            _characterSystem.Enable();
            _mapSystem.RefreshMap();
            _selectSystem.Enable();
            
            // Back-references are handed to the save system only after the model exists, so a save
            // made through them has state to write.
            _saveSystem.gameController = this;
            _saveSystem.farmSystem = farmSystem;

            // Called last, once the farms from the save are registered.
            _farmSystem.UpdateTutorialStatus();
        }

        /// <summary>
        /// Halts Update and offline earnings but keeps every reference, unlike Disable, so it can
        /// be undone by setting state again without another Enable.
        /// </summary>
        public void Stop()
        {
            isEnabled = false;
        }

        public void Disable()
        {
            // The crop effect is stopped and its particles cleared while mapController is still
            // reachable; the reference is dropped right after.
            if (mapController != null && mapController.targetCropFx != null)
            {
                mapController.targetCropFx.Stop();
                mapController.targetCropFx.Clear();
            }
            mapController = null;
            _mainMenu = null;
            isEnabled = false;
            _questGroup = null;
            _challengesGroup = null;

            // Each injected system is null-checked here, so Disable still completes if it runs
            // when an injection is absent.
            if (_inputModule != null)
            {
                _inputModule.clickableObject = null;
            }

            if (_tutorialArrows != null)
            {
                _tutorialArrows.Clear();
            }

            if (_selectSystem != null)
            {
                _selectSystem.Disable();
            }

            if (_farmSystem != null)
            {
                _farmSystem.Disable();
            }

            // The sequence coroutines end by setting isEnabled back to true and clearing input
            // blocking. Stopping them here keeps them from switching the game back on after
            // Disable.
            StopShowEvolutionLoading();
            StopShowPrestigeLoading();
        }

        /// <summary>
        /// Passes the same frame delta to four systems in a fixed order: farms, then characters,
        /// drones and music.
        /// </summary>
        private void Update()
        {
            if (!isEnabled || isDebugPaused) return;
            float deltaTime = Time.deltaTime;
            
            farmSystem.UpdateSystem(deltaTime);
            _characterSystem.UpdateSystem(deltaTime);
            _droneSystem.UpdateSystem(deltaTime);
            musicSystem.UpdateSystem(deltaTime);
        }

        private void FixedUpdate()
        {
            if (!isEnabled)
                return;
        }

        /// <summary>
        /// Only resuming (paused == false) does work. Offline earnings are computed from the
        /// model's timestamp up to the current server timestamp.
        /// </summary>
        private void OnApplicationPause(bool paused)
        {
            if (!isEnabled) return;

            if (!paused)
            {
                int serverTimestamp = _serverTimeController.GetServerTimestamp();
                int saveTimestamp = model.timestamp;

                // Both timestamps are captured now, at resume, and handed to the coroutine, so a
                // later change to model.timestamp does not affect this payout.
                StartCoroutine(WaitAndAddMoney(saveTimestamp, serverTimestamp));
            }
        }

        private IEnumerator WaitAndAddMoney(int saveTimestamp, int serverTimestamp)
        {
            // After a 0.1 second wait the restart flag is checked; if a restart happened, no money
            // is added.
            yield return new WaitForSeconds(0.1f);
            if (_restartManager.didRestart) yield break;
            
            // The silos decide how much of the span between the two timestamps earns money. The
            // result is added to current money through the model.
            double moneyEarned = farmSystem.CalculateSilosMoneyEarned(saveTimestamp, serverTimestamp);
            model.AddMoney(moneyEarned);
        }

        /// <summary>
        /// Picks the first quest id listed in the default group whenever that group reports active
        /// quests and has a non-empty list. Otherwise it clears the quest and falls back to a
        /// challenge. A quest and a challenge are never both set by this method.
        /// </summary>
        public void SetNewQuest()
        {
            if (_questGroup.ActiveQuests > 0 && _questGroup.Data.quests != null 
                                             && _questGroup.Data.quests.Length > 0)
            {
                string questId = _questGroup.Data.quests[0];
                Quest quest = _questGroup.Quests[questId];
                
                model.currentQuest = quest;
                LocalQuestModel localModel = new LocalQuestModel();
                model.currentLocalQuest = localModel;
                
                localModel.id = quest.Id;
                localModel.templateId = quest.Template.id;
                // The first goal parameter is the quest type as text. It is kept so LoadSaveModel
                // can parse it again, and FARM_PLANTS is the default passed to ToEnum.
                localModel.serializedType = quest.Template.goal_parameter[0];
                localModel.type = localModel.serializedType.ToEnum<LocalQuestModel.eType>(LocalQuestModel.eType.FARM_PLANTS);
                // Progress is computed right away, so a new quest starts from the current state.
                // For example, a FARM_PLANTS quest starts at the highest plant count among the
                // farms.
                RefreshQuestProgress();
                
                model.currentChallenge = null;
                model.currentLocalChallenge = null;
            }
            else
            {
                model.currentLocalQuest = null;
                model.currentQuest = null;
                SetNewChallenge();
            }
        }

        /// <summary>
        /// Walks the challenges in list order and skips any whose group_id already has an entry in
        /// currentLocalChallenges. It picks the first one whose required farm levels all match
        /// exactly; if none matches, the current challenge is cleared.
        /// </summary>
        public void SetNewChallenge()
        {
            for (int i = 0; i < _challengesGroup.Data.quests.Length; i++)
            {
                string questId = _challengesGroup.Data.quests[i];
                Quest quest = _challengesGroup.Quests[questId];
                var staticModel = quest.Template;

                if (model.currentLocalChallenges.ContainsKey(staticModel.group_id))
                {
                    continue;
                }

                bool allFarmLevelsMatch = true;
                // The goal values are read in pairs. Even index j gives the exact level required
                // for farm j/2, and odd entries are not read here. For example, {2, a, 0, b}
                // requires farm 0 at level 2 and farm 1 at level 0, and a farm that isn't
                // registered fails the match.
                for (int j = 0; j < staticModel.local_goal_values.Length; j += 2)
                {
                    int farmId = j / 2;
                    int level = (int) staticModel.local_goal_values[j];

                    FarmModel farmModel = _farmSystem.GetModel(farmId);
                    if (farmModel == null || farmModel.dynamicModel.level != level)
                    {
                        allFarmLevelsMatch = false;
                        break;
                    }
                }

                if (allFarmLevelsMatch)
                {
                    model.currentChallenge = quest;
                    LocalQuestModel localModel = new LocalQuestModel();
                    model.currentLocalChallenge = localModel;
                    
                    localModel.id = quest.Id;
                    localModel.serializedType = quest.Template.goal_parameter[0];
                    localModel.type = localModel.serializedType.ToEnum<LocalQuestModel.eType>(LocalQuestModel.eType.FARM_PLANTS);
                    // Only challenges carry a tier, copied from the template's group_tier.
                    localModel.tier = quest.Template.group_tier;
                    return;
                }
            }

            model.currentChallenge = null;
            model.currentLocalChallenge = null;
        }

        /// <summary>
        /// Builds a new model from the save's fields, attaches the premium researches and farms,
        /// restores or chooses the quest, and then refreshes achievements. The later steps read the
        /// farms, so their order matters.
        /// </summary>
        private void LoadSaveModel(SaveModel saveModel)
        {
            model = new GameModel();
            model.currentMoney = saveModel.money;
            model.silos = new SilosModel();
            model.silos.silos = saveModel.silos;
            model.infinitySeeds = saveModel.infinitySeeds;
            model.totalMoneyEarned = saveModel.totalMoneyEarned;
            model.dronesCaught = saveModel.dronesCatched;
            model.prestigeDoneCount = saveModel.prestigeDoneCount;
            model.finishVideoPowerUpTimestamp = saveModel.finishVideoPowerUpTimestamp;
            model.videoPrizeToCollect = saveModel.videoPrizeToCollect;
            model.timestamp = saveModel.timestamp;
            model.tutorialProgress = saveModel.tutorialProgress;
            model.currentLocalQuest = saveModel.currentQuest;
            model.boosterEndTimestamps = saveModel.boosterEndTimestamps;
            model.currentLocalChallenges = saveModel.currentLocalChallenges;

            // Adds one ResearchModel for each id in the static premium research list. A purchased
            // entry reuses its dynamic model; otherwise a fresh dynamic model carrying only the
            // template id gets the default level.
            foreach (string researchId in gameStaticModel.PremiumResearches)
            {
                ResearchStaticModel premiumResearchStaticModel = gameStaticModel.GetPremiumResearch(researchId);
                ResearchDynamicModel premiumResearchDynamicModel;
                if (gameDynamicModel.premiumResearches.ContainsKey(premiumResearchStaticModel.id))
                {
                    premiumResearchDynamicModel = gameDynamicModel.premiumResearches[premiumResearchStaticModel.id];
                }
                else
                {
                    premiumResearchDynamicModel = new ResearchDynamicModel();
                    premiumResearchDynamicModel.templateId = premiumResearchStaticModel.id;
                }

                ResearchModel premiumResearchModel = new ResearchModel(premiumResearchDynamicModel,
                    premiumResearchStaticModel);
                model.premiumResearches.Add(premiumResearchModel);
            }

            // A farm's position in the saved array becomes its type index and id, so the saved
            // order has to match the static farm order.
            for (int i = 0; i < saveModel.farms.Length; i++)
            {
                AddSaveFarm(i, saveModel.farms[i]);
            }

            // Restores the saved quest only when its id is still listed in the default group and
            // resolves to a quest. In every other case, including an absent saved quest,
            // SetNewQuest chooses one.
            if (model.currentLocalQuest == null)
            {
                SetNewQuest();
            }
            else if (_questGroup != null && _questGroup.Data.quests != null && Array.Exists(_questGroup.Data.quests, element => element == model.currentLocalQuest.id))
            {
                Quest quest = _questGroup.Quests[model.currentLocalQuest.id];
                if (quest != null)
                {
                    model.currentQuest = quest;
                    // The enum type is not taken as saved; it is parsed again from serializedType
                    // with the same FARM_PLANTS default that SetNewQuest uses.
                    model.currentLocalQuest.type = model.currentLocalQuest.serializedType.ToEnum<LocalQuestModel.eType>(LocalQuestModel.eType.FARM_PLANTS);
                    RefreshQuestProgress();
                }
                else
                {
                    SetNewQuest();
                }
            }
            else
            {
                SetNewQuest();
            }
            
            // Runs after every farm is registered, because the achievement checks read farm
            // levels, plants and researches.
            RefreshAchievementsProgress();
        }

        /// <summary>
        /// Registers one saved farm, by its type index, with the farm system: a farm of the loaded
        /// save, or a new one bought.
        /// </summary>
        public void AddSaveFarm(int farmTypeIndex, SaveFarmModel saveFarm)
        {
            // Copies the saved levels into a new dynamic model keyed by the type index. It then
            // wraps it with the static farm for that index and attaches one research per static
            // research id before registering the farm.
            FarmDynamicModel farmDynamicModel = new FarmDynamicModel();
            farmDynamicModel.id = farmTypeIndex;
            farmDynamicModel.level = saveFarm.level;
            farmDynamicModel.plants = saveFarm.plants;
            farmDynamicModel.extractorLevel = saveFarm.extractorLevel;
            for (int j = 0; j < saveFarm.cropLevels.Length; j++)
            {
                farmDynamicModel.cropLevels.Add(saveFarm.cropLevels[j]);
            }
            for (int j = 0; j < saveFarm.vehicleLevels.Length; j++)
            {
                farmDynamicModel.vehicleLevels.Add(saveFarm.vehicleLevels[j]);
            }

            for (int j = 0; j < saveFarm.truckLevels.Length; j++)
            {
                farmDynamicModel.truckLevels.Add(saveFarm.truckLevels[j]);
            }

            FarmStaticModel staticModel = gameStaticModel.GetFarmByTypeIndex(farmTypeIndex);
            farmDynamicModel.templateId = staticModel.id;
            FarmModel farm = new FarmModel(farmDynamicModel, staticModel);
            farm.fruitLevelDiscovered = saveFarm.fruitLevelDiscovered;
            // One plant mode of -CROP_PLANT_MODE_DELTA is added per crop level so the two lists
            // stay the same length.
            for (int j = 0; j < saveFarm.cropLevels.Length; j++)
            {
                farm.cropPlantModes.Add(-FarmSystem.CROP_PLANT_MODE_DELTA);
            }

            foreach (string researchId in gameStaticModel.Researches)
            {
                ResearchStaticModel researchStaticModel = gameStaticModel.GetResearch(researchId);
                ResearchDynamicModel researchDynamicModel = new ResearchDynamicModel();
                researchDynamicModel.templateId = researchStaticModel.id;

                // When researchLevels is null or lacks an id, that research keeps the default
                // level of a new ResearchDynamicModel.
                if (saveFarm.researchLevels != null && saveFarm.researchLevels.ContainsKey(researchStaticModel.id))
                {
                    researchDynamicModel.level = saveFarm.researchLevels[researchStaticModel.id];
                }

                ResearchModel researchModel = new ResearchModel(researchDynamicModel, researchStaticModel);
                farm.researches.Add(researchModel);
            }

            farmSystem.AddModel(farm);
            // Resistance is filled to maxResistance only after the farm has been handed to the
            // farm system with AddModel.
            farm.resistance = farm.maxResistance;
        }

        /// <summary>
        /// Unlocks the achievements the current state has earned.
        /// </summary>
        public void RefreshAchievementsProgress()
        {
            // Casts each integer from 0 through 17 to eType and runs the per-type check. A type
            // value outside that range is never checked here.
            for (int i = 0; i < 18; i++)
            {
                LocalQuestModel.eType type = (LocalQuestModel.eType) i;
                RefreshAchievementProgress(type);
            }
        }

        /// <summary>
        /// Copies levels from the dynamic model into the matching premium research models;
        /// researches not purchased keep their current level. Quest progress is then refreshed,
        /// since EPIC_AMOUNT sums these levels.
        /// </summary>
        public void RefreshPremiumResearches()
        {
            foreach (ResearchModel researchModel in model.premiumResearches)
            {
                if (gameDynamicModel.premiumResearches.ContainsKey(researchModel.templateId))
                {
                    researchModel.level = gameDynamicModel.premiumResearches[researchModel.templateId].level;
                }
            }
            RefreshQuestProgress();
        }

        /// <summary>
        /// An expired power-up restarts from now, while an active one is extended from its current
        /// end. The result is then capped at now plus the maximum duration. For example, with now
        /// 1000, bonus 300 and max 900, an end of 500 becomes 1300, and an end of 1800 becomes
        /// 2100, capped to 1900.
        /// </summary>
        public void AddVideoPowerUp()
        {
            int currentTimestamp = _serverTimeController.GetServerTimestamp();
            if (model.finishVideoPowerUpTimestamp < currentTimestamp)
            {
                model.finishVideoPowerUpTimestamp = currentTimestamp + GetVideoBonusDuration();
            }
            else
            {
                model.finishVideoPowerUpTimestamp += GetVideoBonusDuration();
            }
            
            if (model.finishVideoPowerUpTimestamp > currentTimestamp + GetMaxVideoPowerUpDuration())
            {
                model.finishVideoPowerUpTimestamp = currentTimestamp + GetMaxVideoPowerUpDuration();
            }
        }

        /// <summary>
        /// Configured base duration plus the model's bonus increase, in the same units as the
        /// server timestamps it is added to.
        /// </summary>
        public int GetVideoBonusDuration()
        {
            GameConfigStaticModel gameConfig = gameStaticModel.GetGameConfig();
            return gameConfig.video_power_up_duration + model.videoPowerUpTimeIncrease;
        }

        /// <summary>
        /// Cap on how far past now a video power-up may end: the configured maximum plus the
        /// model's increase.
        /// </summary>
        public int GetMaxVideoPowerUpDuration()
        {
            GameConfigStaticModel gameConfig = gameStaticModel.GetGameConfig();
            return gameConfig.max_video_power_up_duration + model.maxVideoPowerUpTimeIncrease;
        }

        public float GetSiloDuration()
        {
            GameConfigStaticModel gameConfig = gameStaticModel.GetGameConfig();
            return gameConfig.silo_duration + model.siloDurationIncrease;
        }

        /// <summary>
        /// Per-silo duration times the number of silos; for example, 3600 per silo with 3 silos
        /// gives 10800.
        /// </summary>
        public float GetTotalSilosDuration()
        {
            return GetSiloDuration() * model.silos.silos;
        }

        /// <summary>
        /// Stops any running evolution sequence first, so two runs never fight over isEnabled, the
        /// camera and the input filter.
        /// </summary>
        public void ShowEvolutionLoading(FarmModel farmModel)
        {
            StopShowEvolutionLoading();
            _doShowEvolutionLoadingCoroutine = StartCoroutine(DoShowEvolutionLoading(farmModel));
        }
        
        private void StopShowEvolutionLoading()
        {
            if (_doShowEvolutionLoadingCoroutine != null)
            {
                StopCoroutine(_doShowEvolutionLoadingCoroutine);
                _doShowEvolutionLoadingCoroutine = null;
            }
        }

        /// <summary>
        /// About 8.7 seconds in total (0.5 + 4 + 1.2 + 0.5 + 2.5). It zooms in on the farm's belt
        /// and plays a charge effect, then an explosion. It then shows the evolution screen,
        /// rebuilds the map, repoints the plant bar and restores control.
        /// </summary>
        private IEnumerator DoShowEvolutionLoading(FarmModel farmModel)
        {
            // The UI mute state is recorded before muting, so a player who had already muted UI
            // sound stays muted afterwards.
            var shouldUnmuteUiSound = !musicSystem.IsMute(AudioSystem.ECategory.UI);
            musicSystem.Mute(AudioSystem.ECategory.UI);
            
            isEnabled = false;
            // The farm's extractor level is reset to 0 as soon as the sequence starts.
            farmModel.dynamicModel.extractorLevel = 0;
            // Input and selection are restricted for the whole sequence. The clickable object is
            // set to a fixed string here, and both restrictions are lifted at the end.
            _inputModule.clickableObject = "dsgagdfsgdfsgdfsgdfsgdfsg";
            _selectSystem.Filter(SelectController.eType.INVALID, 0);

            // Map farms are indexed by the static type_index, the same index used for the plant
            // bar widgets below.
            MapFarmModel mapFarmModel = mapController.farms[farmModel.staticModel.type_index];
            Transform beltTransform = mapFarmModel.beltTransform;
            
            CameraScalerUtil cameraScaleUtil = mapController.gameCamera.GetComponent<CameraScalerUtil>();
            cameraScaleUtil.Zoom(3f, 4.5f);
            
            yield return new WaitForSeconds(.5f);

            PooledParticle fx = GameObjectPool.instance.getObject("FX_ChargeEvolution").GetComponent<PooledParticle>();
            fx.SetParentTransform(beltTransform);
            float displacement = 2.8f;
            // Moves the pooled effect 2.8 units along local -z from wherever SetParentTransform
            // leaves it; the explosion below uses the same offset so both effects line up.
            fx.transform.localPosition -= Vector3.forward * displacement;
            fx.effect.Play();
            
            musicSystem.PlayUISound("ui_evolution_animation");
            
            yield return new WaitForSeconds(4.0f);

            fx.effect.Stop();
            fx = GameObjectPool.instance.getObject("FX_EvolutionFarmExplosion").GetComponent<PooledParticle>();
            fx.SetParentTransform(beltTransform);
            fx.transform.localPosition -= Vector3.forward * displacement;
            fx.effect.Play();
            
            yield return new WaitForSeconds(1.2f);
            
            var evolutionLoadingScreen = _menuProvider.GetMenuNow<EvolutionLoadingScreen>("EvolutionLoadingScreen");
            evolutionLoadingScreen.SetFarmModel(farmModel);
            evolutionLoadingScreen.Show();
            
            musicSystem.PlayUISound("ui_evolution_completed_jingle");
            yield return new WaitForSeconds(0.5f);
            // The map is cleared and rebuilt while the loading screen covers it, and then the
            // camera zoom is undone.
            _mapSystem.ClearMap();
            _mapSystem.RefreshMap();
            cameraScaleUtil.UnZoom(0f);
            
            MainMenu mainMenu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");
            // The plant bar for this farm's type index is pointed at the farm model again.
            PlantBarWidget plantBarWidget = mainMenu.plantBarWidgets[farmModel.staticModel.type_index];
            plantBarWidget.SetFarmModel(farmModel);
            
            yield return new WaitForSeconds(2.5f);
            _selectSystem.Unfilter();
            isEnabled = true;
            _inputModule.clickableObject = null;
            
            evolutionLoadingScreen.Hide();
            
            if (shouldUnmuteUiSound)
            {
                musicSystem.Unmute(AudioSystem.ECategory.UI);
            }
        }

        /// <summary>
        /// Adds the earned seeds and resets lifetime money, farm levels and extractor levels. It
        /// cuts the silos to one, updates quests and achievements, saves, and only then plays the
        /// prestige sequence. The old seed total is kept for the animation: with 10 old and 5
        /// earned, the model holds 15 while the screen counts up from 10.
        /// </summary>
        public void DoPrestige(double infinitySeedsEarned, bool isNewFarm)
        {
            double oldInfinitySeeds = model.infinitySeeds;
            
            model.infinitySeeds += infinitySeedsEarned;
            model.totalMoneyEarned = 0;
            model.prestigeDoneCount++;
            for (int i = 0; i < farmSystem.modelManager.models.Count; i++)
            {
                var farmModel = farmSystem.modelManager.models[i];
                farmModel.dynamicModel.level = 0;
                farmModel.dynamicModel.extractorLevel = 0;
                
                farmSystem.ResetFarm(farmModel);
            }
            model.silos.silos = 1;
            // The map is rebuilt from the reset farms: their staff and the one silo.
            _mapSystem.RefreshMap();

            // Set before ResetQuestProgress; INFINITY_SEEDS falls in that method's no-reset group,
            // so this value survives.
            SetQuestProgress(LocalQuestModel.eType.INFINITY_SEEDS, model.infinitySeeds);
            ResetQuestProgress();
            
            // Earned seeds are cast to int, which truncates any fraction before the achievement
            // increment.
            _badgesDispatcher.IncrementAchievement("INFINITY_SEEDS", (int)infinitySeedsEarned, 50);
            
            // With no regular quest active, a challenge is chosen against the farms just reset to
            // level 0.
            if (model.currentQuest == null)
            {
                SetNewChallenge();
            }

            // The save happens before the animation starts, so the reset state is stored even if
            // the sequence is stopped.
            _saveSystem.Save();
            
            ShowPrestigeLoading(infinitySeedsEarned, oldInfinitySeeds, isNewFarm);
        }

        /// <summary>
        /// Does nothing without a quest, for a quest missing from the default group, or once the
        /// goal is reached. For the listed types, it keeps the best value reached and zeroes
        /// progress, then recomputes it from the current state. For example, FARM_PLANTS at 40 of
        /// 100 keeps 40 as highest and is then set to the current highest plant count. Types not
        /// listed are left untouched.
        /// </summary>
        public void ResetQuestProgress()
        {
            var localQuest = model.currentLocalQuest;
            if (localQuest == null || !_questGroup.Quests.ContainsKey(localQuest.id)) return;

            Quest quest = _questGroup.Quests[localQuest.id];
            QuestStaticModel staticQuest = quest.Template;
            if (localQuest.progressValue >= staticQuest.local_goal_values[0]) return;

            switch (localQuest.type)
            {
                case LocalQuestModel.eType.FARM_PLANTS: 
                case LocalQuestModel.eType.MONEY_SECOND: 
                case LocalQuestModel.eType.TOMATO_EVOLUTION:
                case LocalQuestModel.eType.TRANSPORT_CAPACITY:
                case LocalQuestModel.eType.FARM_TIER:
                case LocalQuestModel.eType.LIFETIME_MONEY:
                case LocalQuestModel.eType.BANANA_EVOLUTION:
                case LocalQuestModel.eType.CASH_MONEY:
                    localQuest.highestProgressValue = Math.Max(localQuest.highestProgressValue, localQuest.progressValue);
                    localQuest.progressValue = 0;
                    RefreshQuestProgress();
                    break; 
                case LocalQuestModel.eType.RESEARCH_AMOUNT: 
                case LocalQuestModel.eType.BIRD_CATCH_1: 
                case LocalQuestModel.eType.EPIC_AMOUNT: 
                case LocalQuestModel.eType.UNLOCK_BANANA_FARM: 
                case LocalQuestModel.eType.INFINITY_SEEDS: 
                    break;
            }
        }

        /// <summary>
        /// Stops any earlier prestige sequence before starting the new one, as with the evolution
        /// sequence.
        /// </summary>
        private void ShowPrestigeLoading(double infinitySeedsEarned, double oldInfinitySeeds, bool isNewFarm)
        {
            StopShowPrestigeLoading();
            _doShowPrestigeLoadingCoroutine = StartCoroutine(DoShowPrestigeLoading(infinitySeedsEarned, oldInfinitySeeds, isNewFarm));
        }

        private void StopShowPrestigeLoading()
        {
            if (_doShowPrestigeLoadingCoroutine != null)
            {
                StopCoroutine(_doShowPrestigeLoadingCoroutine);
                _doShowPrestigeLoadingCoroutine = null;
            }
        }
        
        /// <summary>
        /// Runs a galaxy and portal effect over the prestige screen for about 7 seconds. It then
        /// hides the screen and runs the end-prestige tutorial, shows the screen again and animates
        /// the earned seeds into the total. Control comes back about 2.5 seconds later.
        /// </summary>
        private IEnumerator DoShowPrestigeLoading(double infinitySeedsEarned, double oldInfinitySeeds, bool isNewFarm)
        {
            var shouldUnmuteUiSound = !musicSystem.IsMute(AudioSystem.ECategory.UI);
            musicSystem.Mute(AudioSystem.ECategory.UI);
            
            musicSystem.PlayUISound("ui_prestige_animation");

            isEnabled = false;
            _inputModule.clickableObject = "dsgagdfsgdfsgdfsgdfsgdfsg";
            _selectSystem.Filter(SelectController.eType.INVALID, 0);

            UIPooledParticle galaxyFx = WidgetPool.instance.getObject("FX_Galaxy").GetComponent<UIPooledParticle>();
            galaxyFx.effect.Play();

            var prestigeLoadingScreen = _menuProvider.GetMenuNow<PrestigeLoadingScreen>("PrestigeLoadingScreen");
            prestigeLoadingScreen.SetTotalSeeds(oldInfinitySeeds);
            prestigeLoadingScreen.SetSeedsEarned(infinitySeedsEarned);
            prestigeLoadingScreen.SetBackgroundColor(Color.black);
            prestigeLoadingScreen.Show();
            yield return new WaitForSeconds(1f);

            UIPooledParticle fx = WidgetPool.instance.getObject("FX_PortalPrestige").GetComponent<UIPooledParticle>();
            fx.effect.Play();
            yield return new WaitForSeconds(6f);
            prestigeLoadingScreen.SetBackgroundColor(Color.white);
            fx.effect.Stop();
            fx.effect.Clear();
            galaxyFx.effect.Stop();
            WidgetPool.instance.unloadObject(fx.gameObject);
            prestigeLoadingScreen.Hide();

            // The tutorial starts after the screen hides. The background turns black again 0.5
            // seconds later, and the loop then polls once per frame until the tutorial stops
            // running.
            endPrestigeTutorial.Enable();
            yield return new WaitForSeconds(.5f);
            prestigeLoadingScreen.SetBackgroundColor(Color.black);
            while (endPrestigeTutorial.isRunning)
            {
                yield return null;
            }
            galaxyFx.effect.Play();
            prestigeLoadingScreen.Show();
            prestigeLoadingScreen.ShowUiCanvasGroup();

            yield return new WaitForSeconds(1f);
            fx = WidgetPool.instance.getObject("FX_TransferPrestige").GetComponent<UIPooledParticle>();
            fx.effect.Play();
            MainMenu mainMenu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");
            var animInfinitySeedsEarned = 0d;
            // Tweens a local value from 0 up to the earned seeds over one second. Total shown is
            // old + x and remaining shown is earned − x, so their sum stays fixed. For example,
            // with 10 old and 5 earned, at x = 2 the screen shows 12 and 3.
            DOTween.To(() => animInfinitySeedsEarned, x =>
            {
                animInfinitySeedsEarned = x;
                prestigeLoadingScreen.SetTotalSeeds(oldInfinitySeeds + animInfinitySeedsEarned);
                prestigeLoadingScreen.SetSeedsEarned(infinitySeedsEarned - animInfinitySeedsEarned);
            }, infinitySeedsEarned, 1f);
            
            musicSystem.PlayUISound("ui_prestige_sum");
            yield return new WaitForSeconds(1f);
            
            fx.effect.Stop();
            fx.effect.Clear();
            WidgetPool.instance.unloadObject(fx.gameObject);
            
            fx = WidgetPool.instance.getObject("FX_TotalInfinity").GetComponent<UIPooledParticle>();
            fx.effect.Play();
            
            yield return new WaitForSeconds(0.5f);
            
            galaxyFx.effect.Stop();
            _selectSystem.Unfilter();
            isEnabled = true;
            _inputModule.clickableObject = null;
            prestigeLoadingScreen.Hide();
            
            if (shouldUnmuteUiSound)
            {
                musicSystem.Unmute(AudioSystem.ECategory.UI);
            }
        }

        /// <summary>
        /// Stops any earlier arcane sequence and starts a new one with the given seed numbers. It
        /// changes no model values itself; the caller supplies both amounts.
        /// </summary>
        public void ShowArcaneLoading(double arcaneSeedsEarned, double oldArcaneSeeds)
        {
            StopShowArcaneLoading();
            _doShowArcaneLoadingCoroutine = StartCoroutine(DoShowArcaneLoading(arcaneSeedsEarned, oldArcaneSeeds));
        }
        
        private void StopShowArcaneLoading()
        {
            if (_doShowArcaneLoadingCoroutine != null)
            {
                StopCoroutine(_doShowArcaneLoadingCoroutine);
                _doShowArcaneLoadingCoroutine = null;
            }
        }
        
        /// <summary>
        /// Same structure as the prestige sequence, with different effects and no tutorial step.
        /// Waits total 11 seconds (1 + 1 + 6 + 1 + 1 + 1) before input and the controller are
        /// restored.
        /// </summary>
        private IEnumerator DoShowArcaneLoading(double arcaneSeedsEarned, double oldArcaneSeeds)
        {
            var shouldUnmuteUiSound = !musicSystem.IsMute(AudioSystem.ECategory.UI);
            musicSystem.Mute(AudioSystem.ECategory.UI);
            
            musicSystem.PlayUISound("ui_arcane_animation");

            isEnabled = false;
            _inputModule.clickableObject = "dsgagdfsgdfsgdfsgdfsgdfsg";
            _selectSystem.Filter(SelectController.eType.INVALID, 0);

            UIPooledParticle galaxyFx = WidgetPool.instance.getObject("FX_Galaxy").GetComponent<UIPooledParticle>();
            galaxyFx.effect.Play();

            var arcaneLoadingScreen = _menuProvider.GetMenuNow<ArcaneLoadingScreen>("ArcaneLoadingScreen");
            arcaneLoadingScreen.SetTotalSeeds(oldArcaneSeeds);
            arcaneLoadingScreen.SetSeedsEarned(arcaneSeedsEarned);
            arcaneLoadingScreen.Show();
            yield return new WaitForSeconds(1f);

            UIPooledParticle fx1 = WidgetPool.instance.getObject("FX_GoldenHole").GetComponent<UIPooledParticle>();
            fx1.effect.Play();
            yield return new WaitForSeconds(1f);
            UIPooledParticle fx2 = WidgetPool.instance.getObject("FX_ArcaneSeed").GetComponent<UIPooledParticle>();
            fx2.effect.Play();
            
            yield return new WaitForSeconds(6f);
            
            fx1.effect.Stop();
            fx1.effect.Clear();
            fx2.effect.Stop();
            UIPooledParticle fx = WidgetPool.instance.getObject("FX_ArcaneEnd").GetComponent<UIPooledParticle>();
            fx.effect.Play();
            arcaneLoadingScreen.ShowUiCanvasGroup();

            yield return new WaitForSeconds(1f);
            
            MainMenu mainMenu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");
            var animArcaneSeedsEarned = 0d;
            // Same counting tween as the prestige screen: total rises by x while remaining falls
            // by x over one second.
            DOTween.To(() => animArcaneSeedsEarned, x =>
            {
                animArcaneSeedsEarned = x;
                arcaneLoadingScreen.SetTotalSeeds(oldArcaneSeeds + animArcaneSeedsEarned);
                arcaneLoadingScreen.SetSeedsEarned(arcaneSeedsEarned - animArcaneSeedsEarned);
            }, arcaneSeedsEarned, 1f);
            
            musicSystem.PlayUISound("ui_prestige_sum");
            yield return new WaitForSeconds(1f);
            
            fx = WidgetPool.instance.getObject("FX_TotalInfinity").GetComponent<UIPooledParticle>();
            fx.effect.Play();
            
            yield return new WaitForSeconds(1f);
            
            galaxyFx.effect.Stop();
            _selectSystem.Unfilter();
            isEnabled = true;
            _inputModule.clickableObject = null;
            arcaneLoadingScreen.Hide();
            
            if (shouldUnmuteUiSound)
            {
                musicSystem.Unmute(AudioSystem.ECategory.UI);
            }
        }

        /// <summary>
        /// Pooled arrow transforms that are currently shown, kept so HideTutorialArrows can return
        /// each one to the pool.
        /// </summary>
        private List<Transform> _tutorialArrows = new List<Transform>();
        /// <summary>
        /// Takes an arrow from the pool, places it at the given world position and tracks it until
        /// the next HideTutorialArrows call.
        /// </summary>
        public void ShowTutorialArrow(Vector3 position)
        {
            var arrowObject = GameObjectPool.instance.getObject("ob_flecha");
            var arrowTransform = arrowObject.transform;
            arrowTransform.position = position;
            _tutorialArrows.Add(arrowTransform);
        }

        /// <summary>
        /// Returns every tracked arrow to the pool and then empties the list, so a second call does
        /// nothing.
        /// </summary>
        public void HideTutorialArrows()
        {
            for (int i = 0; i < _tutorialArrows.Count; i++)
            {
                Transform tutorialArrow = _tutorialArrows[i];
                GameObjectPool.instance.unloadObject(tutorialArrow.gameObject);
            }

            _tutorialArrows.Clear();
        }

        /// <summary>
        /// Ignores calls for another quest type or when no quest is set. Progress only ever rises
        /// here, and the quest button refreshes only when the target is crossed. With target 100,
        /// moving from 80 to 120 refreshes it, 120 to 150 does not, and 90 after 120 is ignored.
        /// </summary>
        public void SetQuestProgress(LocalQuestModel.eType questType, double newValue)
        {
            LocalQuestModel localQuestModel = model.currentLocalQuest;
            Quest currentQuest = model.currentQuest;

            if (localQuestModel == null || localQuestModel.type != questType || currentQuest == null)
            {
                return;
            }
            
            double targetValue = currentQuest.Template.local_goal_values[0];
            if (newValue <= localQuestModel.progressValue)
            {
                return;
            }
            
            double previousValue = localQuestModel.progressValue;
            localQuestModel.progressValue = newValue;
            if (localQuestModel.progressValue >= targetValue && previousValue < targetValue)
            {
                if (_mainMenu != null)
                {
                    _mainMenu.RefreshQuestButton();
                }
            }
        }

        /// <summary>
        /// Adds to progress rather than replacing it, with the same type check and crossing rule.
        /// For example, with target 10, progress 9 plus the default 1 reaches 10 and refreshes the
        /// button.
        /// </summary>
        public void IncreaseQuestProgress(LocalQuestModel.eType questType, double addedValue = 1)
        {
            LocalQuestModel localQuestModel = model.currentLocalQuest;
            Quest currentQuest = model.currentQuest;

            if (localQuestModel == null || localQuestModel.type != questType || currentQuest == null)
            {
                return;
            }
            
            double previousValue = localQuestModel.progressValue;
            localQuestModel.progressValue += addedValue;

            double targetValue = currentQuest.Template.local_goal_values[0];
            if (localQuestModel.progressValue >= targetValue && previousValue < targetValue)
            {
                _mainMenu.RefreshQuestButton();
            }
        }

        /// <summary>
        /// Recomputes progress for the current quest type from live farm, research and model state,
        /// and pushes it through SetQuestProgress, which never lowers it. Types whose case only
        /// breaks are left as they are.
        /// </summary>
        public void RefreshQuestProgress()
        {
            LocalQuestModel localQuestModel = model.currentLocalQuest;
            if (localQuestModel == null)
            {
                return;
            }
            
            switch (localQuestModel.type)
            {
                case LocalQuestModel.eType.FARM_PLANTS:
                    // Uses the highest plant count of any single farm, not the sum across farms.
                    double highestDiscoveredPlant = 0;
                    for (int i = 0; i < _farmSystem.modelManager.models.Count; i++)
                    {
                        FarmModel farmModel = _farmSystem.modelManager.models[i];

                        double plants = farmModel.plants;
                        if (plants > highestDiscoveredPlant)
                        {
                            highestDiscoveredPlant = plants;
                        }
                    }
                    SetQuestProgress(LocalQuestModel.eType.FARM_PLANTS, highestDiscoveredPlant);
                    break;
                case LocalQuestModel.eType.RESEARCH_AMOUNT:
                case LocalQuestModel.eType.MONEY_SECOND:
                    break;
                case LocalQuestModel.eType.TOMATO_EVOLUTION:
                    // The farm registered with id 0; its evolution level is the progress.
                    FarmModel tomatoFarmModel = _farmSystem.GetModel(0);
                    if (tomatoFarmModel != null)
                    {
                        SetQuestProgress(LocalQuestModel.eType.TOMATO_EVOLUTION, tomatoFarmModel.dynamicModel.level);
                    }
                    break;
                case LocalQuestModel.eType.BIRD_CATCH_1:
                    break;
                case LocalQuestModel.eType.TRANSPORT_CAPACITY:
                    // Each farm's vehicle capacity is converted to boxes by that farm, and the
                    // largest box count across farms is the progress.
                    double highestBoxesAmount = 0;
                    for (int i = 0; i < _farmSystem.modelManager.models.Count; i++)
                    {
                        FarmModel farmModel = _farmSystem.modelManager.models[i];
                        
                        double vehicleCapacity = farmModel.vehicleCapacity;
                        double boxesAmount = farmModel.ToBoxesAmount(vehicleCapacity);
                        if (boxesAmount > highestBoxesAmount)
                        {
                            highestBoxesAmount = boxesAmount;
                        }
                    }
                    
                    SetQuestProgress(LocalQuestModel.eType.TRANSPORT_CAPACITY, highestBoxesAmount);
                    break;
                case LocalQuestModel.eType.FARM_TIER:
                    // Progress is the best single farm's share of tier levels, scaled to the
                    // target tier. For example, with target 3 and tier-3 researches of max 10 and
                    // 10 at levels 5 and 10, the share is 15/20 = 0.75 and progress is 2.25. It
                    // reaches 3 only when one farm has maxed every research of that tier.
                    Quest currentQuest = model.currentQuest;
                    if (currentQuest != null)
                    {
                        double targetTier = currentQuest.Template.local_goal_values[0];
                        int targetTierInt = (int) targetTier;
                        double fraction = 0;
                        for (int i = 0; i < _farmSystem.modelManager.models.Count; i++)
                        {
                            FarmModel farmModel = _farmSystem.modelManager.models[i];
                            int tierMaximum = 0;
                            int tierProgress = 0;
                            for (int j = 0; j < farmModel.researches.Count; j++)
                            {
                                ResearchModel researchModel = farmModel.researches[j];
                                if (researchModel.tier == targetTierInt)
                                {
                                    tierMaximum += researchModel.staticModel.max_level;
                                    tierProgress += researchModel.level;
                                }
                            }
                            
                            // The float cast keeps the division from being integer division, which
                            // would truncate 15/20 to 0.
                            float farmFraction = (float) tierProgress / tierMaximum;
                            if (farmFraction > fraction)
                            {
                                fraction = farmFraction;
                            }
                        }
    
                        SetQuestProgress(LocalQuestModel.eType.FARM_TIER, fraction * targetTier);
                    }
                    break;
                case LocalQuestModel.eType.EPIC_AMOUNT:
                    // Progress is the sum of levels across all premium researches, purchased or
                    // not.
                    int levelCount = 0;
                    for (int i = 0; i < model.premiumResearches.Count; i++)
                    {
                        ResearchModel researchModel = model.premiumResearches[i];
                        levelCount += researchModel.level;
                    }
                    SetQuestProgress(LocalQuestModel.eType.EPIC_AMOUNT, levelCount);
                    break;
                
                case LocalQuestModel.eType.LIFETIME_MONEY:
                    SetQuestProgress(LocalQuestModel.eType.LIFETIME_MONEY, model.totalMoneyEarned);
                    break;
                
                // Progress becomes 1 as soon as a farm with id 1 is registered.
                case LocalQuestModel.eType.UNLOCK_BANANA_FARM:
                    FarmModel bananaFarmModel = _farmSystem.GetModel(1);
                    if (bananaFarmModel != null)
                    {
                        SetQuestProgress(LocalQuestModel.eType.UNLOCK_BANANA_FARM, 1);
                    }
                    break;
                
                case LocalQuestModel.eType.BANANA_EVOLUTION:
                    FarmModel bananaEvolutionFarmModel = _farmSystem.GetModel(1);
                    if (bananaEvolutionFarmModel != null)
                    {
                        SetQuestProgress(LocalQuestModel.eType.BANANA_EVOLUTION, bananaEvolutionFarmModel.dynamicModel.level);
                    }
                    break;
                
                case LocalQuestModel.eType.CASH_MONEY:
                    break;
                
                case LocalQuestModel.eType.INFINITY_SEEDS:
                    SetQuestProgress(LocalQuestModel.eType.INFINITY_SEEDS, model.infinitySeeds);
                    break;
                
                case LocalQuestModel.eType.COCONUT_EVOLUTION:
                    FarmModel coconutEvolutionFarmModel = _farmSystem.GetModel(2);
                    if (coconutEvolutionFarmModel != null)
                    {
                        SetQuestProgress(LocalQuestModel.eType.COCONUT_EVOLUTION, coconutEvolutionFarmModel.dynamicModel.level);
                    }
                    break;
                
                case LocalQuestModel.eType.UNLOCK_COCONUT_FARM:
                    FarmModel coconutFarmModel = _farmSystem.GetModel(2);
                    if (coconutFarmModel != null)
                    {
                        SetQuestProgress(LocalQuestModel.eType.UNLOCK_COCONUT_FARM, 1);
                    }
                    break;
                
                case LocalQuestModel.eType.WATERMELON_EVOLUTION:
                    FarmModel watermelonEvolutionFarmModel = _farmSystem.GetModel(3);
                    if (watermelonEvolutionFarmModel != null)
                    {
                        SetQuestProgress(LocalQuestModel.eType.WATERMELON_EVOLUTION, watermelonEvolutionFarmModel.dynamicModel.level);
                    }
                    break;
                
                case LocalQuestModel.eType.UNLOCK_WATERMELON_FARM:
                    FarmModel watermelonFarmModel = _farmSystem.GetModel(3);
                    if (watermelonFarmModel != null)
                    {
                        SetQuestProgress(LocalQuestModel.eType.UNLOCK_WATERMELON_FARM, 1);
                    }
                    break;
            }
        }

        /// <summary>
        /// Unlocks badges by name for one type from the current state. Nothing here records earlier
        /// unlocks, so each refresh requests every badge already earned again.
        /// </summary>
        public void RefreshAchievementProgress(LocalQuestModel.eType type)
        {
            switch (type)
            {
                case LocalQuestModel.eType.FARM_PLANTS:
                    double highestDiscoveredPlant = 0;
                    for (int i = 0; i < _farmSystem.modelManager.models.Count; i++)
                    {
                        FarmModel farmModel = _farmSystem.modelManager.models[i];

                        double plants = farmModel.plants;
                        if (plants > highestDiscoveredPlant)
                        {
                            highestDiscoveredPlant = plants;
                        }
                    }
                    
                    // Each threshold reached unlocks FARM_PLANTS_(i+1). For example, thresholds
                    // {10, 100, 1000} with a best of 150 unlock _1 and _2.
                    for (int i = 0; i < FarmSystem.achievement_farm_plants.Length; i++)
                    {
                        double farmPlants = FarmSystem.achievement_farm_plants[i];
                        if (highestDiscoveredPlant >= farmPlants)
                        {
                            _badgesDispatcher.UnlockAchievement("FARM_PLANTS_" + (i + 1));
                        }
                    }
                    break;
                case LocalQuestModel.eType.RESEARCH_AMOUNT:
                    
                    break;
                
                case LocalQuestModel.eType.TOMATO_EVOLUTION:
                    var tomatoFarmModel = _farmSystem.GetModel(0);
                    if (tomatoFarmModel != null)
                    {
                        UnlockTomatoAchievement(tomatoFarmModel, tomatoFarmModel.dynamicModel.level);
                    }
                    break;
                case LocalQuestModel.eType.BIRD_CATCH_1:
                    break;
                case LocalQuestModel.eType.FARM_TIER:
                    // Tiers are numbered from 1 to the tier count. This map is shared across
                    // farms, so each FARM_TIER_i is requested at most once per refresh even when
                    // several farms complete it.
                    Dictionary<int, bool> areResearchTiersAlreadyAchieved = new Dictionary<int, bool>();
                    int researchTierCount = gameStaticModel.researchTiers.Count;
                    for (int i = 1; i <= researchTierCount; i++)
                    {
                        areResearchTiersAlreadyAchieved[i] = false;
                    }

                    // Reused for every farm; UnlockFarmTierAchievement marks every tier complete
                    // again at the start of each call.
                    Dictionary<int, bool> areResearchTiersCompleted = new Dictionary<int, bool>();
                    for (int i = 0; i < _farmSystem.modelManager.models.Count; i++)
                    {
                        FarmModel farmModel = _farmSystem.modelManager.models[i];
                        UnlockFarmTierAchievement(farmModel, areResearchTiersCompleted, areResearchTiersAlreadyAchieved);
                    }
                    break;
                
                case LocalQuestModel.eType.UNLOCK_BANANA_FARM:
                    FarmModel bananaFarmModel = _farmSystem.GetModel(1);
                    if (bananaFarmModel != null)
                    {
                        _badgesDispatcher.UnlockAchievement("BANANA_FARM");
                    }
                    break;
                
                case LocalQuestModel.eType.BANANA_EVOLUTION:
                    FarmModel bananaEvolutionFarmModel = _farmSystem.GetModel(1);
                    if (bananaEvolutionFarmModel != null)
                    {
                        UnlockBananaAchievement(bananaEvolutionFarmModel, bananaEvolutionFarmModel.dynamicModel.level);
                    }
                    break;
                
                // Compares current money, not lifetime money, against each threshold and unlocks
                // CASH_MONEY_(i+1) for each one reached.
                case LocalQuestModel.eType.CASH_MONEY:
                    double currentMoney = model.currentMoney;
                    for (int i = 0; i < FarmSystem.achievement_cash_money.Length; i++)
                    {
                        double cashMoney = FarmSystem.achievement_cash_money[i];
                        if (currentMoney >= cashMoney)
                        {
                            _badgesDispatcher.UnlockAchievement("CASH_MONEY_" + (i + 1));
                        }
                    }
                    break;
                
                case LocalQuestModel.eType.INFINITY_SEEDS:
                    break;
                
                case LocalQuestModel.eType.COCONUT_EVOLUTION:
                    FarmModel coconutEvolutionFarmModel = _farmSystem.GetModel(2);
                    // The maximum level is the last index of fruit_values; for example, 12 fruit
                    // values means level 11 or higher.
                    if (coconutEvolutionFarmModel != null
                        && coconutEvolutionFarmModel.dynamicModel.level >= coconutEvolutionFarmModel.staticModel.fruit_values.Length - 1)
                    {
                        _badgesDispatcher.UnlockAchievement("COCONUT_MAX");
                        UnlockFruitsAchievement();
                    }
                    break;
                
                case LocalQuestModel.eType.UNLOCK_COCONUT_FARM:
                    FarmModel coconutFarmModel = _farmSystem.GetModel(2);
                    if (coconutFarmModel != null)
                    {
                        _badgesDispatcher.UnlockAchievement("COCONUT_FARM");
                    }
                    break;
                
                case LocalQuestModel.eType.WATERMELON_EVOLUTION:
                    FarmModel watermelonEvolutionFarmModel = _farmSystem.GetModel(3);
                    if (watermelonEvolutionFarmModel != null
                        && watermelonEvolutionFarmModel.dynamicModel.level >= watermelonEvolutionFarmModel.staticModel.fruit_values.Length - 1)
                    {
                        _badgesDispatcher.UnlockAchievement("WATERMELON_MAX");
                        UnlockFruitsAchievement();
                    }
                    break;
                
                case LocalQuestModel.eType.UNLOCK_WATERMELON_FARM:
                    FarmModel watermelonFarmModel = _farmSystem.GetModel(3);
                    if (watermelonFarmModel != null)
                    {
                        _badgesDispatcher.UnlockAchievement("WATERMELON_FARM");
                    }
                    break;
            }
        }

        /// <summary>
        /// The checks accumulate, so level 7 unlocks TOMATO_1 through TOMATO_5 and TOMATO_7. The
        /// max badge and the all-fruits check follow from the farm's fruit count.
        /// </summary>
        private void UnlockTomatoAchievement(FarmModel farmModel, int level)
        {
            if (level >= 1)
            {
                _badgesDispatcher.UnlockAchievement("TOMATO_1");
            }
            
            if (level >= 2)
            {
                _badgesDispatcher.UnlockAchievement("TOMATO_2");
            }
            
            if (level >= 3)
            {
                _badgesDispatcher.UnlockAchievement("TOMATO_3");
            }
            
            if (level >= 4)
            {
                _badgesDispatcher.UnlockAchievement("TOMATO_4");
            }

            if (level >= 5)
            {
                _badgesDispatcher.UnlockAchievement("TOMATO_5");
            }

            if (level >= 7)
            {
                _badgesDispatcher.UnlockAchievement("TOMATO_7");
            }

            if (level >= 9)
            {
                _badgesDispatcher.UnlockAchievement("TOMATO_9");
            }

            if (level >= farmModel.staticModel.fruit_values.Length - 1)
            {
                _badgesDispatcher.UnlockAchievement("TOMATO_MAX");
                UnlockFruitsAchievement();
            }
        }
        
        /// <summary>
        /// Same cumulative pattern at levels 2, 4, 7 and 10, plus the max badge tied to the fruit
        /// count.
        /// </summary>
        private void UnlockBananaAchievement(FarmModel farmModel, int level)
        {
            if (level >= 2)
            {
                _badgesDispatcher.UnlockAchievement("BANANA_2");
            }
            
            if (level >= 4)
            {
                _badgesDispatcher.UnlockAchievement("BANANA_4");
            }

            if (level >= 7)
            {
                _badgesDispatcher.UnlockAchievement("BANANA_7");
            }

            if (level >= 10)
            {
                _badgesDispatcher.UnlockAchievement("BANANA_10");
            }

            if (level >= farmModel.staticModel.fruit_values.Length - 1)
            {
                _badgesDispatcher.UnlockAchievement("BANANA_MAX");
                UnlockFruitsAchievement();
            }
        }

        /// <summary>
        /// FRUITS_MAX unlocks only when every registered farm is at its last fruit level. Farms not
        /// yet registered are not part of the check.
        /// </summary>
        private void UnlockFruitsAchievement()
        {
            bool allFruitsMax = true;
            for (int i = 0; i < _farmSystem.modelManager.models.Count; i++)
            {
                FarmModel farmModel = _farmSystem.modelManager.models[i];
                int level = farmModel.dynamicModel.level;
                if (level < farmModel.staticModel.fruit_values.Length - 1)
                {
                    allFruitsMax = false;
                    break;
                }
            }
            
            if (allFruitsMax)
            {
                _badgesDispatcher.UnlockAchievement("FRUITS_MAX");
            }
        }

        /// <summary>
        /// Marks every tier from 1 to N complete, then marks incomplete each tier that has a
        /// research below its max level. A tier with no research in this farm therefore counts as
        /// complete. Completed tiers unlock FARM_TIER_i, and FARM_TIER_ALL needs all N.
        /// </summary>
        public void UnlockFarmTierAchievement(FarmModel farmModel, Dictionary<int, bool> areResearchTiersCompleted, Dictionary<int, bool> areResearchTiersAlreadyAchieved = null)
        {
            int researchTierCount = gameStaticModel.researchTiers.Count;
            for (int i = 1; i <= researchTierCount; i++)
            {
                areResearchTiersCompleted[i] = true;
            }

            for (int i = 0; i < farmModel.researches.Count; i++)
            {
                ResearchModel researchModel = farmModel.researches[i];
                
                if (researchModel.level < researchModel.staticModel.max_level)
                {
                    areResearchTiersCompleted[researchModel.tier] = false;
                }
            }

            bool allTiersCompleted = true;
            for (int i = 1; i <= researchTierCount; i++)
            {
                if (areResearchTiersCompleted[i])
                {
                    // With no already-achieved map, every completed tier is requested. With a map,
                    // it must hold keys 1 to N, or the Dictionary indexer throws
                    // KeyNotFoundException.
                    if (areResearchTiersAlreadyAchieved == null || !areResearchTiersAlreadyAchieved[i])
                    {
                        if (areResearchTiersAlreadyAchieved != null)
                        {
                            areResearchTiersAlreadyAchieved[i] = true;
                        }

                        _badgesDispatcher.UnlockAchievement("FARM_TIER_" + i);
                    }
                }
                else
                {
                    allTiersCompleted = false;
                }
            }
            
            if (allTiersCompleted)
            {
                _badgesDispatcher.UnlockAchievement("FARM_TIER_ALL");
            }
        }
        
        /// <summary>
        /// Compares the saves in a fixed order: presence, then infinity seeds, then farm count,
        /// then farm levels, then timestamp. The first difference decides. A remote save that ties
        /// on everything is chosen.
        /// </summary>
        private bool IsRemoteSaveBetter(SaveModel remoteSave, SaveModel localSave)
        {
            
            if (remoteSave == null)
            {
                Debug.Log("NO REMOTE SAVE");
                return false;
            }
            
            if (localSave == null)
            {
                Debug.Log("NO LOCAL SAVE");
                return true;
            }
            
            if (remoteSave.infinitySeeds > localSave.infinitySeeds)
            {
                Debug.Log("REMOTE MORE INFINITY SEEDS");
                return true;
            }
            
            if (remoteSave.infinitySeeds < localSave.infinitySeeds)
            {
                Debug.Log("LOCAL MORE INFINITY SEEDS");
                return false;
            }

            if (remoteSave.farms.Length > localSave.farms.Length)
            {
                Debug.Log("REMOTE MORE FARMS");
                return true;
            }
            
            if (remoteSave.farms.Length < localSave.farms.Length)
            {
                Debug.Log("LOCAL MORE FARMS");
                return false;
            }
            
            // The highest farm index is compared first, so the latest farm whose levels differ
            // decides. For example, with equal seeds and 3 farms each, equal farm 2 levels and
            // farm 1 at remote 4 against local 3, the remote save is chosen.
            for (int i = remoteSave.farms.Length - 1; i >= 0; i--)
            {
                SaveFarmModel remoteFarmSave = remoteSave.farms[i];
                SaveFarmModel localFarmSave = localSave.farms[i];
                if (remoteFarmSave.level > localFarmSave.level)
                {
                    Debug.Log("REMOTE HIGHER LEVEL FRUIT " + i);
                    return true;
                }
                
                if (remoteFarmSave.level < localFarmSave.level)
                {
                    Debug.Log("LOCAL HIGHER LEVEL FRUIT " + i);
                    return false;
                }
            }
            
            // Only a strictly older remote timestamp loses; equal timestamps keep the remote save.
            if (remoteSave.timestamp < localSave.timestamp)
            {
                Debug.Log("LOCAL MORE RECENT");
                return false;
            }
            
            Debug.Log("REMOTE MORE OR EQUALLY RECENT");
            return true;
        }

        #endregion
        //------------------------------------------------------------------------------------------
    }
}
