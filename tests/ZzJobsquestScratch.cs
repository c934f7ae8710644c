using System;
using System.Linq;
using Xunit;
using UnityEngine;
using zaltanix.idlechoco;
using Xunit.Abstractions;

namespace Tests
{
    public class ZzJobsquestScratch
    {
        private readonly ITestOutputHelper _out;
        public ZzJobsquestScratch(ITestOutputHelper o) { _out = o; }

        [Fact]
        public void Scratch()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            GameController controller = game.gameController;
            controller.DoPrestige(40, false);
            for (int i = 0; i < 26; i++)
            {
                var galaxy = UnityEngine.Object.FindObjectsOfType<UIPooledParticle>().Where(p => p.name == "FX_Galaxy").ToList();
                var screen = game.Menu<PrestigeLoadingScreen>();
                _out.WriteLine(i * 0.5f + "s enabled=" + controller.isEnabled + " screen=" + screen.isVisible + " total=" + screen.totalSeedsLabel.text + "(" + screen.totalSeedsLabel.gameObject.activeSelf + ") earned=" + screen.seedsEarnedLabel.text
                  + " galaxy=" + string.Join(",", galaxy.Select(g => g.gameObject.activeInHierarchy + "/" + g.effect.isPlaying))
                  + " tut=" + controller.endPrestigeTutorial.isRunning + " bg=" + screen.background.color);
                game.Frames(0.5f);
            }
        }
    }
}
