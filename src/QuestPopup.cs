namespace zaltanix.idlechoco
{
    /// <summary>
    /// The current quest popup (main menu quest button while a quest is set).
    /// </summary>
    public class QuestPopup : IdleChocoBasicPopup
    {
    }
}
