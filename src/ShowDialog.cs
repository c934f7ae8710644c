/*
 * Shows the tutorial character dialog. On entering the state it looks up the dialog menu and sets
 * its side, its text localized from the TUTORIAL table, its sound and its face image. It then
 * shows the menu and finishes without waiting for the player.
 */
using zaltanix.ui;
using HutongGames.PlayMaker;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Shows character dialog")]
    public class ShowDialog : FsmStateAction
    {
        [Tooltip("Dialog localization tab")]
        public FsmString dialogKey;

        [Tooltip("Dialog sound")]
        public FsmString dialogSound;

        [Tooltip("Dialog Face")]
        public TutorialDialogMenu.eType dialogFace;

        [Tooltip("Dialog Side")]
        public TutorialDialogMenu.side dialogSide;

        /// <summary>
        /// Editor defaults are no text or sound key and the mayor face; dialogSide is not reset and
        /// keeps its value.
        /// </summary>
        public override void Reset()
        {
            dialogKey = null;
            dialogSound = null;
            dialogFace = TutorialDialogMenu.eType.MAYOR;
        }

        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl      = Owner.GetComponent<IdleChocoTutorialController>();
            TutorialDialogMenu          dialogMenu = ctrl.menuProvider.GetMenuNow<TutorialDialogMenu>("TutorialDialogMenu");
            // Fallback sound used whenever dialogSound is empty, so every dialog still plays a
            // sound.
            string dialogSoundKey              = "ui_tab_click";

            if (!string.IsNullOrEmpty(dialogSound.Value))
            {
                dialogSoundKey = dialogSound.Value;
            }

            dialogMenu.SetSide(dialogSide);
            dialogMenu.SetText(Language.Get(dialogKey.Value, "TUTORIAL"));
            dialogMenu.PlaySound(dialogSoundKey);
            dialogMenu.SetImage(dialogFace);
            dialogMenu.Show();

            Finish();
        }
    }
}
