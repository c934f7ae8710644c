/*
 * Tests the staff that CharacterSystem places on farm 0: their counts and spots at start, the
 * bakers' work and movement over time, and how premium researches and a farm reset change the
 * staff. Characters are found by filtering CharacterSystem.characters on their farmModel. The
 * farm's own lists (farmers, chefs, mayor, premiumScientist) are checked against those characters.
 */
using System.Linq;
using Xunit;
using zaltanix.idlechoco;

namespace Tests
{
    /// <summary>
    /// The farm staff on the map.
    /// </summary>
    public class StaffTests
    {
        [Fact]
        public void FarmZeroStartsWithItsStaffAtTheirSpotsAndTheBakersMoveOnToWork()
        {
            GameBoot game = new GameBoot();
            FarmModel farm = game.gameController.farmSystem.GetModel(0);
            CharacterController[] staff = game.Resolve<CharacterSystem>().characters.Where(c => c.farmModel == farm).ToArray();

            // Farm 0 starts with two farmers and one mayor, and that mayor is the same object the
            // farm holds.
            Assert.Equal(2, staff.Count(c => c.type == CharacterController.eType.FARMER));
            Assert.Single(staff, c => c.type == CharacterController.eType.MAYOR);
            Assert.Same(farm.mayor, staff.Single(c => c.type == CharacterController.eType.MAYOR));
            // Each character stands on its spot: CharacterSystem moves the character itself.
            foreach (CharacterController character in staff)
            {
                Assert.Same(character.transform, character.cachedTransform);
            }
            foreach (CharacterController baker in farm.farmers)
            {
                Assert.Equal(baker.targetSpot.position, baker.transform.position);
                // A farm that does not grow by itself starts its bakers standing.
                Assert.Equal(CharacterController.eAction.Idle, baker.currentAction);
            }

            // Bakers work, rest and run between free spots.
            UnityEngine.Random.InitState(1);
            // Random was seeded with 1, so the bakers' choices repeat on each run. Their start
            // positions are recorded here to detect movement.
            UnityEngine.Vector3[] start = farm.farmers.Select(b => b.transform.position).ToArray();
            bool worked = false, moved = false;
            // Runs up to 120 half-second steps, 60 s of game time, and stops as soon as both work
            // and movement have been seen.
            for (int i = 0; i < 120 && !(worked && moved); i++)
            {
                game.Frames(0.5f);
                worked |= farm.farmers.Any(b => b.currentAction == CharacterController.eAction.Work1
                    || b.currentAction == CharacterController.eAction.Work2 || b.currentAction == CharacterController.eAction.Work3);
                // The index j pairs each baker with its recorded start; a shift of more than 0.01
                // units counts as moved.
                moved |= farm.farmers.Where((b, j) => (b.transform.position - start[j]).magnitude > 0.01f).Any();
            }
            Assert.True(worked);
            Assert.True(moved);
        }

        [Fact]
        public void APremiumPurchaseRebuildsTheBakersAndChefsAndResetFarmLeavesNoStaff()
        {
            GameBoot game = new GameBoot();
            CharacterSystem characterSystem = game.Resolve<CharacterSystem>();
            FarmModel farm = game.gameController.farmSystem.GetModel(0);
            foreach (string id in new[] { "BAKER_DOMINIC", "CHEF_1", "CHEF_2", "SCIENTIFIC" })
            {
                // Gives level 1 to four premium researches, which RefreshPremiumCharacters then
                // turns into staff.
                game.gameController.gameDynamicModel.premiumResearches[id] = new ResearchDynamicModel { templateId = id, level = 1 };
            }

            characterSystem.RefreshPremiumCharacters(farm);
            // Three bakers, two chefs and a scientist are expected after the refresh.
            Assert.Equal(3, farm.farmers.Count);
            Assert.Equal(2, farm.chefs.Count);
            Assert.NotNull(farm.premiumScientist);
            // No two bakers share a target spot, because the count of distinct spots equals the
            // number of bakers.
            Assert.Equal(farm.farmers.Select(b => b.targetSpot).Distinct().Count(), farm.farmers.Count);

            // Captured before the reset, which removes these characters from
            // CharacterSystem.characters.
            CharacterController[] removed = characterSystem.characters.Where(c => c.farmModel == farm).ToArray();
            game.gameController.farmSystem.ResetFarm(farm);
            Assert.DoesNotContain(characterSystem.characters, c => c.farmModel == farm);
            // The removed characters' objects are deactivated rather than left visible.
            Assert.All(removed, c => Assert.False(c.gameObject.activeSelf));
        }
    }
}
