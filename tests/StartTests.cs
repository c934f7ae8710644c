/*
 * Checks that a full boot completes the kernel and each of its startup tasks and shows the main
 * menu, and that money rises over ten seconds of game time.
 */
using System.Linq;
using Xunit;
using zaltanix.idlechoco;
using zaltanix.kernel;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void BootRunsEveryStartupTaskShowsTheMainMenuAndEarns()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();

            Kernel kernel = game.Resolve<Kernel>();
            Assert.True(kernel.isCompleted);
            Assert.All(kernel.startupTasks, task => Assert.True(task.isCompleted));
            Assert.True(game.Menu<MainMenu>().isVisible);

            double money = game.model.currentMoney;
            game.Frames(10f);
            Assert.True(game.model.currentMoney > money);
        }
    }
}
