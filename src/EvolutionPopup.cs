namespace zaltanix.idlechoco
{
    /// <summary>
    /// The evolution popup of one farm.
    /// </summary>
    public class EvolutionPopup : FarmPopup
    {
    }
}
