namespace zaltanix.idlechoco
{
    /// <summary>
    /// The daily reward popup shown at start when the daily quest is completed and not claimed;
    /// the start waits until it is closed.
    /// </summary>
    public class DailyRewardPopup : IdleChocoBasicPopup
    {
    }
}
