/*
 * Shows a tutorial speech bubble on the left or right, with a character face, text and a voice
 * sound. SetSide chooses the active side and hides the other one; SetText and SetImage then write
 * to the label and face at that side's index, so SetSide has to come first when switching sides.
 * OnInAnimationStart builds a looping DOTween sequence once and plays it again on later openings.
 */
using Zaltanix.Core.Game.AssetsProviders;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.idlechoco
{
	
	///<summary>Custom class for TutorialDialogMenu
	///</summary>
    public class TutorialDialogMenu : IdleChocoBasicMenu
    {
        [ Header( "Elements" )]
        [ SerializeField ] public TextMeshProUGUI[] dialogLabels;
        [ SerializeField ] public Image[] faceImages;

        // manual
        [ Inject ] private MusicSystem _musicSystem;
        [ Inject ] private IAssetProvider _assetProvider;
        
        /// <summary>
        /// Used as an index into both two-element arrays: LEFT is 0 and RIGHT is 1.
        /// </summary>
        private TutorialDialogMenu.side _side;
        
        private const float TWEEN_DURATION = 0.15f;
        private const float TWEEN_INTERVAL = 1f;
        private Sequence _sequence;

        /// <summary>
        /// Notified that popup is starting
        /// This is called when the popup starts
        /// </summary>
        public void OnInAnimationStart()
        {
            if( _sequence == null)
            {
                // Built only once; auto-kill is off so the sequence survives completion and can be
                // played again, and -1 loops makes its one-second interval repeat without end.
                _sequence = DOTween.Sequence();
                
                _sequence.AppendInterval( TWEEN_INTERVAL );
                _sequence.Pause();
                _sequence.SetAutoKill( false );
                _sequence.SetLoops( -1 );
            }

            _sequence.Play();
        }

        public void SetSide( side side )
        {
            _side = side;

            SelectSideImage();
            SelectSideText();
        }

        public void SetText( string text )
        {
            dialogLabels[ ( int )_side ].text = text;
        }

        public void PlaySound( string sound )
        {
            // Plays the named UI sound with an empty second argument, then the character voice.
            _musicSystem.PlayUISound( sound, string.Empty );
            _musicSystem.PlayCharacterVoice();
        }

        public void SetImage( eType image )
        {
            switch( image )
            { 
                // Any type without its own case, including MAYOR, gets the fox face.
                default:
                    faceImages[ ( int )_side ].sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_fox_face");
                break;
                case eType.SCIENTIST:
                    faceImages[ ( int )_side ].sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_scientific_face");
                break;
                case eType.ENGINEER:
                    faceImages[ ( int )_side ].sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_engineer_face");
                break;
            }
        }

        private void SelectSideText()
        {
            dialogLabels[ ( int ) _side ].gameObject.SetActive( true );
            // (side + 1) % 2 gives the other side, mapping 0 to 1 and 1 to 0; SelectSideImage uses
            // the same step.
            dialogLabels[ ( ( int )_side + 1 ) % 2 ].gameObject.SetActive( false );
        }

        private void SelectSideImage()
        {
            faceImages[ ( int ) _side ].gameObject.SetActive( true );
            faceImages[ ( (int) _side + 1 ) % 2 ].gameObject.SetActive( false );
        }
        
        public enum side
        {
            LEFT,
            RIGHT
        }

        public enum eType
        {
            MAYOR,
            SCIENTIST,
            ENGINEER
        }

    } // class TutorialDialogMenu

} // namespace zaltanix.idlechoco
