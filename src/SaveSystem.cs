using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.controllers;
using zaltanix.json;
using zaltanix.kernel;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Keeps the game's save: locally in &lt;persistentDataPath&gt;/save.json and, for a player
    /// online, on the server. Once GameController.Enable has handed over the controller, the
    /// running game is also saved whenever the app pauses or quits.
    /// </summary>
    public class SaveSystem
    {
        private const string SAVE_FILE_NAME = "save.json";
        private const string UNREADABLE_ERROR = "JSON";

        [Inject] private IJsonSystem _jsonSystem;
        [Inject] private CallFactory _callFactory;
        [Inject] private ServerTimeController _serverTimeController;
        [Inject(Id = "localplayer")] private UserModel _userModel;

        private GameController _gameController;

        /// <summary>
        /// The server's save as last downloaded (Load or ServerLoad); null before.
        /// </summary>
        public SaveModel lastSaveModel { get; private set; }

        public GameController gameController
        {
            get { return _gameController; }
            set
            {
                _gameController = value;
                if (value.GetComponent<AutoSaveBehaviour>() == null)
                {
                    value.gameObject.AddComponent<AutoSaveBehaviour>().Init(this);
                }
            }
        }

        public FarmSystem farmSystem { get; set; }

        /// <summary>
        /// Downloads the server's save. Errors: the call's error code by name, or "JSON" when the
        /// save cannot be read.
        /// </summary>
        public void Load(Action<SaveModel> onSuccess, Action<string> onError)
        {
            Download(onSuccess, errorCode => onError(errorCode.ToString()), () => onError(UNREADABLE_ERROR));
        }

        /// <summary>
        /// Downloads the server's save. Errors: the call's error code, or ErrorDownloadingGameData
        /// when the save cannot be read.
        /// </summary>
        public void ServerLoad(Action<SaveModel> onSuccess, Action<ErrorCodes> onError)
        {
            Download(onSuccess, onError, () => onError(ErrorCodes.ErrorDownloadingGameData));
        }

        /// <summary>
        /// The local save, or null when there is none or it cannot be read.
        /// </summary>
        public SaveModel LoadLocalSave()
        {
            string path = GetLocalSavePath();
            return File.Exists(path) ? Read(File.ReadAllText(path)) : null;
        }

        public bool IsLocalSaveAvailable()
        {
            return LoadLocalSave() != null;
        }

        /// <summary>
        /// Writes the save locally and, for a player online, to the server. Without a save, the
        /// running game is saved, stamped with the server time (which its model keeps too, as the
        /// moment offline income counts from).
        /// </summary>
        public void Save(SaveModel saveModel = null)
        {
            if (saveModel == null)
            {
                saveModel = CreateSaveModel();
                _gameController.model.timestamp = saveModel.timestamp;
            }

            string json = _jsonSystem.SerializeObject(saveModel);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(GetLocalSavePath(), json);

            if (!_userModel.isOffline)
            {
                CallSaveUpload call = _callFactory.Create<CallSaveUpload>();
                call.data = json;
                call.Call(result => _userModel.data_saved_time = call.data_saved_time,
                    result => Debug.LogError("SaveSystem: the save was not uploaded: " + result.errorCode));
            }
        }

        private void Download(Action<SaveModel> onSuccess, Action<ErrorCodes> onCallError, Action onUnreadable)
        {
            CallSaveDownload call = _callFactory.Create<CallSaveDownload>();
            call.Call(result =>
            {
                SaveModel saveModel = Read(call.data);
                if (saveModel == null)
                {
                    onUnreadable();
                    return;
                }
                lastSaveModel = saveModel;
                onSuccess(saveModel);
            }, result => onCallError(result.errorCode));
        }

        /// <summary>
        /// Null for text that is not a save's JSON (or a save without farms).
        /// </summary>
        private SaveModel Read(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            SaveModel saveModel = new SaveModel();
            try
            {
                _jsonSystem.PopulateObject(json, saveModel);
            }
            catch (JsonException)
            {
                return null;
            }
            return saveModel.farms != null ? saveModel : null;
        }

        private SaveModel CreateSaveModel()
        {
            GameModel model = _gameController.model;
            SaveModel saveModel = new SaveModel();
            saveModel.money = model.currentMoney;
            saveModel.silos = model.silos.silos;
            saveModel.infinitySeeds = model.infinitySeeds;
            saveModel.totalMoneyEarned = model.totalMoneyEarned;
            saveModel.dronesCatched = model.dronesCaught;
            saveModel.prestigeDoneCount = model.prestigeDoneCount;
            saveModel.finishVideoPowerUpTimestamp = model.finishVideoPowerUpTimestamp;
            saveModel.videoPrizeToCollect = model.videoPrizeToCollect;
            saveModel.timestamp = _serverTimeController.GetServerTimestamp();
            saveModel.tutorialProgress = model.tutorialProgress;
            saveModel.currentQuest = model.currentLocalQuest;
            saveModel.boosterEndTimestamps = model.boosterEndTimestamps;
            saveModel.currentLocalChallenges = model.currentLocalChallenges;

            List<FarmModel> farmModels = farmSystem.modelManager.models;
            saveModel.farms = new SaveFarmModel[farmModels.Count];
            for (int i = 0; i < farmModels.Count; i++)
            {
                saveModel.farms[i] = CreateSaveFarmModel(farmModels[i]);
            }
            return saveModel;
        }

        private SaveFarmModel CreateSaveFarmModel(FarmModel farmModel)
        {
            FarmDynamicModel dynamicModel = farmModel.dynamicModel;
            SaveFarmModel saveFarm = new SaveFarmModel();
            saveFarm.level = dynamicModel.level;
            saveFarm.plants = farmModel.plants;
            saveFarm.extractorLevel = dynamicModel.extractorLevel;
            saveFarm.fruitLevelDiscovered = farmModel.fruitLevelDiscovered;
            saveFarm.cropLevels = dynamicModel.cropLevels.ToArray();
            saveFarm.vehicleLevels = dynamicModel.vehicleLevels.ToArray();
            saveFarm.truckLevels = dynamicModel.truckLevels.ToArray();
            for (int i = 0; i < farmModel.researches.Count; i++)
            {
                ResearchModel research = farmModel.researches[i];
                if (research.level > 0)
                {
                    saveFarm.researchLevels[research.templateId] = research.level;
                }
            }
            return saveFarm;
        }

        private static string GetLocalSavePath()
        {
            return Path.Combine(Application.persistentDataPath, SAVE_FILE_NAME);
        }
    }
}
