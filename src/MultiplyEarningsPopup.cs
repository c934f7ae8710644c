namespace zaltanix.idlechoco
{
    /// <summary>
    /// The earnings multiplier popup (main menu video button).
    /// </summary>
    public class MultiplyEarningsPopup : IdleChocoBasicPopup
    {
    }
}
