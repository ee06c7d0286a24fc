using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start itself: as the README runs it the anti-tamper check refuses; behind the check the
    /// game scene runs and ticks.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void TheStartShowsTheCheckRefusalAndQuitsAfterFiveSecondsWithoutLoadingTheGame()
        {
            PlayerLoop.PrefsPath = GameTest.NewPrefsPath();
            PlayerLoop.Reset();
            GameTest.ListenToLogs();
            Scenes.Register();
            bool gameBuilt = false;
            PlayerLoop.RegisterScene(Scenes.GameScene, () => { gameBuilt = true; Scenes.Game(); });

            PlayerLoop.LoadScene(Scenes.LogoScene);

            float warnedAt = -1f;
            // At most 30 s of game time, at 30 frames a second.
            for (int frame = 0; frame < 900 && !PlayerLoop.Quit; frame++)
            {
                PlayerLoop.Step();
                if (warnedAt < 0f && HackCheck.Instance != null && HackCheck.Instance.warnText.activeInHierarchy)
                {
                    warnedAt = Time.time;
                }
            }

            Assert.True(warnedAt >= 0f, "HackCheck never showed its warning.");
            Assert.True(PlayerLoop.Quit, "The program did not quit on its own.");
            float shown = Time.time - warnedAt;
            Assert.InRange(shown, 4.9f, 5.5f);
            Assert.False(HackCheck.Instance.CanPlay());
            Assert.False(gameBuilt, "The game scene was loaded.");
            Assert.Null(GameObject.Find("GameMaster"));
        }

        [Fact]
        public void BehindTheCheckTheGameRunsTenSecondsWithResourcesTickingAndNothingLoggedAsError()
        {
            GameTest.Start();
            const string foodLabel = "Canvas/TopPanel/Resources/food";
            Assert.Equal("60", GameTest.Read(foodLabel));

            // The starting village has nobody, so a tick changes no stock. Two citizens put to
            // farming, as the population panel's buttons do, feed themselves and 0.4 food a second
            // more: (2 farmers x (1 + 0.2 efficiency)) - 2 eaten.
            DataStore.Instance.NewUnemployed(2);
            DataStore.Instance.OccupyUnemploy("farmers", 2);
            PlayerLoop.Step();
            Assert.Equal(0.4f, (float)DataStore.Instance.NetResources["food"], 3);

            PlayerLoop.StepSeconds(10f);

            Assert.InRange((int)DataStore.Instance.OnLine, 9, 11);
            Assert.InRange((float)DataStore.Instance.Resources["food"], 63.5f, 64.5f);
            Assert.Equal("64", GameTest.Read(foodLabel));
            Assert.Empty(GameTest.Errors());
        }
    }
}
