using System;
using zaltanix.coreserver.calls;
using zaltanix.kernel;

namespace zaltanix.coreserver.controllers
{
    public interface ICallUserController
    {
        /// <summary>
        /// Creates a new user on the server and loads its models; onError gets (result, errorCode).
        /// </summary>
        void Register(Action onSuccess, Action<int, ErrorCodes> onError, GeoIpResult geoData);

        /// <summary>
        /// Logs in as the local (or forced) user id and loads its models; onError gets (result, errorCode).
        /// </summary>
        void Login(Action onSuccess, Action<int, ErrorCodes> onError, GeoIpResult geoData);
    }
}
