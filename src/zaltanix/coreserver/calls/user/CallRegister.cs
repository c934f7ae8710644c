namespace zaltanix.coreserver.calls.user
{
    /// <summary>
    /// Creates a new user (from the player's country) and logs in as it.
    /// </summary>
    public class CallRegister : CallLogin
    {
        public string country;

        protected override string Name
        {
            get { return "register"; }
        }
    }
}
