namespace zaltanix.idlechoco
{
    /// <summary>
    /// The research popup of one farm, or of none (MainMenu's research button).
    /// </summary>
    public class ResearchPopup : FarmPopup
    {
    }
}
