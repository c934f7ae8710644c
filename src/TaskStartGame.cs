/*
 * Startup task that waits until the scene at build index 2 has loaded, makes it the active scene,
 * enables the game controller and then completes.
 */
using zaltanix.taskmanager;
using HutongGames.PlayMaker;
using System.Collections;
using System.Collections.Generic;
using zaltanix.coreserver.controllers;
using zaltanix.corebase.user;
using UnityEngine.SceneManagement;
using Zaltanix.Kernel;
using zaltanix.kernel;
using Zenject;

namespace zaltanix.idlechoco
{
    public class TaskStartGame : Task
    {
        [Inject] private GameController _gameController;
        [Inject] private zaltanix.kernel.Kernel _kernel;

        private const int SCENE_BUILD_INDEX = 2;

        protected override void DoStart()
        {
            StartCoroutine(WaitAndSetActiveScene());
        }

        private IEnumerator WaitAndSetActiveScene()
        {
            //WAITING FOR THE GAME SCENE TO BE LOADED
            while (!SceneManager.GetSceneByBuildIndex(SCENE_BUILD_INDEX).isLoaded)
            {
                yield return null;
            }
            Scene scene = SceneManager.GetSceneByBuildIndex(SCENE_BUILD_INDEX);
            // Setting the active scene before enabling the controller makes new objects created
            // afterwards without a parent belong to that scene.
            SceneManager.SetActiveScene(scene);
            _gameController.Enable();
            Complete();
        }
    }
}
