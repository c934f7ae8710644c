namespace zaltanix.idlechoco
{
    /// <summary>
    /// One button of a group: a checkbox that keeps its index and the callback its click calls.
    /// </summary>
    public class RadioButton : CheckboxButton
    {
        public delegate void OnRadioButtonClick(RadioButton button);

        public int index { get; private set; }

        private OnRadioButtonClick _radioButtonCallback;

        public void SetIndex(int newIndex)
        {
            index = newIndex;
        }

        public void SetRadioButtonCallback(OnRadioButtonClick callback)
        {
            _radioButtonCallback = callback;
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
