namespace zaltanix.idlechoco
{
    /// <summary>
    /// The prestige popup (main menu button or the prestige building).
    /// </summary>
    public class PrestigePopup : IdleChocoBasicPopup
    {
    }
}
