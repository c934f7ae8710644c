/*
 * Boots the game, changes its model, restarts on the same data folder and checks what the new boot
 * loaded back. GameBoot's dataPath links the two starts: the first run writes there, by quitting,
 * by an explicit Save or by planting a broken file, and the second GameBoot reads from it. The
 * middle test also uploads an edited copy of the local save.json to the game server, so the
 * restart must choose between two saves. Money is checked with ranges because the farm earns
 * offline between save and load.
 */
using System.IO;
using GameServerStandIn;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using zaltanix.corebase.user;
using zaltanix.idlechoco;

namespace Tests
{
    /// <summary>
    /// Save and load.
    /// </summary>
    public class SaveLoadTests
    {
        [Fact]
        public void AGameSavedOnQuitLoadsBackEqual()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            game.model.currentMoney = 5000;
            FarmModel farm = game.gameController.farmSystem.GetModel(0);
            farm.dynamicModel.level = 2;
            farm.dynamicModel.cropLevels[0] = 3;
            farm.researches[1].level = 4;
            string researchId = farm.researches[1].templateId;
            string questId = game.model.currentLocalQuest.id;

            // Quitting is the only save step in this test. The GameBoot that follows reuses the
            // same dataPath and so starts from what the quit wrote.
            Application.Quit();
            game = new GameBoot(game.dataPath);

            Assert.InRange(game.model.currentMoney, 5000, 5100); // plus the offline earnings of the seconds between
            // Assert.Single also proves that loading did not add a second farm beside the saved
            // one.
            FarmModel loaded = Assert.Single(game.gameController.farmSystem.modelManager.models);
            Assert.Equal(2, loaded.dynamicModel.level);
            Assert.Equal(3, loaded.dynamicModel.cropLevels[0]);
            // The research is found by its templateId rather than by index 1, so the check does
            // not rely on the loaded list keeping its order.
            Assert.Equal(4, loaded.researches.Find(r => r.templateId == researchId).level);
            Assert.Equal(questId, game.model.currentLocalQuest.id);
            Assert.NotNull(game.model.currentQuest);
        }

        /// <summary>
        /// The server's save is changed behind the game's back; the next start picks the better one.
        /// </summary>
        [Theory]
        [InlineData(7, 2, 0, 0, 0, true)]    // more seeds on the server
        [InlineData(2, 7, 5, 0, 0, false)]   // more seeds locally beat a higher remote level
        [InlineData(2, 2, 3, 1, 0, true)]    // equal seeds: the higher farm level
        [InlineData(2, 2, 1, 1, -100, false)] // a full tie: the newer local save
        public void TheBetterOfTheRemoteAndLocalSaveIsLoaded(double remoteSeeds, double localSeeds, int remoteLevel,
            int localLevel, int remoteAge, bool remoteWins)
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            game.model.infinitySeeds = localSeeds;
            game.model.currentMoney = 111;
            game.gameController.farmSystem.GetModel(0).dynamicModel.level = localLevel;
            // Saving first puts save.json on disk, which is then read back as the base for the
            // remote copy.
            game.Resolve<SaveSystem>().Save();

            JObject remote = JObject.Parse(File.ReadAllText(Path.Combine(game.dataPath, "save.json")));
            remote["infinitySeeds"] = remoteSeeds;
            remote["money"] = 999;
            remote["farms"][0]["level"] = remoteLevel;
            // remoteAge shifts the remote timestamp. In the last case -100 makes the remote save
            // older, so with seeds and level tied the local save is newer and wins.
            remote["timestamp"] = (int)remote["timestamp"] + remoteAge;
            UserModel user = game.container.ResolveId<UserModel>(GameInstaller.LOCAL_PLAYER);
            // Uploads the edited JSON under the local player's user id, so the next boot finds a
            // server save for the same user.
            GameServer.Call("save_upload", new JObject { ["id_user"] = user.id_user, ["data"] = remote.ToString() }.ToString());

            // The new boot loads from the same folder and the server. The money windows checked
            // below, 999 to 1999 for the remote save and 111 to 998 for the local one, do not
            // overlap, so money alone tells which save was taken.
            game = new GameBoot(game.dataPath);

            // Worked case two: the remote has 2 seeds, the local has 7 and the remote level is 5.
            // The local save has more seeds, so it wins despite the higher remote level, and 7
            // seeds with level 0 are expected.
            Assert.Equal(remoteWins ? remoteSeeds : localSeeds, game.model.infinitySeeds);
            // The loaded farm earns offline for the seconds between save and load.
            Assert.InRange(game.model.currentMoney, remoteWins ? 999 : 111, remoteWins ? 1999 : 998);
            Assert.Equal(remoteWins ? remoteLevel : localLevel, game.gameController.farmSystem.GetModel(0).dynamicModel.level);
        }

        [Fact]
        public void AnUnreadableLocalSaveWithNoServerSaveStartsFromANewSave()
        {
            // A fresh folder named with a GUID in "N" format (32 hex digits, no dashes), so no
            // earlier run's save or settings are found.
            string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            // Writes text that cannot parse as JSON in place of the save.
            File.WriteAllText(Path.Combine(dataPath, "save.json"), "this is {not json");

            GameBoot game = new GameBoot(dataPath);

            SaveModel starter = SaveModel.CreateStarterSave();
            // The starter save's money plus up to 5 earned during the start.
            Assert.InRange(game.model.currentMoney, starter.money, starter.money + 5);
            Assert.Single(game.gameController.farmSystem.modelManager.models);
            // The boot is expected to leave a readable local save behind rather than the broken
            // file.
            Assert.NotNull(game.Resolve<SaveSystem>().LoadLocalSave());
        }
    }
}
