/*
 * Makes sure a save is available before the task completes. A user with no server save time, or
 * one in offline mode, only needs a local save, created from the starter template when missing.
 * Otherwise the save is loaded, and on failure with no local save the task creates a starter save,
 * loads from the server, or reports a connection error.
 */
using zaltanix.taskmanager;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using DG.Tweening;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.corebase.user;
using zaltanix.kernel;
using UnityEngine;
using Zenject;

namespace zaltanix.idlechoco
{
    public class TaskLoadSave : Task
    {
        [Inject] private SaveSystem _saveSystem;
        [Inject(Id = "localplayer")] private UserModel _userModel;
        [Inject] private IMessageBusGlobalSubscriber _messageBus;

        private void CreateStartSave()
        {
            SaveModel saveModel = SaveModel.CreateStarterSave();
            _saveSystem.Save(saveModel);
        }

        protected override void DoStart()
        {
            // Offline users, or users with no recorded server save time, never load; a missing
            // local save is replaced by the starter save.
            if (_userModel.data_saved_time <= 0 || _userModel.isOffline)
            {
                if (!_saveSystem.IsLocalSaveAvailable())
                {
                    CreateStartSave();
                }

                Complete();
            }
            else
            {
                // Any load error is tolerated while a local save still exists, and the task
                // completes anyway.
                _saveSystem.Load((saveModel) => { Complete(); }, (error) =>
                {
                    if (!_saveSystem.IsLocalSaveAvailable())
                    {
                        // A "JSON" error starts over from the starter save instead of asking the
                        // server.
                        if (error == "JSON")
                        {
                            CreateStartSave();
                            Complete();
                        }
                        else
                        {
                            _saveSystem.ServerLoad((serverSaveModel) => { Complete(); },
                                (errorCode) =>
                                {
                                    // Only a failed game-data download falls back to the starter
                                    // save; any other server error publishes a connection
                                    // LoginErrorEvent and leaves the task incomplete.
                                    if (errorCode == ErrorCodes.ErrorDownloadingGameData)
                                    {
                                        CreateStartSave();
                                        Complete();
                                    }
                                    else
                                    {
                                        LoginErrorEvent evt = new LoginErrorEvent(2,
                                            ErrorCodes.ConnectionError);
                                        Debug.LogError("errorCode: " + evt.errorCode + ", userId: " + _userModel.Id);
                                        _messageBus.Notify<LoginErrorEvent>(evt);
                                    }
                                });
                        }
                    }
                    else
                    {
                        Complete();
                    }
                });
            }
        }
    }
}
