using System.Collections.Generic;
using UnityEngine;
using Zaltanix.Kernel;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Builds the map from the farm models: each bought farm's buildings, crops by crop level,
    /// vehicles, trucks and extractor, its kitchen (from the pool) and its staff (through
    /// CharacterSystem); unbought farms show only their laboratory. Also the silos, the stargate
    /// and the first tutorial's look of the map.
    /// </summary>
    public class MapSystem
    {
        private const string KITCHEN_POOL_NAME = "Kitchen";
        private const string STARGATE_OPEN_TRIGGER = "Open";

        [Inject] private GameController _gameController;
        [Inject] private FarmSystem _farmSystem;
        [Inject] private CharacterSystem _characterSystem;
        [Inject] private IMessageBusGlobalSubscriber _messageBus;

        private readonly List<GameObject> _kitchens = new List<GameObject>();
        private bool _isStargateOpen;

        /// <summary>
        /// Clears the map and builds it again from the farm models, then tells the kitchen's users
        /// (RefreshKitchenEvent).
        /// </summary>
        public void RefreshMap()
        {
            ClearMap();

            MapController mapController = _gameController.mapController;
            for (int i = 0; i < mapController.farms.Length; i++)
            {
                FarmModel farmModel = _farmSystem.GetModel(i);
                if (farmModel != null)
                {
                    BuildFarm(mapController.farms[i], farmModel);
                }
            }

            for (int i = 0; i < mapController.siloTransforms.Length; i++)
            {
                RefreshMapSilo(i);
            }
            RefreshStargateParticles();

            _messageBus.Notify(new RefreshKitchenEvent());
        }

        /// <summary>
        /// Sends every character and kitchen back to the pool and hides what farms have built.
        /// </summary>
        public void ClearMap()
        {
            List<CharacterController> characters = _characterSystem.characters;
            while (characters.Count > 0)
            {
                _characterSystem.RemoveCharacter(characters[characters.Count - 1]);
            }

            List<FarmModel> farmModels = _farmSystem.modelManager.models;
            for (int i = 0; i < farmModels.Count; i++)
            {
                FarmModel farmModel = farmModels[i];
                farmModel.farmers.Clear();
                farmModel.chefs.Clear();
                farmModel.managers.Clear();
                farmModel.mayor = null;
                farmModel.engineer = null;
                farmModel.mechanic = null;
                farmModel.scientist = null;
                farmModel.premiumScientist = null;
                _characterSystem.ResetGameFarmModel(farmModel);
            }

            for (int i = 0; i < _kitchens.Count; i++)
            {
                GameObjectPool.instance.unloadObject(_kitchens[i]);
            }
            _kitchens.Clear();

            MapFarmModel[] mapFarms = _gameController.mapController.farms;
            for (int i = 0; i < mapFarms.Length; i++)
            {
                ShowBuildings(mapFarms[i], false);
            }
        }

        public void HideShadow()
        {
            _gameController.mapController.shadow.SetActive(false);
        }

        /// <summary>
        /// The map as the first tutorial starts: in the shadow, with every farm's door shut.
        /// </summary>
        public void RefreshMapFarmForTutorial()
        {
            MapController mapController = _gameController.mapController;
            mapController.shadow.SetActive(true);
            for (int i = 0; i < mapController.farms.Length; i++)
            {
                Animator doorAnimator = mapController.farms[i].doorTransform.GetComponentInChildren<Animator>();
                if (doorAnimator != null)
                {
                    doorAnimator.enabled = false;
                }
            }
        }

        public void PlayOpenStargate()
        {
            _isStargateOpen = true;
            _gameController.mapController.stargateAnimator.SetTrigger(STARGATE_OPEN_TRIGGER);
        }

        /// <summary>
        /// The stargate's particles play while it stands open: once opened, or after a prestige.
        /// </summary>
        public void RefreshStargateParticles()
        {
            ParticleSystem particles = _gameController.mapController.stargateParticles;
            if (_isStargateOpen || _gameController.model.prestigeDoneCount > 0)
            {
                particles.Play();
            }
            else
            {
                particles.Stop();
            }
        }

        /// <summary>
        /// Shows the silo when the player has built it.
        /// </summary>
        public void RefreshMapSilo(int siloIndex)
        {
            Transform[] siloTransforms = _gameController.mapController.siloTransforms;
            if (siloIndex < siloTransforms.Length)
            {
                siloTransforms[siloIndex].gameObject.SetActive(siloIndex < _gameController.model.silos.silos);
            }
        }

        /// <summary>
        /// Shows the vehicle of that slot at the shipping depot when it is bought.
        /// </summary>
        public void RefreshMapShippingDepot(FarmModel farmModel, int vehicleIndex)
        {
            Transform[] vehicleTransforms = GetMapFarm(farmModel).vehicleTransforms;
            if (vehicleIndex < vehicleTransforms.Length)
            {
                List<int> vehicleLevels = farmModel.dynamicModel.vehicleLevels;
                bool isBought = vehicleIndex < vehicleLevels.Count && vehicleLevels[vehicleIndex] >= 0;
                vehicleTransforms[vehicleIndex].gameObject.SetActive(isBought);
            }
        }

        /// <summary>
        /// Shows the truck of that slot, driving to the depot, when it is bought.
        /// </summary>
        public void RefreshMapTrucks(FarmModel farmModel, int truckIndex)
        {
            MapFarmModel mapFarm = GetMapFarm(farmModel);
            if (truckIndex < mapFarm.trucks.Length)
            {
                TruckController truck = mapFarm.trucks[truckIndex];
                bool isBought = farmModel.GetTruckLevel(truckIndex) >= 0;
                truck.gameObject.SetActive(isBought);
                if (isBought)
                {
                    truck.Drive(mapFarm.shippingDepot);
                }
            }
        }

        /// <summary>
        /// The extractor stands once it has a level.
        /// </summary>
        public void RefreshMapExtractor(FarmModel farmModel)
        {
            GetMapFarm(farmModel).extractorTransform.gameObject.SetActive(farmModel.dynamicModel.extractorLevel > 0);
        }

        private MapFarmModel GetMapFarm(FarmModel farmModel)
        {
            return _gameController.mapController.farms[farmModel.staticModel.type_index];
        }

        private void BuildFarm(MapFarmModel mapFarm, FarmModel farmModel)
        {
            ShowBuildings(mapFarm, true);

            GameObject kitchen = GameObjectPool.instance.getObject(KITCHEN_POOL_NAME);
            kitchen.transform.SetParent(mapFarm.crops[0].cropTransform, false);
            kitchen.transform.localPosition = Vector3.zero;
            kitchen.GetComponent<SelectController>().farmTypeIndex = farmModel.staticModel.type_index;
            _kitchens.Add(kitchen);

            for (int i = 0; i < mapFarm.vehicleTransforms.Length; i++)
            {
                RefreshMapShippingDepot(farmModel, i);
            }
            for (int i = 0; i < mapFarm.trucks.Length; i++)
            {
                RefreshMapTrucks(farmModel, i);
            }
            RefreshMapExtractor(farmModel);

            // The mayor first: every tap on the belt plays the farm's mayor.
            _characterSystem.CreateLaboratoryCharacters(farmModel);
            for (int i = 0; i < mapFarm.crops.Length; i++)
            {
                RefreshMapCrop(farmModel, i);
            }
        }

        /// <summary>
        /// Shows the crop when it is bought, with its staff; called once, when the crop is built.
        /// </summary>
        public void RefreshMapCrop(FarmModel farmModel, int cropIndex)
        {
            bool isBought = farmModel.GetCropLevel(cropIndex) >= 0;
            GetMapFarm(farmModel).crops[cropIndex].cropTransform.gameObject.SetActive(isBought);
            if (isBought)
            {
                _characterSystem.CreateCropCharacters(farmModel, cropIndex);
            }
        }

        /// <summary>
        /// Shows or hides what a farm has once it is bought; hiding also hides its crops, vehicles,
        /// trucks and extractor. The laboratory always stands: tapped on an unbought farm it offers
        /// the farm.
        /// </summary>
        private void ShowBuildings(MapFarmModel mapFarm, bool isBought)
        {
            mapFarm.beltTransform.gameObject.SetActive(isBought);
            mapFarm.productionTransform.gameObject.SetActive(isBought);
            mapFarm.shippingDepot.gameObject.SetActive(isBought);
            if (isBought)
            {
                return;
            }

            for (int i = 0; i < mapFarm.crops.Length; i++)
            {
                mapFarm.crops[i].cropTransform.gameObject.SetActive(false);
            }
            for (int i = 0; i < mapFarm.vehicleTransforms.Length; i++)
            {
                mapFarm.vehicleTransforms[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < mapFarm.trucks.Length; i++)
            {
                mapFarm.trucks[i].gameObject.SetActive(false);
            }
            mapFarm.extractorTransform.gameObject.SetActive(false);
        }
    }
}
