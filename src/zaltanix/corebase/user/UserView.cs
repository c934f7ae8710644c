namespace zaltanix.corebase.user
{
    /// <summary>
    /// The user shown by UserController.
    /// </summary>
    public class UserView
    {
        public UserModel Model { get; set; }
    }
}
