using System;
using UnityEngine;

namespace zaltanix.coreserver.controllers
{
    /// <summary>
    /// The server's clock as seen from the device: the last time the server told us (ServerReferenceTime, seconds
    /// since 1970, UTC) plus the engine's real time passed since then.
    /// </summary>
    public class ServerTimeController
    {
        private int _serverReferenceTime;
        private float _referenceSetAt;

        public int ServerReferenceTime
        {
            get { return _serverReferenceTime; }
            set
            {
                _serverReferenceTime = value;
                _referenceSetAt = Time.realtimeSinceStartup;
            }
        }

        public int GetServerTimestamp()
        {
            return _serverReferenceTime + (int)(Time.realtimeSinceStartup - _referenceSetAt);
        }

        public DateTime GetServerTime()
        {
            return DateTimeOffset.FromUnixTimeSeconds(GetServerTimestamp()).UtcDateTime;
        }
    }
}
