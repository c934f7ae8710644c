/*
 * Builds the Zenject container for a game session. It resets the frame loop, then binds the
 * message bus, JSON, the static and dynamic models, the server calls, in-app purchases, sales and
 * the game systems, mostly as single shared instances. Next it creates the scene's root objects
 * while they are inactive and gives the kernel its ordered startup tasks and an end task. Only
 * after every binding and object exists are the roots injected and activated, and the filled
 * container is returned to the caller.
 */
using System.Collections.Generic;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.controllers;
using zaltanix.idlecats;
using zaltanix.inapp;
using zaltanix.input;
using zaltanix.json;
using zaltanix.kernel;
using zaltanix.taskmanager;
using zaltanix.ui;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Authentication;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Frameworks.Quests.Warehouses;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The composition root: binds every system, model and service the game injects, creates the
    /// scene's root objects (event system, game controller, map, kernel with its tasks) and lets the
    /// kernel start the game on the next frame.
    /// </summary>
    public static class GameInstaller
    {
        /// <summary>
        /// Id under which the local player's dynamic model and user model are bound, so resolving
        /// them needs it; GameDynamicModel is also bound without an id.
        /// </summary>
        public const string LOCAL_PLAYER = "localplayer";

        /// <summary>
        /// Build index passed to SceneManager.MarkLoaded before the roots are activated.
        /// </summary>
        private const int GAME_SCENE_BUILD_INDEX = 2;

        public static DiContainer Install(string persistentDataPath)
        {
            // Runs first so statics that subscribe to FrameLoop.onReset, such as
            // GameObjectPool.instance from an earlier install, are cleared before the new pools
            // set them again.
            FrameLoop.Reset();
            Application.persistentDataPath = persistentDataPath;

            DiContainer container = new DiContainer();

            // One bus object backs both interfaces, so publishers and global subscribers reach the
            // same bus.
            MessageBus messageBus = new MessageBus();
            container.Bind<IMessageBus>().FromInstance(messageBus);
            container.Bind<IMessageBusGlobalSubscriber>().FromInstance(messageBus);
            container.Bind<JsonSystem>().AsSingle();
            container.Bind<IJsonSystem>().To<JsonSystem>().AsSingle();

            // Each model is a single instance bound under several types, so every consumer reads
            // and writes the same data.
            GameStaticModel gameStaticModel = new GameStaticModel();
            container.Bind<GameStaticModel>().FromInstance(gameStaticModel);
            container.Bind<IGameStaticModel>().FromInstance(gameStaticModel);
            GameDynamicModel gameDynamicModel = new GameDynamicModel();
            container.Bind<GameDynamicModel>().WithId(LOCAL_PLAYER).FromInstance(gameDynamicModel);
            container.Bind<IGameDynamicModel>().WithId(LOCAL_PLAYER).FromInstance(gameDynamicModel);
            container.Bind<GameDynamicModel>().FromInstance(gameDynamicModel);
            container.Bind<UserModel>().WithId(LOCAL_PLAYER).FromInstance(new UserModel());

            container.Bind<UserController>().AsSingle();
            container.Bind<GameSettings>().AsSingle();
            container.Bind<CoreServerSettings>().AsSingle();
            container.Bind<ServerTimeController>().AsSingle();
            container.Bind<CallFactory>().AsSingle();
            container.Bind<CallClaimInapp>().AsSingle();
            container.Bind<ICallGeoIp>().To<CallGeoIp>().AsSingle();
            container.Bind<ICallUserController>().To<CallUserController>().AsSingle();
            container.Bind<InAppSystem>().AsSingle();
            container.Bind<NativeInAppSystem>().AsSingle();
            container.Bind<SalesSystem>().AsSingle();
            container.Bind<ISalesSystem>().To<SalesSystem>().AsSingle();
            // GameDynamicModel's injected sales warehouse comes from this binding, and AsSingle
            // makes it the one warehouse its RefreshWarehouses fills.
            container.Bind<IWarehouse<ISale>>().To<SalesWarehouse>().AsSingle();
            container.Bind<QuestsGroupsWarehouse>().AsSingle();
            container.Bind<IAssetProvider>().To<ResourcesAssetProvider>().AsSingle();
            container.Bind<ColorLibrary>().AsSingle();
            container.Bind<IAuthenticationSystem>().To<PlayGamesAuthenticationSystem>().AsSingle();
            container.Bind<BadgesDispatcher>().AsSingle();

            MenuController menuController = new MenuController();
            container.Bind<MenuController>().FromInstance(menuController);
            container.Bind<MenuProvider>().AsSingle();
            container.Bind<RestartManager>().AsSingle();
            container.Bind<FarmSystem>().AsSingle();
            container.Bind<CharacterSystem>().AsSingle();
            container.Bind<MapSystem>().AsSingle();
            container.Bind<SelectSystem>().AsSingle();
            container.Bind<SaveSystem>().AsSingle();
            container.Bind<MusicSystem>().AsSingle();
            container.Bind<DroneSystem>().AsSingle();
            // The pools are reached through their static instance, so they are injected here.
            container.Inject(new GameObjectPool());
            container.Inject(new WidgetPool());

            GameObject eventSystem = new GameObject("EventSystem");
            // Kept inactive until the end of Install, so the input module added below stays
            // disabled until it has been injected.
            eventSystem.SetActive(false);
            eventSystem.AddComponent<EventSystem>();
            container.Bind<FilteredInputModule>().FromInstance(eventSystem.AddComponent<FilteredInputModule>());

            GameObject gameController = CreateFromView("GameController");
            // Binds the component of the still inactive copy, so other objects can be given it
            // before it wakes.
            container.Bind<GameController>().FromInstance(gameController.GetComponent<GameController>());
            GameObject map = CreateFromView("MapController");

            GameObject kernelObject = new GameObject("Kernel");
            // Components added to an inactive object do not run Awake, so the tasks below wait for
            // injection.
            kernelObject.SetActive(false);
            Kernel kernel = kernelObject.AddComponent<Kernel>();
            container.Bind<Kernel>().FromInstance(kernel);
            // The array order becomes the order of startupTasks. Login and save loading come
            // before warehouse setup and game start, and the welcome, daily reward and sale popups
            // come after the main menu.
            kernel.startupTasks.AddRange(new Task[]
            {
                kernelObject.AddComponent<TaskShowQuitDialog>(),
                kernelObject.AddComponent<TaskSetupGraphics>(),
                kernelObject.AddComponent<TaskIdleChocoLoginOrRegister>(),
                kernelObject.AddComponent<TaskLoadSave>(),
                kernelObject.AddComponent<TaskInitWarehouses>(),
                kernelObject.AddComponent<TaskCreateLocalSale>(),
                kernelObject.AddComponent<TaskStartGame>(),
                kernelObject.AddComponent<TaskShowMainMenu>(),
                kernelObject.AddComponent<TaskShowWelcomeBackPopup>(),
                kernelObject.AddComponent<TaskShowDailyRewardPopup>(),
                kernelObject.AddComponent<TaskShowSalePopup>()
            });
            kernel.endTask = kernelObject.AddComponent<TaskEndGame>();

            NativeBackButtonController.Init(messageBus, menuController);
            // A player who stayed signed in is signed in again before the game loads.
            if (PlayerPrefsX.GetBool("HasBeenAuthenticated"))
            {
                // The success callback does nothing, and a failure is only logged with
                // Debug.LogError.
                container.Resolve<IAuthenticationSystem>().Authenticate(id => { }, Debug.LogError);
            }
            SceneManager.MarkLoaded(GAME_SCENE_BUILD_INDEX);

            // Each root is injected before SetActive(true), so Awake and OnEnable of its
            // components already see their [Inject] fields. The roots are handled in list order,
            // with the kernel last.
            foreach (GameObject root in new List<GameObject> { eventSystem, gameController, map, kernelObject })
            {
                container.InjectGameObject(root);
                root.SetActive(true);
            }
            return container;
        }

        /// <summary>
        /// An inactive live copy of a view, so that it is injected before its Awake.
        /// </summary>
        private static GameObject CreateFromView(string viewName)
        {
            GameObject prefab = Resources.Load<GameObject>("Views/" + viewName);
            // Deactivating the loaded prefab before Instantiate makes the copy start inactive, so
            // nothing on it wakes before Install injects it.
            prefab.SetActive(false);
            GameObject go = Object.Instantiate(prefab);
            // Drops the "(Clone)" suffix Unity adds, so the object carries the view's name.
            go.name = viewName;
            return go;
        }
    }
}
