using System;
using GameServerStandIn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using zaltanix.corebase.user;
using zaltanix.json;
using zaltanix.kernel;
using Zenject;

namespace zaltanix.coreserver.calls
{
    /// <summary>
    /// A server call: its public fields are the request, and the answer's fields are filled back into it.
    /// Every request carries id_user, the local player's id unless the call set one.
    /// </summary>
    public abstract class CallBase
    {
        [Inject] private IJsonSystem _jsonSystem;
        [Inject(Id = "localplayer")] private UserModel _userModel;

        public string id_user;

        [JsonIgnore]
        public ErrorCodes errorCode { get; private set; }

        /// <summary>
        /// The call's name on the server.
        /// </summary>
        protected abstract string Name { get; }

        public void Call(Action<CallBase> onSuccess, Action<CallBase> onError)
        {
            if (string.IsNullOrEmpty(id_user))
                id_user = _userModel.id_user;
            string answer = GameServer.Call(Name, _jsonSystem.SerializeObject(this));
            string error = (string)JObject.Parse(answer)["error"];
            if (error != null)
            {
                errorCode = (ErrorCodes)Enum.Parse(typeof(ErrorCodes), error);
                onError(this);
                return;
            }
            _jsonSystem.PopulateObject(answer, this);
            onSuccess(this);
        }
    }
}
