namespace zaltanix.coreserver.calls.user
{
    /// <summary>
    /// Links the social account id of a social network to the user idUser.
    /// </summary>
    public class CallUpdateLink : CallBase
    {
        public string idUser;
        public string id;
        public string socialNetwork;

        protected override string Name
        {
            get { return "update_link"; }
        }
    }
}
