/*
 * Runs the idle behaviour of the farm's characters: pastry-chef farmers, chefs, mayor, mechanic,
 * engineer and scientists. Enable first builds one runtime model per map farm, holding spot
 * transforms and free/all spot lists. The Create methods then take pooled objects, place them on a
 * spot, add them to the shared _characters list and record them on the FarmModel. Each frame
 * UpdateSystem sends every listed character to a per-type state machine: the current action runs
 * until its timeLeft reaches zero, then a random next action is chosen, and Run actions walk
 * through MoveCharacter until the target spot is reached. A belt tap briefly doubles the farmers'
 * animation and walking speed.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace zaltanix.idlechoco
{
	public class CharacterSystem
	{

		/// <summary>
		/// Zenject fills these fields after construction, so they can't be used from a constructor;
		/// _gameController supplies the map and premium research flags, and _farmSystem the
		/// tutorial state checked before mayor and belt reactions.
		/// </summary>
		[Inject]
		private GameController _gameController;

		[Inject]
		private GameStaticModel _gameStaticModel;

		[Inject]
		private FarmSystem _farmSystem;

		/// <summary>
		/// UpdateSystem walks this list each frame, so a character acts only while it is in it;
		/// RemoveCharacter takes it out before the object goes back to the pool.
		/// </summary>
		List<CharacterController> _characters = new List<CharacterController> ();
		/// <summary>
		/// Returns the same list instance rather than a copy, so a caller that changes it changes
		/// what UpdateSystem refreshes.
		/// </summary>
		public List<CharacterController> characters
		{
			get { return _characters; }
		}

		/// <summary>
		/// Built by Enable from the map farms in map order, but every Create method indexes it by
		/// the farm's staticModel.type_index, so map farm i must be the farm whose type index is i.
		/// </summary>
		GameFarmModel[] _gameFarmModels;

		/// <summary>
		/// Durations in seconds, loaded into a character's timeLeft and counted down by the Refresh
		/// methods.
		/// </summary>
		private const float TAP_DURATION = 1f;
		private const float FARMER_IDLE_DURATION = 4f;
		private const float MANAGER_IDLE_DURATION = 5f;
		private const float MAYOR_IDLE_DURATION = 5f;
		private const float MECHANIC_IDLE_DURATION = 5f;
		private const float SCIENTIST_IDLE_DURATION = 5f;
		private const float SCIENTIST_ACTION_DURATION = 5f;
		/// <summary>
		/// World units per second before scaling by animator speed in MoveCharacter; mayor and
		/// scientists walk at this speed too.
		/// </summary>
		private const float FARMER_SPEED = 1f;
		/// <summary>
		/// Compared with the farm's resistance percentage in PlayFarmerStanding: a standing farmer
		/// plays Tired when the value is below 0.1, and Idle otherwise.
		/// </summary>
		private const float TIRED_RESISTANCE_LIMIT = 0.1f;

		private const float MANAGER_TAP_ANIMATION_SPEED = 2f;

		/// <summary>
		/// Modulus for the pastry-chef skin number in CreateFarmer, which keeps prefab names in the
		/// range PastryChef1 to PastryChef6.
		/// </summary>
		private const int FARMER_SKINS_COUNT = 6;
		/// <summary>
		/// Multiplies the spot list capacities in Enable and is also the modulus for the chef skin
		/// number in CreateChef.
		/// </summary>
		private const int FARMER_MAX_COUNT = 6;
		private const int CHEF_MAX_COUNT = 3;

		/// <summary>
		/// Chef animation lengths in seconds, used as timers by ChooseRandomChefAction; an idle
		/// choice is held for twice CHEFF_IDLE_TIME.
		/// </summary>
		public const float CHEFF_WORK_TIME = 9.3f;
		public const float CHEFF_WORK1_TIME = 4.3f;
		public const float CHEFF_WORK2_TIME = 2.15f;
		public const float CHEFF_IDLE_TIME = 4.3f;

		/// <summary>
		/// Farmer indices passed to CreateFarmer for each purchased baker; they feed the skin
		/// formula, so on crop 0 index 5 becomes PastryChef6 and index 2 becomes PastryChef3.
		/// </summary>
		public const int BAKER_DOMINIC_INDEX = 5;
		public const int BAKER_PIERRE_INDEX = 4;
		public const int BAKER_SIMON_INDEX = 3;
		public const int BAKER_RICHARD_INDEX = 2;

		/// <summary>
		/// Chef indices passed to CreateChef; on crop 0 they become Chef1, Chef2 and Chef3.
		/// </summary>
		public const int CHEF_1_INDEX = 0;
		public const int CHEF_2_INDEX = 1;
		public const int CHEF_3_INDEX = 2;

		/// <summary>
		/// Seconds left in the belt-tap speed window, set by OnTapBelt and reduced by CheckBeltTap;
		/// _isBeltTapped stays true until this goes below zero.
		/// </summary>
		float _beltTapTimeLeft;
		bool _isBeltTapped;

		//

		public void Enable()
		{
			// Must run before any Create or Reset call, because those index _gameFarmModels, which
			// stays null until this method sets it.
			var mapController = _gameController.mapController;
			var mapFarmModels = mapController.farms;

			_gameFarmModels = new GameFarmModel[mapFarmModels.Length];

			for (int i = 0; i < mapFarmModels.Length; ++i)
			{
				var mapFarmModel = mapFarmModels [i];
				var gameFarmModel = new GameFarmModel ();
				_gameFarmModels [i] = gameFarmModel;

				gameFarmModel.crops = new GameCropModel[mapFarmModel.crops.Length];

				for (int j = 0; j < mapFarmModel.crops.Length; ++j)
				{
					var mapCropModel = mapFarmModel.crops [j];
					var cropModel = new GameCropModel ();
					gameFarmModel.crops [j] = cropModel;

					// The capacity is only a size hint taken from the crop count; the lists grow
					// past it if a crop has more spots.
					cropModel.freeFarmerSpotTransforms = new List<Transform> (mapFarmModel.crops.Length * FARMER_MAX_COUNT);
					cropModel.allFarmerSpotTransforms = new List<Transform> (mapFarmModel.crops.Length * FARMER_MAX_COUNT);

					cropModel.freeChefSpotTransforms = new List<Transform> (mapFarmModel.crops.Length * CHEF_MAX_COUNT);
					cropModel.allChefSpotTransforms = new List<Transform> (mapFarmModel.crops.Length * CHEF_MAX_COUNT);

					// Each spot goes into both lists: the free list is consumed and refilled as
					// characters take and leave spots, while the all list is not changed later and
					// is the source that ResetGameFarmModel rebuilds from.
					for (int k = 0; k < mapCropModel.workerSpotTransforms.Length; ++k)
					{
						var transform = mapCropModel.workerSpotTransforms [k];
						cropModel.freeFarmerSpotTransforms.Add (transform);
						cropModel.allFarmerSpotTransforms.Add (transform);
					}

					for (int x = 0; x < mapCropModel.chefSpotTransforms.Length; ++x)
					{
						var transform = mapCropModel.chefSpotTransforms [x];
						cropModel.freeChefSpotTransforms.Add (transform);
						cropModel.allChefSpotTransforms.Add (transform);
					}

					// Arrays are reference types, so the manager, mayor and scientist spot arrays
					// here are shared with the map model, not duplicated.
					cropModel.managerSpotTransforms = mapCropModel.managerSpotTransforms;
				}

				gameFarmModel.mayorSpotTransforms = mapFarmModel.mayorSpotTransforms;
				gameFarmModel.mechanicSpotTransform = mapFarmModel.mechanicSpotTransform;
				gameFarmModel.scientistSpotTransform = mapFarmModel.scientistSpotTransform;
				gameFarmModel.engineerSpotTransform = mapFarmModel.engineerSpotTransform;
				gameFarmModel.extractorTransform = mapFarmModel.extractorTransform;
			}
		}

		public void UpdateCurrentLaboratory(LaboratoryStaticModel labModel){
			// Always writes to the model at index 0, whatever farm is current.
			this._gameFarmModels [0].laboratoryModel = labModel;
		}

		public void ResetGameFarmModel(FarmModel farmModel)
		{
			// Delegates by type index, the same key the Create methods use into _gameFarmModels.
			ResetGameFarmModel (farmModel.staticModel.type_index);
		}

		public void ResetGameFarmModel(int farmTypeIndex)
		{
			// Returns without doing anything when called before Enable or with a type index past
			// the end of the array.
			if (_gameFarmModels == null || farmTypeIndex >= _gameFarmModels.Length)
			{
				return;
			}

			var farmModel = _gameFarmModels [farmTypeIndex];

			for (int j = 0; j < farmModel.crops.Length; ++j)
			{
				var cropModel = farmModel.crops [j];

				// Rebuilds each free list in the order of the all list, which also undoes the
				// reordering caused by PlayFarmerRun appending released spots to the end.
				cropModel.freeFarmerSpotTransforms.Clear ();

				for (int k = 0; k < cropModel.allFarmerSpotTransforms.Count; ++k)
				{
					var transform = cropModel.allFarmerSpotTransforms[k];
					cropModel.freeFarmerSpotTransforms.Add (transform);
				}

				cropModel.freeChefSpotTransforms.Clear ();

				for (int x = 0; x < cropModel.allChefSpotTransforms.Count; ++x)
				{
					var transform = cropModel.allChefSpotTransforms [x];
					cropModel.freeChefSpotTransforms.Add (transform);
				}
			}
		}

		//

		public void UpdateSystem(float deltaTime)
		{
			// Runs before the loop so that every farmer refreshed this frame reads the same,
			// current belt-tap flag.
			CheckBeltTap ();

			for (int i = 0; i < _characters.Count; ++i)
			{
                var characterController = _characters[i];

				switch (characterController.type)
				{
					case CharacterController.eType.FARMER:
						RefreshFarmerAction (characterController, deltaTime);
						break;

					// Managers get no per-frame refresh here, so they stay in whatever action they
					// last played.
					case CharacterController.eType.MANAGER:
						break;

					case CharacterController.eType.MAYOR:
						RefreshMayorAction (characterController, deltaTime);
						break;

					case CharacterController.eType.MECHANIC:
						RefreshMechanicAction (characterController, deltaTime);
						break;

					// Both scientist kinds share one state machine; the premium differences are
					// handled by type checks inside the scientist methods.
					case CharacterController.eType.SCIENTIST:
					case CharacterController.eType.SCIENTIST_PREMIUM:
						RefreshScientistAction(characterController, deltaTime);
						break;

					case CharacterController.eType.ENGINEER:
						RefreshEngineerAction(characterController, deltaTime);
						break;

					case CharacterController.eType.CHEFF:
						RefreshCheffAction (characterController, deltaTime);
						break;
				}
			}
		}

		//

		public void RefreshPremiumCharacters(FarmModel farmModel)
		{
			// Refills every free spot list on this farm before respawning, since the removed bakers
			// and chefs do not return their spots themselves.
			ResetGameFarmModel (farmModel);

			// The premium scientist is only added when it is missing; this method never removes
			// it.
			if (_gameController.IsPremiumResearchPurchased("SCIENTIFIC") && farmModel.premiumScientist == null)
			{
				CreateScientist (farmModel, true);
			}

			// RemoveCharacter edits _characters, not farmModel.farmers, so iterating farmers while
			// removing them is fine; the FarmModel list is cleared afterwards.
			for (int i = 0; i < farmModel.farmers.Count; ++i)
			{
				var characterController = farmModel.farmers [i];
				RemoveCharacter (characterController);
			}
			farmModel.farmers.Clear ();

			for (int i = 0; i < farmModel.chefs.Count; ++i)
			{
				var characterController = farmModel.chefs [i];
				RemoveCharacter (characterController);
			}
			farmModel.chefs.Clear ();

			// The replacement farmers and chefs are always created on crop 0.
			CreateFarmers (farmModel, 0);
			CreateChefs (farmModel, 0);
		}

		/// <summary>
		/// Each role is created only while its slot on the FarmModel is null, so calling this again
		/// does not create duplicates.
		/// </summary>
		public void CreateLaboratoryCharacters(FarmModel farmModel)
		{
			if (farmModel.mayor == null)
			{
				CreateMayor (farmModel);
			}

			if (farmModel.engineer == null)
			{
				CreateEngineer (farmModel);
			}

			if (farmModel.mechanic == null)
			{
				CreateMechanic (farmModel);
			}

			if (farmModel.scientist == null)
			{
				CreateScientist (farmModel);
			}

			if (_gameController.IsPremiumResearchPurchased("SCIENTIFIC") && farmModel.premiumScientist == null)
			{
				CreateScientist (farmModel, true);
			}
		}

		public void CreateCropCharacters(FarmModel farmModel, int cropIndex)
		{
			// A manager is requested only when the farm is producing, that is when
			// plantsIncreasePerMin is above zero.
			if (farmModel.plantsIncreasePerMin > 0)
			{
				CreateManager (farmModel, cropIndex);
			}

			CreateFarmers (farmModel, cropIndex);
			CreateChefs (farmModel, cropIndex);
		}

		void CreateFarmers(FarmModel farmModel, int cropIndex)
		{
			// Two base farmers use indices 0 and 1, which on crop 0 become skins PastryChef1 and
			// PastryChef2, before any premium bakers are added.
			int max = 2;

			for (int i = 0; i < max; ++i)
			{
				CreateFarmer (farmModel, cropIndex, i);
			}

			CreatePremiumFarmers (farmModel, cropIndex);
		}

		void CreatePremiumFarmers(FarmModel farmModel, int cropIndex)
		{
			// Each purchased baker adds one more farmer and uses up one more free farmer spot on
			// the crop; with all four bought, crop 0 gets skins 6, 5, 4 and 3.
			if (_gameController.IsPremiumResearchPurchased("BAKER_DOMINIC"))
			{
				CreateFarmer (farmModel, cropIndex, BAKER_DOMINIC_INDEX);
			}

			if (_gameController.IsPremiumResearchPurchased("BAKER_PIERRE"))
			{
				CreateFarmer (farmModel, cropIndex, BAKER_PIERRE_INDEX);
			}

			if (_gameController.IsPremiumResearchPurchased("BAKER_SIMON"))
			{
				CreateFarmer (farmModel, cropIndex, BAKER_SIMON_INDEX);
			}

			if (_gameController.IsPremiumResearchPurchased("BAKER_RICHARD"))
			{
				CreateFarmer (farmModel, cropIndex, BAKER_RICHARD_INDEX);
			}
		}

		void CreateChefs(FarmModel farmModel, int cropIndex)
		{
			// Each purchased chef research adds that chef; CreateChef skips a chef whose name is
			// already on the farm.
			if (_gameController.IsPremiumResearchPurchased("CHEF_1"))
			{
				CreateChef (farmModel, cropIndex, CHEF_1_INDEX);
			}

			if (_gameController.IsPremiumResearchPurchased("CHEF_2"))
			{
				CreateChef (farmModel, cropIndex, CHEF_2_INDEX);
			}

			if (_gameController.IsPremiumResearchPurchased("CHEF_3"))
			{
				CreateChef (farmModel, cropIndex, CHEF_3_INDEX);
			}
		}

		public void RemoveCharacter(CharacterController characterController)
		{
			// This does not release the character's spot or remove it from the FarmModel lists;
			// callers handle that, as RefreshPremiumCharacters does with ResetGameFarmModel and
			// Clear.
			_characters.Remove (characterController);
			GameObjectPool.instance.unloadObject (characterController.gameObject);
		}

		//

		void RefreshFarmerAction(CharacterController characterController, float deltaTime)
		{
			FarmModel farmModel = characterController.farmModel;

			// An animator speed of 2 during a belt tap doubles three things: the farmer's
			// animation, how fast its timer drains below, and how fast it walks in MoveCharacter.
			if(_isBeltTapped){
				characterController.animator.speed = 2;
			}else{
				characterController.animator.speed = 1;
			}
			
			// The timer drains in animation time: a 5.0010004 work timer at speed 2 ends after
			// about 2.5 real seconds, or roughly 150 frames at 60 fps.
			characterController.timeLeft = Mathf.Max (characterController.timeLeft - deltaTime * characterController.animator.speed, 0f);

			// Farmers cycle through their random actions only while the farm holds plants;
			// otherwise they fall back to idling.
			if (farmModel.plants > 0d)
			{
				switch (characterController.currentAction)
				{
					case(CharacterController.eAction.Work1):
					case(CharacterController.eAction.Work2):
					case(CharacterController.eAction.Work3):
					case(CharacterController.eAction.Tired):
					case(CharacterController.eAction.Idle):
						if (characterController.timeLeft <= 0f)
						{
							ChooseRandomFarmerAction (characterController);
						}
						break;

					case (CharacterController.eAction.Run):
						bool isMoving = MoveCharacter (characterController, deltaTime);
						if (!isMoving)
						{
							// Snapping to the spot on arrival removes the last gap of under 0.001
							// and also applies the spot's rotation.
							InitializeTransform (characterController.cachedTransform, characterController.targetSpot);
							ChooseRandomFarmerWork (characterController);
						}
						break;
				}
			}
			else
			{
				// PlayFarmerRun sets the timer to 0, so a farmer that is running when plants hit
				// zero switches to Idle on this frame wherever it stands, still holding its
				// targetSpot.
				if (characterController.timeLeft <= 0f)
				{
					PlayFarmerIdle (characterController);
				}
			}


		}

		/// <summary>
		/// Steps one frame toward targetSpot and returns true while moving; it returns false once
		/// within 0.001, which is the caller's cue to snap and pick the next action.
		/// </summary>
		bool MoveCharacter(CharacterController characterController, float deltaTime)
		{
			Vector3 worldPosition = characterController.cachedTransform.position;
			Vector3 vectorToSpot = characterController.targetSpot.position - worldPosition;
			float distance = vectorToSpot.magnitude;

			if (distance > 0.001f)
			{
				vectorToSpot /= distance;
				// The step is capped at the remaining distance so the character cannot overshoot;
				// for example, with deltaTime 0.016 and speed 2 the step is 0.032, while with 0.01
				// left it moves only 0.01.
				float traveledDistance = Mathf.Min (deltaTime * FARMER_SPEED * characterController.animator.speed, distance);
				Vector3 nextWorldPosition = worldPosition + vectorToSpot * traveledDistance;
				characterController.cachedTransform.position = nextWorldPosition;
				return true;
			}
			return false;
		}

		void ChooseRandomFarmerAction(CharacterController characterController)
		{
			// The integer overload of Random.Range excludes its upper bound, so values 0 to 3 give
			// Work1, Work2, standing and Run a 1/4 chance each.
			int randomNumber = Random.Range (0, 4);
			switch (randomNumber)
			{
				case 0:
					PlayFarmerWork1 (characterController);
					break;

				case 1:
					PlayFarmerWork2 (characterController);
					break;

				case 2:
					PlayFarmerStanding (characterController);
					break;

				default:
					PlayFarmerRun (characterController);
					break;
			}
		}

		/// <summary>
		/// Values 0 to 2 give Work1, Work2 and Run a 1/3 chance each.
		/// </summary>
		void ChooseRandomFarmerWorkOrMove(CharacterController characterController)
		{
			int randomNumber = Random.Range (0, 3);
			switch (randomNumber)
			{
				case 0:
					PlayFarmerWork1 (characterController);
					break;

				case 1:
					PlayFarmerWork2 (characterController);
					break;

				default:
					PlayFarmerRun (characterController);
					break;
			}
		}

		/// <summary>
		/// After a run the farmer always works, choosing Work1, Work2 or Work3 with a 1/3 chance
		/// each.
		/// </summary>
		void ChooseRandomFarmerWork(CharacterController characterController)
		{
			int randomNumber = Random.Range (0, 3);
			switch (randomNumber)
			{
				case 0:
					PlayFarmerWork1 (characterController);
					break;

				case 1:
					PlayFarmerWork2 (characterController);
					break;

				default:
                    PlayFarmerWork3(characterController);
                    break;
			}
		}
		void PlayFarmerWork1(CharacterController characterController)
		{
			characterController.PlayAction (CharacterController.eAction.Work1);
			// The work timer drains at animator speed in RefreshFarmerAction, so a belt tap
			// roughly halves how long this action lasts in real time.
			characterController.timeLeft = 5.0010004f;
		}

		void PlayFarmerWork2(CharacterController characterController)
		{
			characterController.PlayAction (CharacterController.eAction.Work2);
			characterController.timeLeft = 5.0010004f;
		}

		void PlayFarmerWork3(CharacterController characterController)
		{
			characterController.PlayAction (CharacterController.eAction.Work3);
			characterController.timeLeft = 5.0010004f;
		}

		void PlayFarmerStanding(CharacterController characterController)
		{
			// For example, a resistance of 0.05 is below the 0.1 limit and plays Tired, while 0.1
			// or more plays Idle; both last FARMER_IDLE_DURATION.
			if (characterController.farmModel.GetResistancePercentage() >= TIRED_RESISTANCE_LIMIT)
			{
				PlayFarmerIdle (characterController);
			}
			else
			{
				PlayFarmerTired (characterController);
			}
		}

		void PlayFarmerRun(CharacterController characterController)
		{
			characterController.PlayAction (CharacterController.eAction.Run);
			// The Run action ends on arrival, not on its timer, so the timer is set to zero.
			characterController.timeLeft = 0f;
			// Taking a new spot before releasing the old one means the farmer never gets back the
			// spot it is leaving; if no spot is free, GetFreeFarmerSpot throws.
			Transform newTransform = GetFreeFarmerSpot (characterController);
			// The released spot goes to the end of the free list, so the order of free spots
			// changes as farmers move around.
			characterController.currentCrop.freeFarmerSpotTransforms.Add (characterController.targetSpot);
			characterController.targetSpot = newTransform;
			characterController.cachedTransform.LookAt (newTransform);
		}

		void PlayFarmerIdle(CharacterController characterController)
		{
			characterController.PlayAction (CharacterController.eAction.Idle);
			characterController.timeLeft = FARMER_IDLE_DURATION;
		}

		void PlayFarmerTired(CharacterController characterController)
		{
			characterController.PlayAction (CharacterController.eAction.Tired);
			characterController.timeLeft = FARMER_IDLE_DURATION;
		}

		//

		void RefreshManagerAction(CharacterController characterController, float deltaTime)
		{
			// Unlike the farmer timer, this one is not scaled by animator speed.
			characterController.timeLeft = Mathf.Max (characterController.timeLeft - deltaTime, 0f);

			switch (characterController.currentAction)
			{
				case (CharacterController.eAction.Idle):
					if (characterController.timeLeft <= 0f)
					{
						ChooseRandomManagerAction (characterController);
					}
					break;

				case (CharacterController.eAction.Break1):
				case (CharacterController.eAction.Break2):
				case (CharacterController.eAction.Work):
					if (characterController.timeLeft <= 0f)
					{
						// Index 1 of managerSpotTransforms is the idle position and index 0 the
						// work position, so the crop needs at least two manager spots.
						Transform idleTransform = characterController.currentCrop.managerSpotTransforms [1];
						InitializeTransform (characterController.cachedTransform, idleTransform);
						characterController.PlayAction (CharacterController.eAction.Idle);
						characterController.timeLeft = MANAGER_IDLE_DURATION;
					}
					break;
			}
		}

		void ChooseRandomManagerAction(CharacterController characterController)
		{
			// Each choice has a 1/3 chance: Break1 for 6 s, Break2 for 8 s, or Work for 2.734 s at
			// the work spot.
			int randomNumber = Random.Range (0, 3);
			switch (randomNumber)
			{
				case 0:
					characterController.PlayAction (CharacterController.eAction.Break1);
					characterController.timeLeft = 6.0f;
					break;

				case 1:
					characterController.PlayAction (CharacterController.eAction.Break2);
					characterController.timeLeft = 8f;
					break;

				default:
					Transform workTransform = characterController.currentCrop.managerSpotTransforms [0];
					InitializeTransform (characterController.cachedTransform, workTransform);
					characterController.PlayAction (CharacterController.eAction.Work);
					characterController.timeLeft = 2.734f;
					break;
			}
		}

		//

		void RefreshMayorAction(CharacterController characterController, float deltaTime)
		{
			// The timer keeps counting down during the tutorial while state changes are skipped,
			// so an action whose timer ran out reacts on the first frame after the tutorial ends.
			characterController.timeLeft = Mathf.Max (characterController.timeLeft - deltaTime * characterController.animator.speed, 0f);

			if(_farmSystem.isTutorialRunning()) return;
			
			switch (characterController.currentAction)
			{
				case (CharacterController.eAction.Idle):
					if (characterController.timeLeft <= 0f)
					{
						ChooseRandomMayorBreak (characterController);
					}
					break;

				case (CharacterController.eAction.Break1):
					if (characterController.timeLeft <= 0f)
					{
						ChooseRandomMayorAction (characterController);
					}
					break;
					
				case (CharacterController.eAction.Run):
					// The mayor walks at the same scaled speed as farmers and picks its next break
					// as soon as it arrives.
					bool isMoving = MoveCharacter (characterController, deltaTime);
					if (!isMoving)
					{
						InitializeTransform (characterController.cachedTransform, characterController.targetSpot);
						ChooseRandomMayorBreak (characterController);
					}
					break;
					
				case (CharacterController.eAction.Tap):
					// When the 1 s tap ends the mayor walks on, and the next spot is derived from
					// the targetSpot that PlayMayorTap set.
					if (characterController.timeLeft <= 0f)
					{
						PlayMayorRun (characterController);
					}
					break;
			}
		}

		void ChooseRandomMayorAction(CharacterController characterController)
		{
			// Cases 0 and 1 both idle, so the mayor idles two times in three and runs one time in
			// three.
			int randomNumber = Random.Range (0, 3);
			switch (randomNumber)
			{
				case 0:
					PlayMayorIdle (characterController);
					break;

				case 1:
					PlayMayorIdle (characterController);
					break;

				default:
					PlayMayorRun (characterController);
					break;
			}
		}

		void ChooseRandomMayorBreak(CharacterController characterController)
		{
			// The mayor idles or runs with an equal chance.
			int randomNumber = Random.Range (0, 2);
			switch (randomNumber)
			{
				case 0:
					PlayMayorIdle (characterController);
					break;

				default:
					PlayMayorRun (characterController);
					break;
			}
		}

		public void PlayMayorTap(CharacterController characterController)
		{
			// Taps are ignored during the tutorial; otherwise the mayor plays Tap for TAP_DURATION
			// and records its own transform as targetSpot.
			if(_farmSystem.isTutorialRunning()) return;
			
			characterController.PlayAction (CharacterController.eAction.Tap);
			characterController.timeLeft = TAP_DURATION;
			characterController.targetSpot = characterController.cachedTransform;
		}

		void PlayMayorIdle(CharacterController characterController)
		{
			characterController.PlayAction (CharacterController.eAction.Idle);
			characterController.timeLeft = MAYOR_IDLE_DURATION;
		}

		void PlayMayorBreak(CharacterController characterController)
		{
			characterController.PlayAction (CharacterController.eAction.Break1);
			characterController.timeLeft = 6f;
		}

		void PlayMayorRun(CharacterController characterController)
		{
			characterController.PlayAction (CharacterController.eAction.Run);
			characterController.timeLeft = 0f;
			Transform newTransform = GetNextMayorSpot (characterController);
			characterController.targetSpot = newTransform;
			characterController.cachedTransform.LookAt (newTransform);
		}

		/// <summary>
		/// Walks back and forth along mayorSpotTransforms. With 4 spots, going forward from index 3
		/// gives 4, which is past the end, so the mayor turns back to index 2; going backward from
		/// index 0 gives -1, so it turns forward to index 1.
		/// </summary>
		Transform GetNextMayorSpot(CharacterController characterController)
		{
			GameFarmModel gameFarmModel = characterController.currentFarm;

			Transform newTransform;
			int currentIndex = gameFarmModel.GetMayorSpotIndex (characterController.targetSpot);
			if (characterController.isNormalDirection)
			{
				int nextIndex = currentIndex + 1;
		
				if (nextIndex >= gameFarmModel.mayorSpotTransforms.Length)
				{
					// Length - 2 and the reverse jump to 1 both need at least two mayor spots to
					// stay inside the array.
					nextIndex = gameFarmModel.mayorSpotTransforms.Length - 2;
					characterController.isNormalDirection = false;
				}
				newTransform = gameFarmModel.mayorSpotTransforms [nextIndex];
			}
			else
			{
				int nextIndex = currentIndex - 1;
				if (nextIndex < 0)
				{
					nextIndex = 1;
					characterController.isNormalDirection = true;
				}
				newTransform = gameFarmModel.mayorSpotTransforms [nextIndex];
			}
			return newTransform;
		}

		//

		void RefreshMechanicAction(CharacterController characterController, float deltaTime)
		{
			// The mechanic timer is unscaled; whenever a listed action's timer ends, a new random
			// action is picked.
			characterController.timeLeft = Mathf.Max (characterController.timeLeft - deltaTime, 0f);

			switch (characterController.currentAction)
			{
				case CharacterController.eAction.Idle:
				case CharacterController.eAction.Break1:
				case CharacterController.eAction.Break2:
				case CharacterController.eAction.Work:
					if (characterController.timeLeft <= 0f)
					{
						ChooseRandomMechanicAction (characterController);
					}
					break;
			}
		}

		void ChooseRandomMechanicAction(CharacterController characterController)
		{
			// Each branch has a 1/3 chance: an idle held for 10 s, Break2 for 3.3000002 s, or Work
			// for 5 s.
			int randomNumber = Random.Range (0, 3);
			switch (randomNumber)
			{
				case 0:
					int anim = Random.Range(0, 4);
					CharacterController.eAction action = (anim == 0) ? CharacterController.eAction.Idle : (anim == 1) ? CharacterController.eAction.IdleAlt : CharacterController.eAction.IdleAlt2;
					characterController.PlayAction (action);
					characterController.PlayAction (CharacterController.eAction.Idle);
					characterController.timeLeft = MECHANIC_IDLE_DURATION * 2;
					break;
				case 1:
					characterController.PlayAction (CharacterController.eAction.Break2);
					characterController.timeLeft = 3.3000002f;
					break;
				default:
					characterController.PlayAction (CharacterController.eAction.Work);
					characterController.timeLeft = MECHANIC_IDLE_DURATION;
					break;
			}
		}

		/// <summary>
		/// The engineer follows the same pattern as the mechanic, with its own set of actions.
		/// </summary>
		void RefreshEngineerAction(CharacterController characterController, float deltaTime)
		{
			characterController.timeLeft = Mathf.Max (characterController.timeLeft - deltaTime, 0f);
			
			switch (characterController.currentAction)
			{
				case CharacterController.eAction.Idle:
				case CharacterController.eAction.Break1:
				case CharacterController.eAction.Work1:
				case CharacterController.eAction.Work2:
				case CharacterController.eAction.IdleAlt:
				case CharacterController.eAction.IdleAlt2:

					if (characterController.timeLeft <= 0f)
					{
						ChooseRandomEngineerAction (characterController);
					}
					break;
			}
		}

		void ChooseRandomEngineerAction(CharacterController characterController)
		{
			// Each branch has a 1/3 chance: Break1 for 6 s, a random idle for 10 s, or Work2 for 5
			// s.
			int randomNumber = Random.Range (0, 3);
			switch (randomNumber)
			{
				case 0:
					characterController.PlayAction (CharacterController.eAction.Break1);
					characterController.timeLeft = 6f;
					break;
				case 1:
					// anim runs from 0 to 3: 0 plays Idle, 1 plays IdleAlt, and both 2 and 3 play
					// IdleAlt2, so IdleAlt2 comes up half the time.
					int anim = Random.Range(0, 4);
					CharacterController.eAction action = (anim == 0) ? CharacterController.eAction.Idle : (anim == 1) ? CharacterController.eAction.IdleAlt : CharacterController.eAction.IdleAlt2;
					characterController.PlayAction (action);
					characterController.timeLeft = MECHANIC_IDLE_DURATION * 2;
					break;
				default:
					characterController.PlayAction (CharacterController.eAction.Work2);
					characterController.timeLeft = MECHANIC_IDLE_DURATION;
					break;
			}
		}

		void RefreshCheffAction(CharacterController characterController, float deltaTime)
		{
			// The chef timer uses plain deltaTime, so a belt tap does not speed chefs up.
			characterController.timeLeft = Mathf.Max (characterController.timeLeft - deltaTime , 0f);
			
			switch (characterController.currentAction)
			{
				case CharacterController.eAction.Idle:
				case CharacterController.eAction.Work:
				case CharacterController.eAction.Work1:
				case CharacterController.eAction.Work2:
				case CharacterController.eAction.IdleAlt:
				case CharacterController.eAction.IdleAlt2:

					if (characterController.timeLeft <= 0f)
					{
						ChooseRandomChefAction (characterController);
					}
					break;
			}
		}

		void ChooseRandomChefAction(CharacterController characterController)
		{
			// DisableAll on the controller is called before every new chef choice, ahead of the
			// facing and action set below.
			characterController.DisableAll();
			// A chef idles or works with an equal chance.
			int randomNumber = Random.Range (0, 2);
			switch (randomNumber)
			{
				case 0:
					// Here the range is 0 to 2, so each of the three idle variants gets a 1/3
					// chance; the idle is held for 8.6 s.
					int anim = Random.Range(0, 3);
					CharacterController.eAction action = (anim == 0) ? CharacterController.eAction.Idle : (anim == 1) ? CharacterController.eAction.IdleAlt : CharacterController.eAction.IdleAlt2;
					characterController.TurnFront();
					characterController.PlayAction (action);
					characterController.timeLeft = CHEFF_IDLE_TIME * 2;
					break;
				default :
					int chefAnim = Random.Range(0, 3);
					CharacterController.eAction chefWorkAction = (chefAnim == 0) ? CharacterController.eAction.Work : (chefAnim == 1) ? CharacterController.eAction.Work1 : CharacterController.eAction.Work2;
					// The time stays paired with the chosen action: Work lasts 9.3 s, Work1 4.3 s
					// and Work2 2.15 s.
					float time = CHEFF_WORK_TIME;
					if (chefAnim == 0)
					{
						chefWorkAction = CharacterController.eAction.Work;
						time = CHEFF_WORK_TIME;
					} 
					else if (chefAnim == 1)
					{
						chefWorkAction = CharacterController.eAction.Work1;
						time = CHEFF_WORK1_TIME;
					}
					else
					{
						chefWorkAction = CharacterController.eAction.Work2;
						time = CHEFF_WORK2_TIME;
					}
					// Work2 is the only chef action played facing back; every other chef action
					// turns the chef to the front first.
					if(chefWorkAction == CharacterController.eAction.Work2)
						characterController.TurnBack();
					else
						characterController.TurnFront();
					
					characterController.PlayAction (chefWorkAction);
					characterController.timeLeft = time;
					break;
			}
		}

		//

		Transform GetFreeFarmerSpot(CharacterController characterController)
		{
			// Takes the first free spot and reserves it by removing it from the free list; the
			// crop must have a free spot, because RemoveAt on an empty list throws.
			GameCropModel cropModel = characterController.currentCrop;

			int firstIndex = 0; //ordered by position
			Transform spot = cropModel.freeFarmerSpotTransforms [firstIndex];
			cropModel.freeFarmerSpotTransforms.RemoveAt (firstIndex);
			return spot;
		}

		Transform GetFreeChefSpot(CharacterController characterController)
		{
			GameCropModel cropModel = characterController.currentCrop;

			int firstIndex = 0; //ordered by position
			Transform spot = cropModel.freeChefSpotTransforms [firstIndex];
			cropModel.freeChefSpotTransforms.RemoveAt (firstIndex);
			return spot;
		}

		public void CreateChef(FarmModel farmModel, int cropIndex, int chefIndex)
		{
			// For example, chefIndex 2 on crop 1 gives (2 + 1) % 6 + 1 = 4, which is the prefab
			// "Chef4".
			int skinIndex = (chefIndex + cropIndex) % (FARMER_MAX_COUNT) + 1;
			string variant = "Chef" + skinIndex;
			// Returns before taking a pooled object or a spot when a chef on this farm already has
			// that name.
			for (int i = 0; i < farmModel.chefs.Count; ++i)
				if (farmModel.chefs [i].name == variant)
					return;
			
			CharacterController characterController = GameObjectPool.instance.getObject (variant).GetComponent<CharacterController> ();

			int farmTypeIndex = farmModel.staticModel.type_index;
			GameFarmModel gameFarmModel = _gameFarmModels [farmTypeIndex];
			GameCropModel cropModel = gameFarmModel.crops [cropIndex];
			characterController.currentFarm = gameFarmModel;
			characterController.currentCrop = cropModel;
			characterController.farmModel = farmModel;

			// The spot is taken out of the crop's free chef list and held until ResetGameFarmModel
			// refills the list.
			Transform spot = GetFreeChefSpot (characterController);
			InitializeTransform (characterController.cachedTransform, spot);
			_characters.Add (characterController);
			characterController.Enable ();

			// No action is played here, so RefreshCheffAction makes the first random choice when
			// this 4 s timer runs out, provided the current action is one it handles.
			characterController.timeLeft = FARMER_IDLE_DURATION;
			characterController.targetSpot = spot;
			characterController.animator.speed = 1f;
			float randomTime = Random.Range (0f, 1f);
			// Advancing the animator by a random 0 to 1 s keeps characters spawned together from
			// animating in lockstep.
			characterController.animator.Update (randomTime);
			
			farmModel.chefs.Add(characterController);
			
		}
		public void CreateFarmer(FarmModel farmModel, int cropIndex, int farmerIndex)
		{
			// For example, farmerIndex 5 on crop 1 gives (5 + 1) % 6 + 1 = 1, which is
			// "PastryChef1". Unlike CreateChef there is no name check, so every call adds a farmer
			// and takes a free spot.
			int skinIndex = (farmerIndex + cropIndex) % FARMER_SKINS_COUNT + 1;
			CharacterController characterController = GameObjectPool.instance.getObject ("PastryChef" + skinIndex).GetComponent<CharacterController> ();

			int farmTypeIndex = farmModel.staticModel.type_index;
			GameFarmModel gameFarmModel = _gameFarmModels [farmTypeIndex];
			GameCropModel cropModel = gameFarmModel.crops [cropIndex];
			characterController.currentFarm = gameFarmModel;
			characterController.currentCrop = cropModel;
			characterController.farmModel = farmModel;

			Transform spot = GetFreeFarmerSpot (characterController);
			InitializeTransform (characterController.cachedTransform, spot);
			_characters.Add (characterController);
			characterController.Enable ();

			characterController.timeLeft = FARMER_IDLE_DURATION;
			characterController.targetSpot = spot;

			characterController.animator.speed = 1f;


            // A producing farm starts the farmer working or standing with a 1/3 chance each; a
            // farm that isn't producing always starts it standing.
            if (characterController.farmModel.plantsIncreasePerMin > 0)
            {
                int rnd = Random.Range(0, 3);

                switch (rnd)
                {
                    case 0:
                        PlayFarmerWork1(characterController);
                        break;

                    case 1:
                        PlayFarmerWork2(characterController);
                        break;

                    default:
                        PlayFarmerStanding(characterController);
                        break;
                }
            }
            else
            {
                PlayFarmerStanding(characterController);
            }


			float randomTime = Random.Range (0f, 1f);
			characterController.animator.Update (randomTime);

			// Recording the farmer on the farm lets RefreshPremiumCharacters find and remove it
			// later.
			farmModel.farmers.Add (characterController);
		}

		public void CreateManager(FarmModel farmModel, int cropIndex)
		{
		}

		public void CreateEngineer(FarmModel farmModel)
		{
			var characterController = GameObjectPool.instance.getObject ("Engineer").GetComponent<CharacterController> ();

			int farmTypeIndex = farmModel.staticModel.type_index;
			GameFarmModel gameFarmModel = _gameFarmModels [farmTypeIndex];
			characterController.currentFarm = gameFarmModel;

			InitializeTransform (characterController.cachedTransform, gameFarmModel.engineerSpotTransform);
			// The engineer and the mechanic each get a pooled reminder attached at their alert
			// point.
			AddAlert (characterController);
			_characters.Add (characterController);
			characterController.Enable ();

			characterController.timeLeft = MECHANIC_IDLE_DURATION;
			characterController.farmModel = farmModel;
			characterController.targetSpot = gameFarmModel.engineerSpotTransform;
			// The random first action overwrites the timer set just above.
			ChooseRandomEngineerAction (characterController);
			float randomTime = Random.Range (0f, 1f);
			characterController.animator.Update (randomTime);

			farmModel.engineer = characterController;
		}

		public void CreateMayor(FarmModel farmModel)
		{
			var characterController = GameObjectPool.instance.getObject ("Mayor").GetComponent<CharacterController> ();

			int farmTypeIndex = farmModel.staticModel.type_index;
			GameFarmModel gameFarmModel = _gameFarmModels [farmTypeIndex];
			// The mayor starts on a random spot and walks in a random direction;
			// ChooseRandomMayorBreak then replaces the timer set below.
			int randomIndex = Random.Range (0, gameFarmModel.mayorSpotTransforms.Length);
			Transform spot = gameFarmModel.mayorSpotTransforms [randomIndex];
			characterController.currentFarm = gameFarmModel;

			InitializeTransform (characterController.cachedTransform, spot);
			_characters.Add (characterController);
			characterController.Enable ();

			characterController.timeLeft = MAYOR_IDLE_DURATION;
			characterController.farmModel = farmModel;
			characterController.targetSpot = spot;

			randomIndex =Random.Range (0, 2);
			if (randomIndex == 1) {
				characterController.isNormalDirection = true;
			}
			else {
				characterController.isNormalDirection = false;
			}
			ChooseRandomMayorBreak (characterController);
			float randomTime = Random.Range (0f, 1f);
			characterController.animator.Update (randomTime);

			farmModel.mayor = characterController;
		}

		public void CreateMechanic(FarmModel farmModel)
		{
			var characterController = GameObjectPool.instance.getObject ("Mechanic").GetComponent<CharacterController> ();

			int farmTypeIndex = farmModel.staticModel.type_index;
			GameFarmModel gameFarmModel = _gameFarmModels [farmTypeIndex];
			Transform spot = gameFarmModel.mechanicSpotTransform;
			characterController.currentFarm = gameFarmModel;

			InitializeTransform (characterController.cachedTransform, spot);
			AddAlert (characterController);
			_characters.Add (characterController);
			characterController.Enable ();

			characterController.timeLeft = MECHANIC_IDLE_DURATION;
			characterController.farmModel = farmModel;
			characterController.targetSpot = spot;
			ChooseRandomMechanicAction (characterController);
			float randomTime = Random.Range (0f, 1f);
			characterController.animator.Update (randomTime);

			farmModel.mechanic = characterController;
		}

		public void CreateScientist(FarmModel farmModel, bool premium = false)
		{
			// The premium scientist uses the "Scientist2" pool and scientistSpotTransform[1]; the
			// regular one uses "Scientist1" and index 0.
			string poolName = "Scientist1";
			int premiumIndex = 0;

			if(premium){
				poolName = "Scientist2";
				premiumIndex = 1;
			}

			var characterController = GameObjectPool.instance.getObject (poolName).GetComponent<CharacterController> ();

			int farmTypeIndex = farmModel.staticModel.type_index;
			GameFarmModel gameFarmModel = _gameFarmModels [farmTypeIndex];
			Transform spot = gameFarmModel.scientistSpotTransform[premiumIndex];
			characterController.currentFarm = gameFarmModel;

			InitializeTransform (characterController.cachedTransform, spot);
			_characters.Add (characterController);
			characterController.Enable ();

			characterController.timeLeft = SCIENTIST_IDLE_DURATION;
			characterController.farmModel = farmModel;
			characterController.targetSpot = spot;
			// The first action comes from the starting spot, through the same lookup used after
			// each walk.
			ChooseRandomScientistAction (characterController);
			float randomTime = Random.Range (0f, 1f);
			characterController.animator.Update (randomTime);

            if (premium)
            {
                farmModel.premiumScientist = characterController;
            }
            else
            {
                farmModel.scientist = characterController;
            }
		}

		/// <summary>
		/// Copies the world position and rotation of the reference, and resets the local scale to
		/// one for pooled objects.
		/// </summary>
		void InitializeTransform(Transform cachedTransform, Transform referenceTransform)
		{
			cachedTransform.position = referenceTransform.position;
			cachedTransform.rotation = referenceTransform.rotation;
			cachedTransform.localScale = Vector3.one;
		}

		void AddAlert(CharacterController character)
		{
			GameObject reminder = GameObjectPool.instance.getObject ("reminder");
			reminder.transform.SetParent (character.alertTransformPoint);
			// Vector2.zero converts implicitly to a zero Vector3, which centres the reminder on
			// the alert point; the fixed Euler rotation is then set as its local rotation.
			reminder.transform.localPosition = Vector2.zero;
			reminder.transform.localRotation = Quaternion.Euler(10, 180, 0);
		}

		//

		void RefreshScientistAction(CharacterController characterController, float deltaTime)
		{
			// The timer is scaled by animator speed, but this class never changes speed for
			// scientists.
			characterController.timeLeft = Mathf.Max (characterController.timeLeft - deltaTime * characterController.animator.speed, 0f);

			switch (characterController.currentAction)
			{
				case CharacterController.eAction.Idle:
				case CharacterController.eAction.Work:
				case CharacterController.eAction.Work1:
				case CharacterController.eAction.Work2:
				case CharacterController.eAction.Work3:
				case CharacterController.eAction.IdleAlt:

					// After any work action the next target is forced to action type 0; only after
					// Idle or IdleAlt is the next spot random.
					bool forceIdle = !(characterController.currentAction == CharacterController.eAction.Idle
						|| characterController.currentAction == CharacterController.eAction.IdleAlt);

					if (characterController.timeLeft <= 0f)
					{
						// The target is chosen and faced before Run starts, so MoveCharacter
						// already has a destination on the next frame.
						ChooseNextAction (characterController, forceIdle);
						PlayScientistRun (characterController);
					}
					break;

				case (CharacterController.eAction.Run):
					bool isMoving = MoveCharacter (characterController, deltaTime);
					if (!isMoving)
					{
						InitializeTransform (characterController.cachedTransform, characterController.targetSpot);
						ChooseRandomScientistAction (characterController);
					}
					break;
					
				// Tap does nothing for scientists, and the timer keeps draining meanwhile.
				case (CharacterController.eAction.Tap):
					break;
			}
		}

		/// <summary>
		/// The action is decided by the spot the scientist is standing on, looked up in the premium
		/// or regular spot set according to its type.
		/// </summary>
		void ChooseRandomScientistAction(CharacterController characterController)
		{
            var gameFarmModel = characterController.currentFarm;
            eTYPE_SCIENTIST_ACTTION actionId;

			if (characterController.type == CharacterController.eType.SCIENTIST_PREMIUM)
			{
				actionId = gameFarmModel.GetScientistPremiumSpotAction(characterController.targetSpot);
			}
			else
			{
				actionId = gameFarmModel.GetScientistSpotAction(characterController.targetSpot);
			}

			switch (actionId){
				case eTYPE_SCIENTIST_ACTTION.IDLE: 
					PlayScientistIdle(characterController);
					break;
				case eTYPE_SCIENTIST_ACTTION.BOARD: 
					PlayScientistBoard(characterController);
					break;
				case eTYPE_SCIENTIST_ACTTION.MICRO: 
					PlayScientistMicro(characterController);
					break;
				case eTYPE_SCIENTIST_ACTTION.PC: 
					PlayScientistPc(characterController);
					break;
				// A spot whose action is not one of the four listed falls back to an idle.
				default:
					PlayScientistIdle(characterController);
					break;
			}
		}

		void PlayScientistIdle(CharacterController characterController){
			// Idle and IdleAlt each have an equal chance and last SCIENTIST_IDLE_DURATION.
			int randomIdle = Random.Range(0, 2);
			CharacterController.eAction action = (randomIdle == 0) ? CharacterController.eAction.Idle : CharacterController.eAction.IdleAlt;
			characterController.PlayAction (action);
			characterController.timeLeft = SCIENTIST_IDLE_DURATION;
		}

		void PlayScientistBoard(CharacterController characterController){
			characterController.PlayAction (CharacterController.eAction.Work);
			characterController.timeLeft = SCIENTIST_ACTION_DURATION;
		}

		void PlayScientistMicro(CharacterController characterController){
			characterController.PlayAction (CharacterController.eAction.Work2);
			characterController.timeLeft = SCIENTIST_ACTION_DURATION;
		}

		void PlayScientistPc(CharacterController characterController){
			characterController.PlayAction (CharacterController.eAction.Work1);
			characterController.timeLeft = SCIENTIST_ACTION_DURATION;
		}

		void ChooseNextAction(CharacterController characterController, bool forceIdle = false){
			// Regular scientists draw action types 0 to 3, and premium scientists redraw from 0 to
			// 2.
			int nextActionType = Random.Range(0, 4);

			if (characterController.type == CharacterController.eType.SCIENTIST_PREMIUM)
			{
				nextActionType = Random.Range(0, 3);
			}

			if(forceIdle) nextActionType = 0;

			var gameFarmModel = characterController.currentFarm;

            if (characterController.type == CharacterController.eType.SCIENTIST_PREMIUM)
            {
                // The random number is cast directly to eTYPE_SCIENTIST_ACTTION, so the draw
                // ranges above must stay within the enum values that the farm model's spot lookup
                // accepts.
                characterController.targetSpot = gameFarmModel.GetScientistPremiumSpot((eTYPE_SCIENTIST_ACTTION)nextActionType);
            }
			else
			{
			    characterController.targetSpot = gameFarmModel.GetScientistSpot((eTYPE_SCIENTIST_ACTTION)nextActionType);
			}

			// Facing is set only once here, because MoveCharacter moves the character without
			// rotating it.
			characterController.cachedTransform.LookAt(characterController.targetSpot);
		}

		void PlayScientistRun(CharacterController characterController){
			characterController.PlayAction (CharacterController.eAction.Run);
			// The Run action ends on arrival, not on a timer.
			characterController.timeLeft = 0f;
		}

		public void OnTapBelt(){
			// Taps are ignored during the tutorial. Otherwise each tap restarts a 0.5 s window, so
			// repeated taps keep the farmers at double speed.
			if(_farmSystem.isTutorialRunning()) return;

			_beltTapTimeLeft = 0.5f;
			_isBeltTapped = true;
		}

		void CheckBeltTap(){
			// This uses Unity's frame Time.deltaTime, not the deltaTime passed to UpdateSystem,
			// and the value keeps falling below zero until the next tap resets it.
			_beltTapTimeLeft -= Time.deltaTime;
			if(_beltTapTimeLeft < 0){
				_isBeltTapped = false;
			}
		}

	}
}
