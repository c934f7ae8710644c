/*
 * Drives one worker character in the scene. It plays animations by firing an Animator trigger
 * named after the chosen action, shows or hides the props in the items array by slot index,
 * toggles an optional alert marker, and turns the character between two fixed facings. Disable
 * clears the farm, crop, model and target spot references the character was working with.
 */
using UnityEngine;

namespace zaltanix.idlechoco
{
    public class CharacterController : MonoBehaviour
    {
        /// <summary>
        /// Props by slot. The engineer and chef methods index slots 0 to 2 directly, so those roles
        /// need at least three entries or an IndexOutOfRangeException is thrown.
        /// </summary>
        public GameObject[] items;

        public Animator animator;
        public CharacterController.eType type;

        public Transform cachedTransform;
        public Transform alertTransformPoint;

        [HideInInspector]
        public float timeLeft;
        [HideInInspector]
        public CharacterController.eAction currentAction;

        [HideInInspector]
        public GameFarmModel currentFarm;
        [HideInInspector]
        public GameCropModel currentCrop;
        [HideInInspector]
        public FarmModel farmModel;
        [HideInInspector]
        public Transform targetSpot;
        [HideInInspector]
        public bool isNormalDirection;

        /// <summary>
        /// True only between TurnBack and the next TurnFront, so TurnFront can leave alone a
        /// character that was never turned back.
        /// </summary>
        private bool _turnedBack;

        public void Enable()
        {
        }

        public void Disable()
        {
            currentFarm = null;
            currentCrop = null;
            targetSpot = null;
            farmModel = null;
        }

        public void PlayAction(CharacterController.eAction action)
        {
            currentAction = action;
            // The trigger name is the enum member's name, e.g. eAction.Work2 fires "Work2", so the
            // Animator's trigger names must match the enum names exactly.
            string str = action.ToString();
            TriggerAnim(str);
        }

        private void TriggerAnim(string name)
        {
            animator.SetTrigger(name);
        }

        public void EnableFarmerShovel()
        {
        }

        public void EnableFarmerWateringCan()
        {
        }

        public void EnableManagerFolder()
        {
        }

        public void EnableManagerPhone()
        {
        }

        public void EnableMayorPhone()
        {
        }

        public void DisableMayorPhone()
        {
        }

        public void EnableMechanicWrench()
        {
        }

        public void EnableMechanicWrenchAnim()
        {
        }

        public void EnableScientistTestTubes()
        {
        }

        public void EnableScientistFolder()
        {
        }

        public void EnableEngineerPlane()
        {
            items[2].SetActive(true);
        }

        public void DisableEngineerPlane()
        {
            items[2].SetActive(false);
        }

        public void EnableEngineerHandHelmet()
        {
            // Slots 0 and 1 are swapped as a pair here, and DisableEngineerHandHelmet reverses the
            // swap.
            items[0].SetActive(false);
            items[1].SetActive(true);
        }

        public void DisableEngineerHandHelmet()
        {
            items[0].SetActive(true);
            items[1].SetActive(false);
        }

        private void DisableStartItems()
        {
            // The length checks let characters with fewer props skip the missing slots. Slot 0 is
            // never touched here.
            if (items.Length > 1)
            {
                items[1].SetActive(false);
            }
            if (items.Length > 2)
            {
                items[2].SetActive(false);
            }
        }

        public void DisableAll()
        {
            // Every slot is deactivated, so a null entry in the array throws.
            for (int i = 0; i < items.Length; i++)
            {
                GameObject item = items[i];
                item.SetActive(false);
            }
        }

        public void ShowAlert()
        {
            // Characters without an alert point ignore alert calls instead of throwing.
            if (alertTransformPoint == null)
            {
                return;
            }
            alertTransformPoint.gameObject.SetActive(true);
        }

        public void HideAlert()
        {
            if (alertTransformPoint == null)
            {
                return;
            }
            alertTransformPoint.gameObject.SetActive(false);
        }

        public void EnableCheffSpoon()
        {
            // The spoon (slot 2) and the pencil and book (slots 0 and 1) are exclusive, and each
            // enable hides the other set first.
            DisableCheffPencilBook();
            items[2].SetActive(true);
        }

        public void DisableCheffSpoon()
        {
            items[2].SetActive(false);
        }

        public void EnableCheffPencilBook()
        {
            DisableCheffSpoon();
            items[0].SetActive(true);
            items[1].SetActive(true);
        }

        public void DisableCheffPencilBook()
        {
            items[0].SetActive(false);
            items[1].SetActive(false);
        }

        public void TurnBack()
        {
            // Yaw 0 is the back-facing pose, while TurnFront restores yaw -180.
            transform.rotation = Quaternion.Euler(0,0,0);
            _turnedBack = true;
        }

        public void TurnFront()
        {
            // Without a prior TurnBack this returns early, so a character's starting rotation is
            // kept.
            if (!_turnedBack)
            {
                return;
            }
            transform.rotation = Quaternion.Euler(0,-180,0);
            _turnedBack = false;
        }

        /// <summary>
        /// These member names double as Animator trigger names through PlayAction.
        /// </summary>
        public enum eAction
        {
            Idle,
            Break1,
            Break2,
            Work,
            Work1,
            Work2,
            Work3,
            Run,
            Tap,
            Tired,
            IdleAlt,
            IdleAlt2
        }

        public enum eType
        {
            FARMER,
            MANAGER,
            MAYOR,
            MECHANIC,
            SCIENTIST,
            ENGINEER,
            CHEFF,
            SCIENTIST_PREMIUM
        }
    }
}
