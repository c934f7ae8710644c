namespace zaltanix.idlechoco
{
    /// <summary>
    /// The challenges popup (main menu quest button while no quest is set).
    /// </summary>
    public class ChallengesPopup : IdleChocoBasicPopup
    {
    }
}
