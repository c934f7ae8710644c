namespace zaltanix.idlechoco
{
    /// <summary>
    /// The premium researches popup (main menu).
    /// </summary>
    public class PremiumResearchPopup : IdleChocoBasicPopup
    {
    }
}
