namespace zaltanix.idlechoco
{
    /// <summary>
    /// A label popup asking a question, with accept and cancel; cancel closes. The device back
    /// button does nothing unless SetCancelAsNativeBackButton made it cancel, which lasts until the
    /// popup closes.
    /// </summary>
    public class ConfirmationPopup : LabelPopup
    {
        public BasicButton acceptButton;
        public BasicButton cancelButton;

        private bool _isCancelNativeBackButton;

        public void SetAcceptButtonText(string text)
        {
            acceptButton.label.text = text;
        }

        public void SetCancelButtonText(string text)
        {
            cancelButton.label.text = text;
        }

        public void SetCancelAsNativeBackButton()
        {
            _isCancelNativeBackButton = true;
        }

        public void OnCancelButtonClick()
        {
            Hide();
        }

        public override void OnNativeBackButtonClick()
        {
            if (_isCancelNativeBackButton)
            {
                OnCancelButtonClick();
            }
        }

        public override void OnOutAnimationStart()
        {
            base.OnOutAnimationStart();
            _isCancelNativeBackButton = false;
        }
    }
}
