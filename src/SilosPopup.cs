/*
 * Drives the silo-building popup: it shows how many silos the player owns against the configured
 * cap, the total away time they grant, the price of the next silo, and whether the standard or pro
 * license is active. OnInAnimationStart caches shared colors and sprites once, looks up the
 * PRO_LICENSE research and its in-app, then runs RefreshLicense, RefreshSilosUI and
 * SetLicensePrice in that order. The private _buttonState is shared by RefreshSilosUI,
 * RefreshButton and the click handlers. RefreshSilosUI sets the blocking states, and the per-frame
 * RefreshButton only swaps between the enabled and disabled build buttons. Building a silo or
 * finishing a license purchase resets the state to NONE and rebuilds the view.
 */
using System;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.corebase;
using zaltanix.inapp;
using zaltanix.ui;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.idlechoco
{
	///<summary>Custom class for SilosPopup
	///</summary>
    public class SilosPopup : IdleChocoBasicPopup
    {
        // Manual Code
        
        public enum eButtonState
        {
            /// <summary>
            /// Unset state; because RefreshButton treats it as neither enabled nor disabled, its
            /// next call always shows one of the two build buttons.
            /// </summary>
            NONE,
            /// <summary>
            /// Set when the bar is full at the pro cap; RefreshButton then returns early and leaves
            /// the completed layout alone.
            /// </summary>
            COMPLETED,
            /// <summary>
            /// Set when the standard cap is reached without the license; both build buttons stay
            /// hidden and RefreshButton returns early.
            /// </summary>
            REQUIRES_PRO_LICENSE,
            /// <summary>
            /// ENABLED and DISABLED record which build button is showing, so RefreshButton toggles
            /// GameObjects only when affordability changes.
            /// </summary>
            ENABLED,
            DISABLED
        };
        
        // Manual Code> End

        [ Header( "Elements" )]
        [ SerializeField ] public Image[] siloCapacityIcons;
        /// <summary>
        /// Shows the combined duration from GetTotalSilosDuration in readable form, capped at hours
        /// as the largest unit.
        /// </summary>
        [ SerializeField ] public TextMeshProUGUI maxAwayTimeLabel;
        /// <summary>
        /// Its value is the owned silo count divided by the pro cap, and RefreshSilosUI reads it
        /// back to decide the completed state.
        /// </summary>
        [ SerializeField ] public Slider maxAwayTimeBar;

        [ SerializeField ] public TextMeshProUGUI siloDescriptionLabel;
        
        /// <summary>
        /// This button and the disabled one below share the same price text; RefreshButton shows at
        /// most one of them, depending on whether current money covers _buildSiloPrice.
        /// </summary>
        [ SerializeField ] public BasicButton buildSiloButton;
        [ SerializeField ] public BasicButton disabledBuildSiloButton;
        [ SerializeField ] public Image buildCompletedIcon;
        [ SerializeField ] public TextMeshProUGUI requiresProLicenseTitle;
        
        [ SerializeField ] public Image licenseFrame;
        [ SerializeField ] public Image licenseIcon;
        [ SerializeField ] public Image licenseCheckIcon;
        [ SerializeField ] public TextMeshProUGUI licenseNameLabel;
        [ SerializeField ] public TextMeshProUGUI licenseDescriptionLabel;
        
        /// <summary>
        /// Active only while the license research level is below 1.
        /// </summary>
        [ SerializeField ] public GameObject proLicenseWidget;
        [ SerializeField ] public BasicButton buyLicenseButton;
        [ SerializeField ] public TextMeshProUGUI proLicenseDescriptionLabel;

        //
        // private
        //
        [ Inject ] private GameController _gameController;
        [ Inject ] private GameStaticModel _gameStaticModel;
        [ Inject ] private FarmSystem _farmSystem;
        [ Inject ] private MapSystem _mapSystem;
        [ Inject ] private ColorLibrary _colorLibrary;
        [ Inject ] private IAssetProvider _assetProvider;
        [ Inject ] private NativeInAppSystem _nativeInAppSystem;
        [ Inject ] private InAppSystem _inAppSystem;
        [ Inject ] private MenuProvider _menuProvider;
        
        // static

        private static bool _isStaticInitialized;

        /// <summary>
        /// These colors and the two sprites below are static, shared by every instance, and filled
        /// by the first OnInAnimationStart under the _isStaticInitialized guard.
        /// </summary>
        private static Color _siloCapacityEmptyColor;
        private static Color _licenseFrameStandardColor;
        private static Color _licenseFrameProColor;
        private static Color _licenseLabelStandardColor;
        private static Color _licenseLabelProColor;
        
        private static Sprite _siloCapacityFullSprite;
        private static Sprite _siloCapacityEmptySprite;

        
        // dynamic
        private double _buildSiloPrice;
        /// <summary>
        /// The PRO_LICENSE research, fetched on each opening; a level above zero selects the pro
        /// cap and pro styling.
        /// </summary>
        private ResearchModel _researchModel;
        
        /// <summary>
        /// Left null when the research has no in-app id; SetLicensePrice and
        /// OnBuyLicenseButtonClick read it.
        /// </summary>
        private InAppStaticModel _inappModel;
        
        private eButtonState _buttonState;
        
        /// <summary>
        /// Chooses the cap from max_silos: index 0 while the research level is zero or below, index
        /// 1 otherwise. For example, with max_silos of {5, 10} and level 0, the cap is 5.
        /// </summary>
        private int GetMaxSilos()
        {
	        var gameModel = _gameController.model;
	        var silosModel = gameModel.silos;
	        var gameConfig = _gameStaticModel.GetGameConfig();
            
	        if( _researchModel.level <= 0 )
				return gameConfig.max_silos[ 0 ];

	        return gameConfig.max_silos[ 1 ];
        }

        /// <summary>
        /// Sets up _researchModel and _inappModel, which GetMaxSilos, the refresh methods and the
        /// price label read, so it has to run before the build or buy buttons are used.
        /// </summary>
        public void OnInAnimationStart()
        {
            // Only the first opening loads colors and sprites; later openings and instances reuse
            // the static values.
            if( !_isStaticInitialized )
            {
                _siloCapacityEmptyColor = _colorLibrary.GetAssociatedColor( "siloCapacityEmpty" );
                _licenseFrameStandardColor = _colorLibrary.GetAssociatedColor( "licenseFrameStandard" );
                _licenseFrameProColor = _colorLibrary.GetAssociatedColor( "licenseFramePro" );
                _licenseLabelStandardColor = _colorLibrary.GetAssociatedColor( "licenseLabelStandard" );
                _licenseLabelProColor = _colorLibrary.GetAssociatedColor( "licenseLabelPro" );

                _siloCapacityFullSprite = _assetProvider.ProvideResourceByName<Sprite>( "icon_tank_full" );
                _siloCapacityEmptySprite = _assetProvider.ProvideResourceByName<Sprite>( "icon_add_circle" );

                _isStaticInitialized = true;
            }

            // Looked up again on every opening, so the level used below is the model's current
            // one.
            _researchModel = _gameController.model.GetResearchByTemplateId( "PRO_LICENSE" );

            if( !String.IsNullOrEmpty( _researchModel.staticModel.in_app ) )
            {
                _inappModel = _gameStaticModel.GetInApp(_researchModel.staticModel.in_app);
            }
            else
            {
                _inappModel = null;
            }
            
            var gameConfig = _gameStaticModel.GetGameConfig();
            // The pro offer always quotes the pro cap, max_silos[1], whatever the current level.
            proLicenseDescriptionLabel.text = String.Format( Language.Get( "UI_SILOS_POPUP_LICENSE_DESCRIPTION", "UI" ),
	            gameConfig.max_silos[ 1 ] );
            
            // Reset before the refreshes so the state is chosen afresh and not carried over from
            // the last opening.
            _buttonState = eButtonState.NONE;
            RefreshLicense();
            RefreshSilosUI();
            
            SetLicensePrice();
        }

        /// <summary>
        /// Polls every frame, so the build button flips between enabled and disabled as money
        /// changes while the popup is open.
        /// </summary>
        void Update()
        {
	        RefreshButton();
        }

        /// <summary>
        /// Styles the license card as pro when the research level is at least 1, else as standard
        /// with the standard cap, and hides the pro purchase widget once the license is owned.
        /// </summary>
        private void RefreshLicense()
        {
	        var gameConfig = _gameStaticModel.GetGameConfig();
	        var gameModel = _gameController.model;
	        var silosModel = gameModel.silos;
	        
	        if( _researchModel.level >= 1 )
	        {
		        licenseNameLabel.text = Language.Get( "UI_SILOS_POPUP_PRO_LICENSE", "UI" );
		        licenseNameLabel.color = _licenseLabelProColor;
		        
		        licenseDescriptionLabel.text = String.Format( Language.Get( "UI_SILOS_POPUP_LICENSE_DESCRIPTION", "UI" ),
			        gameConfig.max_silos[ 1 ] );
		        licenseDescriptionLabel.color = _licenseLabelProColor;
		        
		        // The check icon is recolored only in the pro branch.
		        licenseCheckIcon.color = _licenseFrameProColor;
		        licenseFrame.color = _licenseFrameProColor;

		        licenseIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_license_pro");
		        
		        proLicenseWidget.SetActive( false );
	        }
	        else
	        {
		        licenseNameLabel.text = Language.Get( "UI_SILOS_POPUP_STANDARD_LICENSE", "UI" );
		        licenseNameLabel.color = _licenseLabelStandardColor;
		        
		        licenseDescriptionLabel.text = String.Format( Language.Get( "UI_SILOS_POPUP_LICENSE_DESCRIPTION", "UI" ),
			        gameConfig.max_silos[ 0 ] );
		        licenseDescriptionLabel.color = _licenseLabelStandardColor;

		        licenseFrame.color = _licenseFrameStandardColor;

		        licenseIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_license_basic");
		        
		        proLicenseWidget.SetActive( true );
	        }
        }
        
        /// <summary>
        /// Fills the capacity row and the away-time bar, then picks one of three layouts:
        /// completed, license required, or buildable with a price. Only the buildable path sets
        /// _buildSiloPrice and calls RefreshButton.
        /// </summary>
        private void RefreshSilosUI()
        {
	        var gameConfig = _gameStaticModel.GetGameConfig();
	        var gameModel = _gameController.model;
	        var silosModel = gameModel.silos;
	        
	        float totalSiloDuration = _gameController.GetTotalSilosDuration();
            maxAwayTimeLabel.text = totalSiloDuration.ToLongReadableTime( 
	            maximumTimeUnit:ExtensionMethods.TIME_UNIT.HOURS );

            // The bar always measures against the pro cap, so a player at the standard cap sees a
            // partly filled bar.
            int maximumSilos = gameConfig.max_silos[ 1 ];
            
            // Cast to float before dividing, so the result is a fraction. For example, 3 silos
            // against a pro cap of 10 gives 0.3.
            maxAwayTimeBar.value = (float)silosModel.silos / maximumSilos;
            
            // Owned silos get the full sprite in white; this expects siloCapacityIcons to hold at
            // least as many entries as owned silos.
            for( int i = 0; i < silosModel.silos; i ++ )
            {
                Image capacityIcon = siloCapacityIcons[ i ];
                capacityIcon.sprite = _siloCapacityFullSprite;
                capacityIcon.color = Color.white;
            }

            // Remaining slots get the empty sprite tinted with the empty color.
            for( int i = silosModel.silos; i < siloCapacityIcons.Length; i ++ )
            {
                Image capacityIcon = siloCapacityIcons[ i ];
                capacityIcon.sprite = _siloCapacityEmptySprite;
                capacityIcon.color = _siloCapacityEmptyColor;
            }

            // A full bar means the pro cap is reached, so both build buttons are hidden and the
            // completed icon is shown.
            if( maxAwayTimeBar.value >= 1 )
            {
	            _buttonState = eButtonState.COMPLETED;
	            
                siloDescriptionLabel.text = Language.Get( "UI_SILOS_POPUP_SILO_DESCRIPTION_MAX", "UI" );
                buildCompletedIcon.gameObject.SetActive( true );
                buildSiloButton.gameObject.SetActive( false );
                disabledBuildSiloButton.gameObject.SetActive( false );

                requiresProLicenseTitle.gameObject.SetActive( false );
            }
            else
            {
	            siloDescriptionLabel.text = String.Format( 
		            Language.Get( "UI_SILOS_POPUP_SILO_DESCRIPTION", "UI" ),
		            _gameController.GetSiloDuration().ToShortReadableTime(
			            maximumTimeUnit:ExtensionMethods.TIME_UNIT.HOURS ) );

                buildCompletedIcon.gameObject.SetActive( false );
                
                // Standard cap reached without the license: building is blocked and the
                // requires-pro-license title replaces the price buttons.
                if( silosModel.silos >= gameConfig.max_silos[ 0 ] && _researchModel.level <= 0 )
                {
	                _buttonState = eButtonState.REQUIRES_PRO_LICENSE;
	                
	                buildSiloButton.gameObject.SetActive( false );
	                disabledBuildSiloButton.gameObject.SetActive( false );

	                requiresProLicenseTitle.gameObject.SetActive( true );
                }
                else
                {
	                requiresProLicenseTitle.gameObject.SetActive( false );
	                
	                // The index is clamped to the last entry of silo_prices, so counts past the
	                // table reuse the final price. For example, with 4 prices and 6 silos, the
	                // index is min(6, 3) = 3.
	                int index = Mathf.Min( silosModel.silos, ( gameConfig.silo_prices.Length - 1 ) );
	                _buildSiloPrice = gameConfig.silo_prices[ index ];
	                // ToShortUnit returns the shortened number and puts the unit suffix in the out
	                // variable; the two are joined, and the disabled button copies the text.
	                buildSiloButton.label.text = _buildSiloPrice.ToShortUnit( out var unit ) + unit;
	                disabledBuildSiloButton.label.text = buildSiloButton.label.text;
	                // Called here so the matching button appears at once instead of on the next
	                // frame.
	                RefreshButton();
	            }
            }
        }
        
        /// <summary>
        /// Checks the cap from GetMaxSilos and the money again at click time, because the buttons
        /// show state from the last refresh or frame.
        /// </summary>
        public void OnBuildSiloButtonClick()
        {
	        var gameModel = _gameController.model;
	        var silosModel = gameModel.silos;

	        int maxSilos = GetMaxSilos();
            if( silosModel.silos >= maxSilos )
                return;

            if( _gameController.model.currentMoney < _buildSiloPrice )
                return; // not enough money
            
            // Reset to NONE so that RefreshButton, reached through RefreshSilosUI, shows a button
            // again even if the state had not changed.
            _buttonState = eButtonState.NONE;
            
            // The count is raised first, so the map refresh below gets the zero-based index of the
            // new silo, which is the count minus one.
            silosModel.silos ++;
            gameModel.currentMoney -= _buildSiloPrice;
            
            _mapSystem.RefreshMapSilo( silosModel.silos - 1 );
            RefreshSilosUI();
        }

        /// <summary>
        /// Shows the wait popup, then hands _inappModel to the purchase system;
        /// OnPurchaseProLicenseEnd runs when the purchase call returns.
        /// </summary>
        public void OnBuyLicenseButtonClick()
        {
	        ShowWaitPopup();
	        _inAppSystem.Purchase( _inappModel, "PRO_LICENSE", OnPurchaseProLicenseEnd );
        }

        /// <summary>
        /// Hides the wait popup, refreshes the premium researches, then rebuilds the license card
        /// and silo layout from state NONE.
        /// </summary>
        private void OnPurchaseProLicenseEnd( zaltanix.coreserver.calls.inapp.CallInApp callInApp )
        {
	        // REFRESH
	        WaitPopup waitPopup = _menuProvider.GetMenuNow< WaitPopup >( "WaitPopup" );
	        waitPopup.Hide();

	        // Runs before the two refreshes below, which read the research level.
	        _gameController.RefreshPremiumResearches();
	        
	        _buttonState = eButtonState.NONE;
	        
	        RefreshLicense();
	        RefreshSilosUI();
        }

        private void ShowWaitPopup()
        {
	        WaitPopup waitPopup = _menuProvider.GetMenuNow< WaitPopup >( "WaitPopup" );
	        waitPopup.SetDescriptionText( Language.Get( "ME_WAIT_PURCHASE_DESC", "MESSAGES" ) );
	        waitPopup.Show();        
        }

        /// <summary>
        /// Prefers the store price for the license sku: the free text when the value is 0, the
        /// store's own price string when there is no currency symbol, otherwise the symbol, a space
        /// and the value. If native in-apps are not loaded or the sku is absent, it falls back to a
        /// dollar sign and the configured pseudoprice.
        /// </summary>
        private void SetLicensePrice()
        {
	        string priceString;
	        
	        if( _nativeInAppSystem.areNativeInAppsLoaded && _nativeInAppSystem.nativeInApps.ContainsKey( _inappModel.sku ) )
	        {
		        NativeInApp nativeInApp = _nativeInAppSystem.nativeInApps[_inappModel.sku];

		        if( nativeInApp.priceValue == 0 )
		        {
			        priceString = Language.Get( "UI_SHOP_FREE", "UI" );
		        }
				else if( String.IsNullOrEmpty( nativeInApp.currencySymbol ) )
		        {
			        priceString = nativeInApp.price;
		        }
		        else
		        {
			        priceString = nativeInApp.currencySymbol + " " + nativeInApp.priceValue.ToString();
		        }
	        }
	        else
	        {
		        priceString = "$ " + _inappModel.pseudoprice.ToDotSeparated();
	        }

	        buyLicenseButton.label.text = priceString;
        }
        
        /// <summary>
        /// Returns early without a game model or in the COMPLETED and REQUIRES_PRO_LICENSE states,
        /// so those layouts are not overwritten every frame. Otherwise GameObjects change only on a
        /// transition; for example, money dropping below the price switches ENABLED to DISABLED
        /// once.
        /// </summary>
        private void RefreshButton()
        {
	        var gameModel = _gameController.model;

	        if( gameModel == null || _buttonState == eButtonState.COMPLETED || _buttonState == eButtonState.REQUIRES_PRO_LICENSE )
		        return;
	        
	        if( gameModel.currentMoney < _buildSiloPrice )
	        {
		        // set disabled
		        if( _buttonState != eButtonState.DISABLED )
		        {
			        _buttonState = eButtonState.DISABLED;
					
			        disabledBuildSiloButton.gameObject.SetActive( true );
			        buildSiloButton.gameObject.SetActive( false );
		        }
	        }
	        else
	        {
		        // set enabled
		        if( _buttonState != eButtonState.ENABLED )
		        {
			        _buttonState = eButtonState.ENABLED;
					
			        disabledBuildSiloButton.gameObject.SetActive( false );
			        buildSiloButton.gameObject.SetActive( true );
		        }
	        }
        }
    } // class SilosPopup

} // namespace zaltanix.idlechoco
