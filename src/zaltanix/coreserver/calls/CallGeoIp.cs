/*
 * Wraps the geo_ip server call so ICallGeoIp users get the player's location or an error callback.
 */
using System;

namespace zaltanix.coreserver.calls
{
    /// <summary>
    /// Asks the server where the player is.
    /// </summary>
    public class CallGeoIp : CallBase, ICallGeoIp
    {
        public GeoIpResult geoData { get; set; }

        protected override string Name
        {
            get { return "geo_ip"; }
        }

        public void Localize(Action<GeoIpResult> onSuccess, Action onError)
        {
            // Call fills this object from the answer before onSuccess runs, so geoData holds what
            // the server sent.
            Call(call => onSuccess(geoData), call => onError());
        }
    }
}
