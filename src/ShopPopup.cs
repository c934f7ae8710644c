using System;
using System.Collections.Generic;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.corebase;
using zaltanix.corebase.user;
using UnityEngine;
using TMPro;
using Zenject;
#if COREFRAMEWORK_DOTWEEN
using DG.Tweening;
#else

#endif

namespace zaltanix.idlechoco
{
	///<summary>Custom class for ShopPopup
	///</summary>
    public class ShopPopup : IdleChocoBasicPopup
    {
        [ Header( "Elements" )]
        [ SerializeField ] public ShopWidget[] shopWidgets;
        [ SerializeField ] public BoosterShopWidget[] boosterShopWidgets;
        [ SerializeField ] public TextMeshProUGUI requiresOnlineLabel;

        [ SerializeField ] public GameObject shopWidgetsLayoutObject;
        [ SerializeField ] public GameObject boosterShopWidgetsLayoutObject;

        [ SerializeField ] public ShopTabButton[] tabButtons;

        [ SerializeField ] public GameObject boltDescriptionWidget;
        [ SerializeField ] public TextMeshProUGUI boltDescriptionLabel;

        
        [ SerializeField ] public GameObject ancientSeedsDescriptionWidget;
        [ SerializeField ] public TextMeshProUGUI ancientSeedsDescriptionLabel;

        //
        // private
        //
        [ Inject ] private GameStaticModel _gameStaticModel;
        [ Inject ] private UserController _userController;

        private ShopTabButton _selectedTabButton;

        // Manual Code

        private int _boosterShopWidgetCount;
        
        // Manual Code> End
        
        /// <summary>
        /// Notified that popup is starting
        /// This is called when the popup starts
        /// </summary>
        public void OnInAnimationStart()
        {
            if( _userController.View.Model.isOffline )
            {
                requiresOnlineLabel.gameObject.SetActive( true );
                shopWidgetsLayoutObject.SetActive( false );
                boosterShopWidgetsLayoutObject.SetActive( false );
            }
            else
            {
                requiresOnlineLabel.gameObject.SetActive( false );
                
                int shopWidgetIndex = 0;
                
                foreach ( KeyValuePair< string, InAppStaticModel > keyValuePair in _gameStaticModel.inApps )
                {
                    InAppStaticModel inAppStaticModel = keyValuePair.Value;

                    if( inAppStaticModel.category_id != 0 )
                        continue;

                    ShopWidget shopWidget = shopWidgets[ shopWidgetIndex ];
                    shopWidget.SetPurchaseCallback( OnShopWidgetPurchase );
                    shopWidget.SetInAppStaticModel( inAppStaticModel );
                    shopWidget.Show();

                    shopWidgetIndex ++;
                }
                
                for( int i = shopWidgetIndex; i < shopWidgets.Length; i ++ )
                {
                    ShopWidget shopWidget = shopWidgets[ i ];
                    shopWidget.Hide();
                }
                
                // Load Boosters
                
                shopWidgetIndex = 0;
                
                foreach ( KeyValuePair< string, BoosterStaticModel > keyValuePair in _gameStaticModel.boosters )
                {
                    BoosterStaticModel boosterStaticModel = keyValuePair.Value;

                    BoosterShopWidget shopWidget = boosterShopWidgets[ shopWidgetIndex ];
                    shopWidget.SetPurchaseCallback( OnShopWidgetPurchase );
                    shopWidget.SetBoosterStaticModel( boosterStaticModel );
                    shopWidget.Show();

                    shopWidgetIndex ++;
                }

                _boosterShopWidgetCount = shopWidgetIndex;
                
                for( int i = _boosterShopWidgetCount; i < boosterShopWidgets.Length; i ++ )
                {
                    BoosterShopWidget shopWidget = boosterShopWidgets[ i ];
                    shopWidget.Hide();
                }

                // Load tabs
                
                int selectedButtonIndex = 0;
                
                for( int tabIndex = 0; tabIndex < tabButtons.Length; tabIndex ++ )
                {
                    ShopTabButton button = tabButtons[ tabIndex ];
                    button.SetIndex( tabIndex );
                    button.SetRadioButtonCallback( OnTabButtonClick );
                    button.Show();

                    if( tabIndex != selectedButtonIndex )
                        button.Deselect();
                }

                _selectedTabButton = null;
                OnTabButtonClick( tabButtons[ selectedButtonIndex ] );
            }
        }

        private void OnTabButtonClick( RadioButton button )
        {
            ShopTabButton shopTabButton = button as ShopTabButton;
            if( _selectedTabButton == shopTabButton )
                return;

            if( _selectedTabButton != null )
                _selectedTabButton.Deselect();

            _selectedTabButton = shopTabButton;
            shopTabButton.Select();

            if( shopTabButton.index == 0 )
            {
                shopWidgetsLayoutObject.SetActive( true );
                boosterShopWidgetsLayoutObject.SetActive( false );
                
                boltDescriptionWidget.SetActive( false );
                ancientSeedsDescriptionWidget.SetActive( true );
            }
            else 
            {
                shopWidgetsLayoutObject.SetActive( false );
                boosterShopWidgetsLayoutObject.SetActive( true );
                
                boltDescriptionWidget.SetActive( true );
                ancientSeedsDescriptionWidget.SetActive( false );
            }
            
            // Gain Text
            
            float currentBoosterValueBonus = BoosterInventoryPopup.GetTotalBoosterValueBonus( _gameStaticModel );
            boltDescriptionLabel.text = String.Format( Language.Get( "UI_BOOSTER_INVENTORY_POPUP_BOLT_DESCRIPTION", "UI" ), 
	            Mathf.FloorToInt( currentBoosterValueBonus ).ToString() );
            
            GameConfigStaticModel gameConfig = _gameStaticModel.GetGameConfig();
            ancientSeedsDescriptionLabel.text = String.Format( Language.Get( "UI_PRESTIGE_POPUP_ANCIENT_SEEDS_INFO", "UI" ),
	            ( gameConfig.ancient_seed_bonus * 100 ).ToString( "N0" ) );
        }
		
		// Manual Code

		private void OnShopWidgetPurchase()
		{
			for( int i = 0; i < _boosterShopWidgetCount; i ++ )
			{
				var widget = boosterShopWidgets[i];
				
				widget.RefreshButton();
			}
		}

		// Manual Code> End
	} // class ShopPopup

} // namespace zaltanix.idlechoco
