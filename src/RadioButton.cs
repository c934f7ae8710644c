namespace zaltanix.idlechoco
{
    /// <summary>
    /// One button of a group: keeps its index, its selection and the callback its click calls.
    /// </summary>
    public class RadioButton : BasicButton
    {
        public delegate void OnRadioButtonClick(RadioButton button);

        public int index { get; private set; }
        public bool isSelected { get; private set; }

        private OnRadioButtonClick _radioButtonCallback;

        public void SetIndex(int newIndex)
        {
            index = newIndex;
        }

        public void SetRadioButtonCallback(OnRadioButtonClick callback)
        {
            _radioButtonCallback = callback;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Select()
        {
            isSelected = true;
        }

        public void Deselect()
        {
            isSelected = false;
        }

        /// <summary>
        /// The button press (inspector wiring): calls the callback with this button.
        /// </summary>
        public void OnClick()
        {
            if (_radioButtonCallback != null)
            {
                _radioButtonCallback(this);
            }
        }
    }
}
