using TMPro;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// What the silos earned while the player was away: the money before, the time away and the money
    /// earned.
    /// </summary>
    public class WelcomeBackPopup : IdleChocoBasicPopup
    {
        public TextMeshProUGUI oldMoneyLabel;
        public TextMeshProUGUI timeLapsedLabel;
        public TextMeshProUGUI moneyEarnedLabel;

        public void SetOldMoney(double money)
        {
            oldMoneyLabel.text = FormatMoney(money);
        }

        public void SetTimeLapsed(int seconds)
        {
            timeLapsedLabel.text = seconds.ToShortReadableTime();
        }

        public void SetMoneyEarned(double money)
        {
            moneyEarnedLabel.text = "+" + FormatMoney(money);
        }

        private static string FormatMoney(double money)
        {
            string unit;
            string text = money.ToLongUnit(out unit);
            return string.IsNullOrEmpty(unit) ? text : text + " " + unit;
        }
    }
}
