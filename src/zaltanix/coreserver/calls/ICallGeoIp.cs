using System;

namespace zaltanix.coreserver.calls
{
    public interface ICallGeoIp
    {
        /// <summary>
        /// The last successful answer; null before it.
        /// </summary>
        GeoIpResult geoData { get; }

        void Localize(Action<GeoIpResult> onSuccess, Action onError);
    }
}
