/*
 * Register and Login each build a call through CallFactory, so it gets its injected members, set
 * its request fields and pass it to Enter, which runs it. On success Enter copies the answer onto
 * the shared local-player models and the server clock, stores the id, calls Show and then
 * onSuccess; on failure it logs and calls onError. Login ignores geoData.
 */
using System;
using UnityEngine;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using zaltanix.idlechoco;
using zaltanix.json;
using zaltanix.kernel;
using Zenject;

namespace zaltanix.coreserver.controllers
{
    /// <summary>
    /// Registers or logs in on the server, then fills the local player's models from its answer and keeps the
    /// user id on the device (PlayerPrefs "LocalUserId") for the next login.
    /// </summary>
    public class CallUserController : ICallUserController
    {
        public const string KEY_LOCAL_USER_ID = "LocalUserId";

        // The result passed with an error: the server refused the call.
        private const int RESULT_REFUSED = 1;

        [Inject] private CallFactory _callFactory;
        [Inject] private CoreServerSettings _serverSettings;
        [Inject] private IJsonSystem _jsonSystem;
        [Inject] private UserController _userController;
        [Inject] private ServerTimeController _serverTimeController;
        [Inject] private GameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;
        [Inject(Id = "localplayer")] private UserModel _userModel;

        public void Register(Action onSuccess, Action<int, ErrorCodes> onError, GeoIpResult geoData)
        {
            CallRegister call = _callFactory.Create<CallRegister>();
            // geoData may be null; country is then sent as null.
            call.country = geoData?.country;
            Enter(call, onSuccess, onError);
        }

        public void Login(Action onSuccess, Action<int, ErrorCodes> onError, GeoIpResult geoData)
        {
            CallLogin call = _callFactory.Create<CallLogin>();
            // With ForceUserId off and no stored id, GetString returns an empty string, and
            // CallBase then sends the local model's id_user instead.
            call.id_user = _serverSettings.ForceUserId ? _serverSettings.ForcedUserId : PlayerPrefs.GetString(KEY_LOCAL_USER_ID);
            Enter(call, onSuccess, onError);
        }

        private void Enter(CallLogin call, Action onSuccess, Action<int, ErrorCodes> onError)
        {
            call.Call(reply =>
            {
                // Fields the answer does not name keep their current values in each model.
                _jsonSystem.PopulateObject(call.user.ToString(), _userModel);
                _jsonSystem.PopulateObject(call.game_static.ToString(), _gameStaticModel);
                _jsonSystem.PopulateObject(call.game_dynamic.ToString(), _gameDynamicModel);
                // Setting this also restarts the clock's reference point, so the server time
                // counts on from now.
                _serverTimeController.ServerReferenceTime = call.time;
                // Saved after the user is filled, so it holds the id the server answered: after a
                // register, the new user's id.
                PlayerPrefs.SetString(KEY_LOCAL_USER_ID, _userModel.id_user);
                // Called after all models are filled, so resource subscribers hear the new
                // amounts.
                _userController.Show(_userModel);
                Debug.Log((call is CallRegister ? "Registered" : "Logged in") + " as user " + _userModel.id_user);
                onSuccess();
            }, reply =>
            {
                Debug.LogError((call is CallRegister ? "Register" : "Login") + " failed: " + reply.errorCode);
                onError(RESULT_REFUSED, reply.errorCode);
            });
        }
    }
}
