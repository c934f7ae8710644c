/*
 * Registers or logs in the local player through the user call controller. The first time it runs
 * on a device, it deletes three persisted model files and records that in PlayerPrefs. It then
 * injects the dynamic model and requests geo-IP localization, and both outcomes go on to register
 * or log in. Success marks the user online, publishes LoginOkEvent and completes the task, while
 * failure publishes LoginErrorEvent and leaves it pending. Static helpers build file paths and
 * write the user, static and dynamic models as JSON, which the private loaders read back into the
 * injected instances.
 */
using System;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.controllers;
using zaltanix.idlechoco;
using zaltanix.json;
using zaltanix.kernel;
using zaltanix.taskmanager;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace zaltanix.idlechoco
{
    public class TaskIdleChocoLoginOrRegister : zaltanix.taskmanager.Task
    {
        [Inject] private IGameStaticModel _gameData;
        [Inject] private ICallUserController _callUserController;
        [Inject] private IMessageBusGlobalSubscriber _messageBus;
        [Inject(Id = "localplayer")] private IGameDynamicModel _dynamicModel;
        [Inject] private GameSettings _gameSettings;
        [Inject] private DiContainer _zenject;
        [Inject] private CoreServerSettings _serverSettings;
        [Inject] private ICallGeoIp _callGeoIp;

        /// <summary>
        /// Persisted flag; once it is true, the offline model files are never deleted again on this
        /// device.
        /// </summary>
        public bool offlineDataRemoved
        {
            get { return PlayerPrefsX.GetBool(KEY_OFFLINE_DATA_REMOVED); }
            set { PlayerPrefsX.SetBool(KEY_OFFLINE_DATA_REMOVED, value); }
        }


        [Inject] private UserController _userController;
        [Inject] private IJsonSystem _jsonSystem;
        [Inject(Id = "localplayer")] private UserModel _userModel;
        [Inject] private ServerTimeController _serverTimeController;

        public const string USER_MODEL_FILE_NAME = "UserModel";
        public const string GAME_STATIC_MODEL_FILE_NAME = "GameStaticModel";
        public const string GAME_DYNAMIC_MODEL_FILE_NAME = "GameDynamicModel";

        public const string KEY_OFFLINE_DATA_REMOVED = "OfflineDataRemove";

        /// <summary>
        /// Example: "UserModel" maps to persistentDataPath + "/Data/UserModel.bytes", the file
        /// SaveLoginData writes and LoadLoginData reads.
        /// </summary>
        public static string GetPersistentPath(string fileName)
        {
            return Application.persistentDataPath + "/Data/" + fileName + ".bytes";
        }

        /// <summary>
        /// Path of the same file inside the project's Resources/Data folder, matching the name
        /// GetResourcesLoadPath loads.
        /// </summary>
        public static string GetResourcesSavePath(string fileName)
        {
            return UnityEngine.Application.dataPath + "/Resources/Data/" + fileName + ".bytes";
        }

        /// <summary>
        /// Resources.Load takes a path relative to a Resources folder and without an extension, so
        /// "Data/UserModel" finds the UserModel.bytes saved there.
        /// </summary>
        public static string GetResourcesLoadPath(string fileName)
        {
            return "Data/" + fileName;
        }

        protected override void DoStart()
        {
            if (!offlineDataRemoved)
            {
                // The flag is set before deleting, so a failed removal is not retried on the next
                // start.
                offlineDataRemoved = true;
                RemoveOfflineData();
            }

            // Fills the dynamic model's own injected members from the container before any call
            // uses it.
            _zenject.Inject(_dynamicModel);

            // The failure callback also continues, with a null result, so a geo-IP failure never
            // blocks login; the result itself is not read, and geoData is passed to the server
            // calls instead.
            _callGeoIp.Localize(
                AfterGeoIp,
                () => { AfterGeoIp(null); }
            );
        }

        private void AfterGeoIp(GeoIpResult result)
        {
            // Registers only when the stored local user id is exactly empty and no user id is
            // forced; every other case logs in.
            if (_gameData.LocalUserId == string.Empty && !_serverSettings.ForceUserId)
                DoRegister();
            else
                DoLogin();
        }

        protected void DoRegister()
        {
            _callUserController.Register(
                () =>
                {
                    _userModel.isOffline = false;
                    _messageBus.Notify<LoginOkEvent>(new LoginOkEvent());
                    Complete();
                },
                (result, errorCode) =>
                {
                    // Failure only publishes the error and does not complete the task, so whatever
                    // handles LoginErrorEvent decides what follows.
                    LoginErrorEvent evt = new LoginErrorEvent(result, errorCode);
                    _messageBus.Notify<LoginErrorEvent>(evt);
                },
                _callGeoIp.geoData
            );
        }

        protected void DoLogin()
        {
            _callUserController.Login(
                () =>
                {
                    _userModel.isOffline = false;
                    _messageBus.Notify<LoginOkEvent>(new LoginOkEvent());
                    Complete();
                },
                (result, errorCode) =>
                {
                    // With a forced id and ForceRegister set, a failed login falls back to
                    // registering instead of reporting the error.
                    if (_serverSettings.ForceUserId && _serverSettings.ForceRegister)
                    {
                        DoRegister();
                    }
                    else
                    {
                        LoginErrorEvent evt = new LoginErrorEvent(result, errorCode);
                        _messageBus.Notify<LoginErrorEvent>(evt);
                    }
                },
                _callGeoIp.geoData
            );
        }

        /// <summary>
        /// Serializes the three models to JSON in a fixed order, each to its own file under the
        /// persistent data path.
        /// </summary>
        public static void SaveLoginData(IJsonSystem jsonSystem, UserModel userModel, GameStaticModel gameStaticModel,
            GameDynamicModel gameDynamicModel)
        {
            //UserModel
            string json = jsonSystem.SerializeObject(userModel);
            string filePath = GetPersistentPath(USER_MODEL_FILE_NAME);
            IOUtil.SaveToFile(filePath, json);

            //GameStaticModel
            json = jsonSystem.SerializeObject(gameStaticModel);
            filePath = GetPersistentPath(GAME_STATIC_MODEL_FILE_NAME);
            IOUtil.SaveToFile(filePath, json);

            //GameDynamicModel
            json = jsonSystem.SerializeObject(gameDynamicModel);
            filePath = GetPersistentPath(GAME_DYNAMIC_MODEL_FILE_NAME);
            IOUtil.SaveToFile(filePath, json);
        }

        private void LoadLoginData()
        {
            //UserModel
            string filePath = GetPersistentPath(USER_MODEL_FILE_NAME);
            string json = IOUtil.LoadStringFromFile(filePath);
            // The JSON is passed into the existing injected instances rather than new objects; the
            // casts below throw if those instances are not the concrete model types.
            _jsonSystem.PopulateObject(json, _userModel);

            //GameStaticModel
            filePath = GetPersistentPath(GAME_STATIC_MODEL_FILE_NAME);
            json = IOUtil.LoadStringFromFile(filePath);
            _jsonSystem.PopulateObject(json, (GameStaticModel)_gameData);

            //GameDynamicModel
            filePath = GetPersistentPath(GAME_DYNAMIC_MODEL_FILE_NAME);
            json = IOUtil.LoadStringFromFile(filePath);
            _jsonSystem.PopulateObject(json, (GameDynamicModel)_dynamicModel);

            // Data loaded from disk is then treated as an offline session.
            InitOfflineData();
            _userController.Show(_userModel);
        }

        private void LoadRegisterData()
        {
            //UserModel
            string filePath = GetResourcesLoadPath(USER_MODEL_FILE_NAME);
            // Reads the bundled data from Resources instead of the persistent files.
            string json = Resources.Load<TextAsset>(filePath).text;
            _jsonSystem.PopulateObject(json, _userModel);

            //GameStaticModel
            filePath = GetResourcesLoadPath(GAME_STATIC_MODEL_FILE_NAME);
            json = Resources.Load<TextAsset>(filePath).text;
            _jsonSystem.PopulateObject(json, (GameStaticModel)_gameData);

            //GameDynamicModel
            filePath = GetResourcesLoadPath(GAME_DYNAMIC_MODEL_FILE_NAME);
            json = Resources.Load<TextAsset>(filePath).text;
            _jsonSystem.PopulateObject(json, (GameDynamicModel)_dynamicModel);

            InitOfflineData();
            _userController.Show(_userModel);
        }

        private void InitOfflineData()
        {
            // Per-session flags are reset and the user is marked offline, with the device's
            // current UTC time as the server reference time.
            _userModel.wasMainTutorialShownThisSession = false;
            _userModel.wasSaleShownThisSession = false;
            _userModel.isOffline = true;
            _serverTimeController.ServerReferenceTime = System.DateTime.UtcNow.ToTimestamp();
        }

        private void RemoveOfflineData()
        {
            // Each file is removed in its own try block, so a failure on one still lets the others
            // be attempted; failures are only logged.
            try
            {
                string filePath = GetPersistentPath(USER_MODEL_FILE_NAME);
                IOUtil.RemoveFile(filePath);
            }
            catch (Exception)
            {
                Debug.Log("CAN'T REMOVE UserModel");
            }

            try
            {
                string filePath = GetPersistentPath(GAME_STATIC_MODEL_FILE_NAME);
                IOUtil.RemoveFile(filePath);
            }
            catch (Exception)
            {
                Debug.Log("CAN'T REMOVE GameStaticModel");
            }

            try
            {
                string filePath = GetPersistentPath(GAME_DYNAMIC_MODEL_FILE_NAME);
                IOUtil.RemoveFile(filePath);
            }
            catch (Exception)
            {
                Debug.Log("CAN'T REMOVE GameDynamicModel");
            }
        }
    }
}
