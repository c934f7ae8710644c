namespace zaltanix.coreserver.calls.user
{
    /// <summary>
    /// Succeeds when the social account id is already linked to a user; fails with
    /// SocialNetworkLinkDoesNotExist otherwise.
    /// </summary>
    public class CallCheckLink : CallBase
    {
        /// <summary>
        /// The social network's user id.
        /// </summary>
        public string id;

        protected override string Name
        {
            get { return "check_link"; }
        }
    }
}
