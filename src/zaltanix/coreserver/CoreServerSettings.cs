namespace zaltanix.coreserver
{
    /// <summary>
    /// Development switches for the login: ForceUserId logs in as ForcedUserId; with ForceRegister too, a
    /// failed login registers a new user instead.
    /// </summary>
    public class CoreServerSettings
    {
        public bool ForceUserId;
        public bool ForceRegister;
        public string ForcedUserId;
    }
}
