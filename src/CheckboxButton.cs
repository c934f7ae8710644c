namespace zaltanix.idlechoco
{
    /// <summary>
    /// A button that is either checked (selected) or not; its screen handles the press.
    /// </summary>
    public class CheckboxButton : BasicButton
    {
        public bool isSelected { get; private set; }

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
    }
}
