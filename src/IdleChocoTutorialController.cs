/*
 * Tutorial controller that the tutorial FSM actions get from their owner object to reach the
 * game's systems and menus. Its services arrive through Zenject injection, and progress for this
 * tutorial's progressId is read from and written to the game controller's model. Injection must
 * therefore be done before any progress call.
 */
using zaltanix.kernel;
using zaltanix.taskmanager;
using zaltanix.tutorial;
using zaltanix.ui;
using HutongGames.PlayMaker;
using Zaltanix.Kernel;
using Zenject;
using UnityEngine;

namespace zaltanix.idlechoco
{
    public class IdleChocoTutorialController : TutorialController
    {
        /// <summary>
        /// Injected services that the FSM actions reach through this component; they are hidden
        /// from the inspector because Zenject sets them, not the editor.
        /// </summary>
        [Inject, HideInInspector] public MenuProvider menuProvider;
        [Inject, HideInInspector] public MenuController menuController;
        [Inject, HideInInspector] public GameController gameController;
        [Inject, HideInInspector] public SelectSystem selectSystem;
        [Inject, HideInInspector] public FarmSystem farmSystem;
        [Inject, HideInInspector] public CharacterSystem characterSystem;
        [Inject, HideInInspector] public DroneSystem droneSystem;
        [Inject, HideInInspector] public IMessageBusGlobalSubscriber messageBus;
        [Inject, HideInInspector] public MapSystem mapSystem;
        [Inject, HideInInspector] public MusicSystem musicSystem;

        /// <summary>
        /// Reads the stored value for this tutorial's progressId from the game model, so
        /// SetProgress and GetProgress always see the same store.
        /// </summary>
        public override int GetProgress()
        {
            GameModel gameModel = gameController.model;
            return gameModel.GetTutorialProgress(progressId);
        }

        /// <summary>
        /// FINISHED_PROGRESS marks a finished tutorial: once stored, the progress never changes again.
        /// </summary>
        public override bool SetProgress(int progressLevel)
        {
            GameModel gameModel = gameController.model;
            var previousProgressLevel = gameModel.GetTutorialProgress(progressId);
            if (previousProgressLevel != FINISHED_PROGRESS)
            {
                // Progress only moves forward, except that FINISHED_PROGRESS can always be set; with 5
                // stored, setting 3 is refused and returns false.
                if (previousProgressLevel < progressLevel || progressLevel == FINISHED_PROGRESS)
                {
                    gameModel.SetTutorialProgress(progressId, progressLevel);
                    return true;
                }
            }

            return false;
        }
    }
}
