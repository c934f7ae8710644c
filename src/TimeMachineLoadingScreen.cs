using System.Collections;
using zaltanix.ui;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.idlechoco
{
	
	///<summary>Custom class for TimeMachineLoadingScreen
	///</summary>
    public class TimeMachineLoadingScreen : PopupMenu
    {
        [ Header( "Elements" )]
        [ SerializeField ] public ParticleSystem timeParticle;

        /// <summary>
        /// Notified that popup is starting
        /// This is called when the popup starts
        /// </summary>
        public void OnInAnimationStart()
        {
	        // Stopped during the in animation so the burst starts only once the popup is fully
	        // shown.
	        timeParticle.Stop();
        }

        public void OnInAnimationFinish()
        {
	        timeParticle.DORestart( true );
	        timeParticle.Play();
	        
	        // Started by name, so renaming WaitParticles breaks it silently, and StopCoroutine
	        // needs the same string.
	        StartCoroutine( "WaitParticles" );
        }

        private IEnumerator WaitParticles()
        {
            // Fixed delay before the screen hides itself, not tied to the particle duration.
            yield return new WaitForSeconds(1.4f);
            Hide();
        }

        /// <summary>
        /// Left empty so tapping outside cannot close the loading screen.
        /// </summary>
        public override void OnPopupBackgroundClick()
        {
        }
	    
	    public override void OnNativeBackButtonClick()
	    {
		    NativeBackButtonController.ShowQuitAlert();
	    }
    } // class TimeMachineLoadingScreen

} // namespace zaltanix.idlechoco
