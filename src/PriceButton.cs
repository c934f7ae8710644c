using UnityEngine;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A button that buys for money, in one of its looks: the enabled button while the money
    /// covers the price, the disabled one otherwise, the completed icon when nothing is left to buy,
    /// nothing when locked. Objects are switched only when the state changes.
    /// </summary>
    public class PriceButton : MonoBehaviour
    {
        public enum eButtonState
        {
            NONE = 0,
            ENABLED = 1,
            DISABLED = 2,
            COMPLETED = 3,
            LOCKED = 4
        }

        public BasicButton enabledButton;
        public BasicButton disabledButton;
        public GameObject completedIconObject;

        [Inject] private GameController _gameController;

        public double price { get; private set; }
        public eButtonState state { get; private set; }

        /// <summary>
        /// Keeps the price and writes it on both buttons.
        /// </summary>
        public void SetPrice(double newPrice)
        {
            price = newPrice;
            string unit;
            string priceText = price.ToShortUnit(out unit);
            if (!string.IsNullOrEmpty(unit))
            {
                priceText += " " + unit;
            }
            enabledButton.label.text = priceText;
            disabledButton.label.text = priceText;
        }

        /// <summary>
        /// Shows the given state; NONE follows the money.
        /// </summary>
        public void Refresh(eButtonState newState = eButtonState.NONE)
        {
            if (newState == eButtonState.NONE)
            {
                newState = _gameController.model.currentMoney < price ? eButtonState.DISABLED : eButtonState.ENABLED;
            }

            if (newState == state)
            {
                return;
            }

            state = newState;
            enabledButton.gameObject.SetActive(newState == eButtonState.ENABLED);
            disabledButton.gameObject.SetActive(newState == eButtonState.DISABLED);
            completedIconObject.SetActive(newState == eButtonState.COMPLETED);
        }
    }
}
