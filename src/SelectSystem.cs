/*
 * Turns taps and held touches on the gameplay scene into actions on the SelectController found
 * under the finger. Enable caches the camera and a Gameplay-layer mask and subscribes to EasyTouch
 * tap, touch-down and touch-up events and to the kitchen refresh message. Disable drops the camera
 * and unsubscribes, so Enable must run before any touch is handled. A single tap raycasts into the
 * scene, passes the hit through the current filter and dispatches on the controller's type to a
 * popup or a belt action. Holding a finger on a conveyor belt repeats belt taps at a rate set by
 * the model's holdPlants, tracked per finger in two dictionaries.
 */
using System;
using System.Collections.Generic;
using zaltanix.ui;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using EasyTouch = HedgehogTeam.EasyTouch.EasyTouch;
using Gesture = HedgehogTeam.EasyTouch.Gesture;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace zaltanix.idlechoco
{
	public class SelectSystem
    {
	    [Inject] private GameController _gameController;
	    [Inject] private MenuController _menuController;
	    [Inject] private MenuProvider _menuProvider;
	    [Inject] private FarmSystem _farmSystem;
	    [Inject] private MusicSystem _musicSystem;
	    [Inject(Id = "localplayer")] private zaltanix.corebase.user.UserModel _userModel;
	    [Inject] private IMessageBusGlobalSubscriber _messageBus;
	    [Inject] private CharacterSystem _characterSystem;

	    /// <summary>
	    /// Minimum wait before the first repeated belt tap of a hold; with holdPlants 20 the
	    /// interval is 0.05 s, but the first repeat still waits 0.1 s.
	    /// </summary>
	    private const float HOLD_TIME = 0.1f;

	    /// <summary>
	    /// Farm index filter value that accepts a controller of the filtered type on any farm.
	    /// </summary>
	    private const int ALL_VALID_FARM_TYPE_INDEX = -1;
	    
		/// <summary>
		/// Controller each pressed finger started on, keyed by EasyTouch finger index; a null value
		/// means the press left its target, and holding stays off until the finger lifts.
		/// </summary>
		private Dictionary<int, SelectController> _selectedControllers = new Dictionary<int, SelectController>();
		/// <summary>
		/// Seconds left before the next repeated belt tap for each finger; it can go negative
		/// within one frame and is topped up by the hold interval.
		/// </summary>
		private Dictionary<int, float> _selectedControllersTimeLeft = new Dictionary<int, float>();
		private SelectController.eType _filterType = SelectController.eType.NONE;
		public SelectController.eType filterType { get { return _filterType; } set { _filterType = value; } }
		/// <summary>
		/// Only consulted while filterType is a concrete type; Unfilter leaves it unchanged.
		/// </summary>
		public int filterFarmTypeIndex { get; private set; }

		private const float DISABLED_CAMERA_DURATION = 0.3f;

		private LayerMask _layerMask;
		private Camera _gameCamera;

	    private bool _listeningToEvents;
	    /// <summary>
	    /// Cooking and belt components of the first farm, found by RefreshCookingController and
	    /// used for the belt tap effects and animations.
	    /// </summary>
	    CookingController cookingController;
	    BeltController beltController;

	    public void Enable()
	    {
	        // Raycasts in this class hit only colliders on the Gameplay layer.
	        _layerMask = 1 << LayerMask.NameToLayer("Gameplay");

	        _gameCamera = _gameController.mapController.gameCamera;
	        // Per-finger hold state from an earlier enable is dropped so old countdowns don't
	        // carry over into the new session.
	        _selectedControllers.Clear ();
	        _selectedControllersTimeLeft.Clear ();

	        SubscribeToEvents();
	    }

	    public void Disable()
	    {
	        _gameCamera = null;
	        UnsubscribeToEvents();
	    }

	    /// <summary>
	    /// Looks up the components under farm 0's first crop and its belt. The message-bus
	    /// signature lets it serve as the RefreshKitchenEvent handler, and OnConveyorBeltClick
	    /// calls it with null when nothing is cached yet.
	    /// </summary>
	    public void RefreshCookingController(IMessageBusEvent obj)
	    {
		    cookingController = _gameController.mapController.farms[0].crops[0].cropTransform.GetComponentInChildren<CookingController>();
		    beltController = _gameController.mapController.farms[0].beltTransform.GetComponentInChildren<BeltController>();
	    }

	    public void Filter(SelectController.eType newType, int newFarmTypeIndex)
	    {
		    filterType = newType;
		    filterFarmTypeIndex = newFarmTypeIndex;
	    }

	    /// <summary>
	    /// Resetting the type to NONE is enough, because IsValidSelectController then accepts
	    /// everything whatever the stored farm index is.
	    /// </summary>
	    public void Unfilter()
	    {
		    filterType = SelectController.eType.NONE;
	    }

		/// <summary>
		/// True when any EventSystem raycaster reports a hit at the screen point, so taps on UI
		/// drawn over the scene are ignored.
		/// </summary>
		private bool IsPointerOverUiObject(Vector2 tapPosition)
		{
			var eventDataCurrentPosition = new PointerEventData(EventSystem.current)
			{
				position = tapPosition
			};
			
			var results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
			return results.Count > 0;
		}

		#region eventhandlers
		
		private void SubscribeToEvents()
		{
			// The flag keeps a repeated Enable from adding the handlers twice, which would run
			// every tap twice.
			if (!_listeningToEvents)
			{
				EasyTouch.On_SimpleTap += HandleOn_SimpleTap;
				EasyTouch.On_TouchDown += HandleOn_TouchDown;
				EasyTouch.On_TouchUp += HandleOn_TouchUp;
				_listeningToEvents = true;

				_messageBus.SubscribeToGlobalBus<RefreshKitchenEvent> (RefreshCookingController);
			}
		}

		private bool IsValidSelectController(SelectController selectController)
		{
			// NONE accepts anything, even null, and INVALID rejects everything; otherwise the
			// controller must be non-null, of the filtered type, and on the filtered farm, or on
			// any farm when the index is -1. Example: filter CONVEYOR_BELT with index 2 accepts a
			// belt on farm 2 and rejects one on farm 1; with index -1 it accepts both.
			return (filterType == SelectController.eType.NONE) ||
			       ((filterType != SelectController.eType.INVALID) &&
			       (selectController != null) && (selectController.type == filterType) && 
			       (selectController.farmTypeIndex == filterFarmTypeIndex || filterFarmTypeIndex == ALL_VALID_FARM_TYPE_INDEX));
		}
		
		private void UnsubscribeToEvents()
		{
			EasyTouch.On_SimpleTap -= HandleOn_SimpleTap;
			EasyTouch.On_TouchDown -= HandleOn_TouchDown;
			EasyTouch.On_TouchUp -= HandleOn_TouchUp;
			_listeningToEvents = false;

			_messageBus.UnSubscribeFromGlobalBus<RefreshKitchenEvent> (RefreshCookingController);
		}

		/// <summary>
		/// Drives hold-to-tap on belts. The first call for a finger records the hit controller and
		/// an initial wait. Later calls on the same controller subtract Time.deltaTime and fire a
		/// belt tap each time the countdown reaches zero, so the countdown advances only as often
		/// as this handler runs.
		/// </summary>
		private void HandleOn_TouchDown(Gesture gesture)
		{

			// An open popup blocks holding but leaves the per-finger state untouched, so a hold on
			// the same controller goes on counting after the popup closes.
			if (_menuController.PeekTopPopup () != null)
				return;

			int holdPlants = _gameController.model.holdPlants;
			// A holdPlants value at or below zero turns hold-to-tap off and also guards the
			// division below.
			if ( holdPlants <= 0 )
				return;
			
			int fingerIndex = gesture.fingerIndex;
			Ray ray = _gameCamera.ScreenPointToRay (gesture.position); 
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit, float.MaxValue, _layerMask))
			{
				// Example: holdPlants 4 gives one belt tap for every 0.25 s of holding.
				float holdInterval = 1.0f / _gameController.model.holdPlants;

				SelectController newSelectController = hit.collider.GetComponent<SelectController> ();
				if (_selectedControllers.ContainsKey (fingerIndex))
				{
					SelectController selectController = _selectedControllers [fingerIndex];
					// Only a continued press on the same non-null controller counts down; a press
					// that began on a collider without a SelectController is stored as null and
					// never matches.
					if (selectController == newSelectController && newSelectController != null)
					{
						_selectedControllersTimeLeft [fingerIndex] -= Time.deltaTime;
						// A long frame can fire several taps at once: with interval 0.1 and 0.05 s
						// left, a 0.2 s frame reaches -0.15, taps at -0.15 and at -0.05, and stops
						// at 0.05.
						while (_selectedControllersTimeLeft [fingerIndex] <= 0)
						{
							if ((newSelectController.type == SelectController.eType.CONVEYOR_BELT) &&
							    IsValidSelectController(newSelectController))
							{
								OnConveyorBeltClick (newSelectController, false);
							}
							
							// Added even when no tap fires, so the loop always ends because
							// holdInterval is positive.
							_selectedControllersTimeLeft [fingerIndex] += holdInterval;
						}
					}
					else
					{
						// Moving onto another controller ends holding for this press; the null
						// entry keeps it from restarting until touch-up.
						_selectedControllers [fingerIndex] = null;
					}
				}
				else
				{
					_selectedControllers.Add (fingerIndex, newSelectController);
					// The first repeat waits the longer of 0.1 s and one interval: holdPlants 4
					// waits 0.25 s, and holdPlants 20 waits 0.1 s.
					_selectedControllersTimeLeft.Add (fingerIndex, Mathf.Max(HOLD_TIME, holdInterval));
				}
			}
			else
			{
				// A miss also turns holding off for this finger; it may add a null entry with no
				// countdown, which is never read because the countdown path needs a non-null
				// match.
				_selectedControllers [fingerIndex] = null;
			}
		}

		private void HandleOn_TouchUp (Gesture gesture)
		{
			int fingerIndex = gesture.fingerIndex;
			// Both dictionaries are cleared for the finger so its next press starts fresh.
			if (_selectedControllers.ContainsKey (fingerIndex))
			{
				_selectedControllers.Remove (fingerIndex);
				_selectedControllersTimeLeft.Remove (fingerIndex);
			}
		}

		/// <summary>
		/// Handles a completed tap: ignored while a popup is open or when UI lies under the point,
		/// otherwise passed to DoClick.
		/// </summary>
		private void HandleOn_SimpleTap (Gesture gesture)
		{
			if (_menuController.PeekTopPopup () != null)
				return;

			Vector3 clickPosition = gesture.position;
			
			if (IsPointerOverUiObject (clickPosition))
				return;

			DoClick (clickPosition);
		}

		private void DoClick(Vector3 clickPosition)
		{
			Ray ray = _gameCamera.ScreenPointToRay (clickPosition); 
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit, float.MaxValue, _layerMask))
			{
				SelectController selectController = hit.collider.GetComponent<SelectController> ();
				// With filter NONE, a hit object without a SelectController arrives here as null,
				// which ClickSelectController has to ignore.
				if (IsValidSelectController(selectController))
				{
					ClickSelectController(selectController);
				}
			}
		}

		/// <summary>
		/// Dispatches on the controller type, and types without a case do nothing. A single tap
		/// reaches the belt with isSingleTap true, while the hold loop passes false.
		/// </summary>
		private void ClickSelectController(SelectController selectController)
		{
			if (selectController == null)
				return;

			switch (selectController.type)
			{
				case SelectController.eType.CONVEYOR_BELT:
					OnConveyorBeltClick(selectController, true);
					break;
				case SelectController.eType.LABORATORY:
					OnLaboratoryClick(selectController);
					break;
				case SelectController.eType.SILO:
					OnSiloClick(selectController);
					break;
				case SelectController.eType.SHIPPING_DEPOT:
					OnShippingDepotClick(selectController);
					break;
				case SelectController.eType.KITCHEN:
					OnKitchenClick(selectController);
					break;
				case SelectController.eType.BIRD:
					OnBirdClick(selectController);
					break;
				case SelectController.eType.PRODUCTION:
					OnProductionClick(selectController);
					break;
					case SelectController.eType.QUEST:
					OnQuestClick(selectController);
					break;
					case SelectController.eType.PRESTIGE:
					OnPrestigeClick(selectController);
					break;
			}
		}

		private void OnConveyorBeltClick(SelectController selectController, bool isSingleTap)
		{

			FarmModel farmModel = _farmSystem.GetModel(selectController.farmTypeIndex);

			// Returns silently when the farm model is missing or the crop level at this element
			// index is negative.
			if ( farmModel == null || farmModel.GetCropLevel( selectController.elementIndex ) < 0 ) {
				return;
			}

			// Effects and animations run only after plants were actually added; a refusal plays
			// the fail sound instead.
			bool addedPlants = _farmSystem.AddPlants (farmModel);
			if (!addedPlants)
			{
				_musicSystem.PlayCropFail();
				return;
			}
			// The components are looked up lazily on the first successful belt tap if no refresh
			// event has set them yet.
			if (cookingController == null) {
				RefreshCookingController (null);
			}

			_musicSystem.PlayCropTap();

			// The fire effect name comes from the first crop's level plus one: level 2 gives
			// FX_Fire_3_TAP.
			int fireFxIndex = farmModel.GetCropLevel (0);
			fireFxIndex++;
			string fireFxName = "FX_Fire_" + fireFxIndex + "_TAP";
			// Both effects are taken from the shared pool by name and reparented to the cooking
			// controller's marker transforms before they play.
			PooledParticle fire = (GameObjectPool.instance.getObject (fireFxName, true)).GetComponent<PooledParticle> ();
			fire.SetParentTransform (cookingController.fxTapFirePosition);
			fire.effect.Play ();

			string tapFxName = farmModel.staticModel.tap_fx;

			PooledParticle fx = (GameObjectPool.instance.getObject (tapFxName, true)).GetComponent<PooledParticle> ();
			fx.SetParentTransform (cookingController.fxTapPosition);
			fx.effect.Play ();

			cookingController.animator.SetTrigger ("Tap");

			beltController.SetTapSpeed (2);
			beltController.beltStartAnimator.SetTrigger ("Tap");
			beltController.beltEndAnimator.SetTrigger ("Tap");

			_characterSystem.PlayMayorTap (farmModel.mayor);
			_characterSystem.OnTapBelt ();
		}

		#region click handlers

		private void OnKitchenClick(SelectController selectController)
		{
			FarmModel farmModel = _farmSystem.GetModel(selectController.farmTypeIndex);
			if (farmModel == null)
				return;
			CropPopup cropPopup = _menuProvider.GetMenuNow<CropPopup>("CropPopup");
			cropPopup.SetFarmModel(farmModel);
			cropPopup.Show();
		}

		private void OnBirdClick(SelectController selectController)
		{
			// The drone component may sit on this object or on any of its parents.
			DroneController droneController = selectController.GetComponentInParent<DroneController>();
			droneController.OnDroneClick();
		}

		private void OnProductionClick(SelectController selectController)
		{
			EvolutionPopup menu = _menuProvider.GetMenuNow<EvolutionPopup>("EvolutionPopup");
			FarmModel farmModel = _farmSystem.GetModel(selectController.farmTypeIndex);
			menu.SetFarmModel(farmModel);
			menu.Show();
		}

		private void OnPrestigeClick(SelectController selectController) {
			PrestigePopup menu = _menuProvider.GetMenuNow<PrestigePopup>("PrestigePopup");
			menu.Show();

		}

		private void OnQuestClick(SelectController selectController) {
			MainMenu menu = _menuProvider.GetMenuNow<MainMenu>("MainMenu");
			menu.OnQuestButtonClick();

		}

		private void OnLaboratoryClick(SelectController selectController)
		{

			FarmModel farmModel = _farmSystem.GetModel(selectController.farmTypeIndex);
			if (farmModel == null)
			{
				// A missing model whose index equals the number of existing models opens the buy
				// popup: with 3 models, index 3 opens BuyFarmPopup for farm 3, and index 4 does
				// nothing.
				if (selectController.farmTypeIndex == _farmSystem.modelManager.models.Count)
				{
					BuyFarmPopup popup = _menuProvider.GetMenuNow<BuyFarmPopup>("BuyFarmPopup");
					popup.SetFarmTypeIndex(selectController.farmTypeIndex);
					popup.Show();
				}
				return;
			}

			ResearchPopup researchPopup = _menuProvider.GetMenuNow<ResearchPopup>("ResearchPopup");
			researchPopup.SetFarmModel(farmModel);
			researchPopup.Show();
		}

		private void OnSiloClick(SelectController selectController)
		{
			SilosPopup silosPopup = _menuProvider.GetMenuNow<SilosPopup>("SilosPopup");
			silosPopup.Show();
		}

		private void OnShippingDepotClick(SelectController selectController)
		{
			FarmModel farmModel = _farmSystem.GetModel(selectController.farmTypeIndex);
			if (farmModel == null)
				return;

			ShippingDepotPopup shippingDepotPopup = _menuProvider.GetMenuNow<ShippingDepotPopup>("ShippingDepotPopup");
			shippingDepotPopup.SetFarmModel(farmModel);
			shippingDepotPopup.Show();
		}

		#endregion

		#endregion
	}
}
