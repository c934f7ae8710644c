namespace zaltanix.coreserver.calls
{
    public class GeoIpResult
    {
        /// <summary>
        /// Two-letter country code.
        /// </summary>
        public string country;
    }
}
