/*
 * Follows quests, challenges and a cash achievement through the running game. Tapping a farm's
 * belt raises quest progress, and the quest sign, the info widget and the quest popup respond.
 * Claiming replaces the current quest, pays gems, and is kept for the next boot on the same data
 * path. The challenge test writes its own save with four farms, marks every default quest done,
 * and sets plant counts from the challenge's goal values. The achievement test reads the Play
 * Games state written to playgames.json.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Frameworks.Quests.Warehouses;
using zaltanix.idlechoco;

namespace Tests
{
    /// <summary>
    /// Quests, challenges and achievements.
    /// </summary>
    public class QuestsTests
    {
        [Fact]
        public void AFarmPlantsQuestFollowsThePlantsAndCompletesAtItsGoal()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            Quest quest = game.model.currentQuest;
            // The quest set at start is the first in the default group.
            Assert.Equal(game.Resolve<QuestsGroupsWarehouse>().Find("DEFAULT_QUEST").Data.quests[0], quest.Id);
            double goal = quest.Template.local_goal_values[0];
            FarmModel farm = game.gameController.farmSystem.GetModel(0);
            MainMenu mainMenu = game.Menu<MainMenu>();
            QuestSign sign = UnityEngine.Object.FindObjectOfType<QuestSign>();

            // Two below the goal; a belt tap adds one, so progress reads goal − 1 and the sign
            // stays pending.
            farm.plants = goal - 2;
            game.Tap("Belt0");
            Assert.Equal(goal - 1, game.model.currentLocalQuest.progressValue);
            Assert.True(sign.pendingSign.activeSelf);

            // The widget is hidden first, so the next check shows that reaching the goal is what
            // opened it.
            mainMenu.questInfoWidget.HideNow();
            game.Tap("Belt0");
            Assert.Equal(goal, game.model.currentLocalQuest.progressValue);
            Assert.True(sign.completedSign.activeSelf && !sign.pendingSign.activeSelf);
            Assert.True(mainMenu.questInfoWidget.gameObject.activeSelf);

            // The widget shows once, on the crossing, not again on a refresh; progress never falls back.
            mainMenu.questInfoWidget.HideNow();
            mainMenu.RefreshQuestButton();
            // A tap past the goal, then a drop to zero plants: progress moves to goal + 1 and
            // stays there through a second of frames.
            game.Tap("Belt0");
            farm.plants = 0;
            game.Frames(1f);
            Assert.False(mainMenu.questInfoWidget.gameObject.activeSelf);
            Assert.Equal(goal + 1, game.model.currentLocalQuest.progressValue);
        }

        [Fact]
        public void ACompletedQuestClaimedThroughThePopupGivesItsRewardAndTheNextQuestForGood()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            Quest quest = game.model.currentQuest;
            QuestPopup popup = game.Menu<QuestPopup>();
            game.Tap("QuestSign");
            // Before completion only the disabled claim button shows, and the claim handler leaves
            // the popup open and the quest unchanged.
            Assert.True(popup.disabledClaimButton.gameObject.activeSelf && !popup.claimButton.gameObject.activeSelf);
            game.Click("QuestPopup", "OnClaimButtonClick");
            Assert.True(popup.isVisible);
            Assert.Same(quest, game.model.currentQuest);

            popup.Hide();
            // One below the goal, so a single tap completes the quest.
            game.gameController.farmSystem.GetModel(0).plants = quest.Template.local_goal_values[0] - 1;
            game.Tap("Belt0");
            game.Tap("QuestSign");
            Assert.Equal("Completed", popup.stateLabel.text);
            game.Click("QuestPopup", "OnClaimButtonClick");
            Assert.False(popup.isVisible);
            // The gems label reflects the quest's reward, and the next quest in the group takes
            // over the sign.
            Assert.Equal("55", game.Menu<MainMenu>().gemsLabel.text);
            Assert.Equal("QUEST_MONEY_SECOND_1", game.model.currentQuest.Id);
            Assert.True(UnityEngine.Object.FindObjectOfType<QuestSign>().pendingSign.activeSelf);

            // A second boot on the same data no longer lists the claimed quest in the default
            // group.
            GameBoot second = new GameBoot(game.dataPath).CloseStartupPopups();
            Assert.DoesNotContain(quest.Id, second.Resolve<QuestsGroupsWarehouse>().Find("DEFAULT_QUEST").Data.quests);
        }

        [Fact]
        public void WithNoQuestLeftAChallengeOfTheExactFarmLevelsIsSetAndCompletesWithEveryFarmsPlants()
        {
            // A fresh temporary directory keeps this save apart from every other run.
            string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            SaveModel save = SaveModel.CreateStarterSave();
            // Four level-0 farms whose crop holds the challenges' plants.
            save.farms[0].cropLevels = new[] { 4 };
            // All four entries refer to the same farm object with the crop set above; serialising
            // writes four copies.
            save.farms = Enumerable.Range(0, 4).Select(i => save.farms[0]).ToArray();
            Directory.CreateDirectory(dataPath);
            File.WriteAllText(Path.Combine(dataPath, "save.json"), JsonConvert.SerializeObject(save));
            GameBoot game = new GameBoot(dataPath).CloseStartupPopups();
            GameController controller = game.gameController;
            // Marking every default quest as completed and claimed leaves no quest to pick, so
            // only a challenge can be set.
            foreach (Quest quest in game.Resolve<QuestsGroupsWarehouse>().Find("DEFAULT_QUEST").Quests.Values)
            {
                quest.IsCompleted = true;
                quest.IsClaimed = true;
            }

            // A farm one level off matches no challenge.
            controller.farmSystem.GetModel(2).dynamicModel.level = 1;
            // With one farm at level 1, no challenge matches, so both current slots stay null.
            controller.SetNewQuest();
            Assert.Null(game.model.currentQuest);
            Assert.Null(game.model.currentChallenge);

            controller.farmSystem.GetModel(2).dynamicModel.level = 0;
            controller.SetNewChallenge();
            Quest challenge = game.model.currentChallenge;
            Assert.Equal("CHALLENGE_1", challenge.Id);
            game.Click("MainMenu", "OnQuestButtonClick");
            ChallengesPopup popup = game.Menu<ChallengesPopup>();
            // Label index 3 belongs to the fourth farm and shows its level and its plants against
            // its goal.
            Assert.Equal("Watermelon Farm: level 0, plants 10/1.000", popup.farmLabels[3].text);

            FarmModel[] farms = controller.farmSystem.modelManager.models.ToArray();
            // Farm i's plants goal sits at index 2i + 1; only the first three farms reach theirs
            // here.
            for (int i = 0; i < farms.Length - 1; i++)
            {
                farms[i].plants = challenge.Template.local_goal_values[i * 2 + 1];
            }
            game.Frames(0.5f);
            // While the last farm falls short, no challenge progress is recorded.
            Assert.Empty(game.model.currentLocalChallenges);

            // Index 7 = 2 × 3 + 1 is the fourth farm's plants goal, so now every farm meets its
            // goal.
            farms[3].plants = challenge.Template.local_goal_values[7];
            game.Frames(0.5f);
            // Completion stores progress 1 under the challenge's group id and clears the current
            // challenge.
            Assert.Equal(1, game.model.currentLocalChallenges[challenge.Template.group_id].progressValue);
            Assert.Null(game.model.currentChallenge);
            Assert.True(popup.noChallengeLabel.gameObject.activeSelf && !popup.farmLabels[0].gameObject.activeSelf);
            Assert.True(game.Menu<ChallengeNotificationMenu>().isVisible);
            Assert.Equal("Challenge tier 1 completed!", game.Menu<ChallengeNotificationMenu>().messageLabel.text);
        }

        [Fact]
        public void ACashAchievementUnlocksForTheSignedInPlayerWhenMoneyCrossesItsThreshold()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            // Signs in first, so the achievement is recorded for a signed-in player.
            game.Click("MainMenu", "OnGooglePlayButtonClick");
            // One cent below the first threshold; a second of income carries the money over it.
            game.model.currentMoney = FarmSystem.achievement_cash_money[0] - 0.01;
            game.Frames(1f);

            JObject kept = JObject.Parse(File.ReadAllText(Path.Combine(game.dataPath, "playgames.json")));
            Assert.True((bool)kept["achievements"]["CASH_MONEY_1"]["unlocked"]);
            // The second tier's threshold is not crossed, so the file has no entry for it.
            Assert.Null(kept["achievements"]["CASH_MONEY_2"]);
        }
    }
}
