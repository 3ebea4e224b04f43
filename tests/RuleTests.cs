/*
 * Checks game rules directly rather than through play: the launcher's meteor mix and spawn time,
 * the power-up shuffle, how a meteor answers each tag, music channels and mixer snapshots, best
 * score and best time records, rebuilt web links and the scene transition. Private state is read
 * through the shared Field helper or reflection. The game is driven with the same Do commands as
 * in the play tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class RuleTests : GameTest
    {
        [Fact]
        public void LauncherListFollowsThePercentagesAndLevelUpsShortenTheSpawnTimeDownToItsFloor()
        {
            StartGame();
            var launcher = Find<Launcher>();
            // _meteorList holds 20 entries: 8 small, 8 medium and 4 large.
            var list = Field<List<MeteorType>>(launcher, "_meteorList");
            Assert.Equal(new[] { 8, 8, 4 }, new[] { MeteorType.Small, MeteorType.Medium, MeteorType.Large }.Select(t => list.Count(m => m == t)).ToArray());
            // One level-up takes the spawn time to 2.9. Forty more must bring it to a floor, which
            // the range puts between 0.39 and 0.5 rather than at zero.
            EventManager.instance.LevelIncrease();
            Assert.Equal(2.9f, launcher._timeBetweenSpawn, 4);
            for (int i = 0; i < 40; i++) EventManager.instance.LevelIncrease();
            Assert.InRange(launcher._timeBetweenSpawn, 0.39f, 0.5f);
        }

        [Fact]
        public void PowerUpListIsShuffledAndReshuffledAfterAFullPass()
        {
            Start();
            Do("wait 1");
            var manager = Find<PowerUpManager>();
            // Copied, so later shuffles cannot change this snapshot before the comparison.
            var first = Field<List<PowerUp>>(manager, "_powerUpList").ToList();
            Do("click StartButton", "wait 3", "press 2.3 -2.7", "release 2.3 -2.7", "wait 0.6");
            // Sixteen more drags run through the list until it is reshuffled; the new order
            // differs, but it holds the same items: 6 each of three types and 2 Telepathy.
            for (int i = 0; i < 16; i++) { Drag(-2.5f, 4.5f); Do("wait 0.6"); }
            var after = Field<List<PowerUp>>(manager, "_powerUpList");
            Assert.NotEqual(first, after);
            Assert.Equal(first.OrderBy(p => p), after.OrderBy(p => p));
            Assert.Equal(new[] { 6, 6, 6, 2 }, new[] { PowerUp.Strength, PowerUp.Telekinesis, PowerUp.ForceField, PowerUp.Telepathy }.Select(t => after.Count(p => p == t)).ToArray());

            // A list of three can be shuffled into each of its six orders.
            var shuffle = typeof(PowerUpManager).GetMethod("ShuffleList", BindingFlags.Instance | BindingFlags.NonPublic);
            var three = new[] { PowerUp.Strength, PowerUp.Telekinesis, PowerUp.ForceField };
            // ShuffleList is private, so it is called by reflection 100 times. Each result is
            // joined into a string so Distinct can count orders, and all 3! = 6 must appear.
            Assert.Equal(6, Enumerable.Range(0, 100).Select(i => string.Join(",", (List<PowerUp>)shuffle.Invoke(manager, new object[] { three.ToList() }))).Distinct().Count());
        }

        /// <summary>
        /// Each case places a still object with the given tag and a 0.3 radius collider at (0, 1),
        /// in the path of a large meteor falling from (0, 2.6). After 2.2 s it checks medium
        /// meteors made, score text and the meteor's tag, with an empty string meaning the meteor
        /// is gone. Telepathy scores the large meteor's 4 points without a split.
        /// </summary>
        [Theory]
        [InlineData("PowerUp_Strength", 2, 0, "")]
        [InlineData("Untagged", 2, 0, "")]
        [InlineData("Meteor_Deflected", 2, 0, "")]
        [InlineData("PowerUp_Telepathy", 0, 4, "")]
        [InlineData("PowerUp_ForceField", 0, 0, "Meteor_Deflected")]
        [InlineData("Earth", 0, 0, "")]
        [InlineData("Alien", 0, 0, "")]
        [InlineData("Meteor", 0, 0, "Meteor")]
        public void MeteorRefActsByTheTagOfWhatItMeets(string tag, int splits, int score, string goesOnAs)
        {
            StartGame();
            ClearSky();
            var thing = new GameObject(tag);
            thing.tag = tag;
            thing.transform.position = new Vector3(0, 1, 0);
            thing.AddComponent<CircleCollider2D>().radius = 0.3f;
            var meteor = Launch("LargeMeteor", new Vector3(0, 2.6f, 0), new Vector3(0, -4, 0));
            Do("wait 2.2");
            Assert.Equal(splits, ActiveMeteors.Count(m => m.name == "MediumMeteor(Clone)"));
            Assert.Equal(score.ToString(), Named("ScoreManagerScoreText").GetComponent<Text>().text);
            Assert.Equal(goesOnAs, meteor.gameObject.activeSelf ? meteor.tag : "");
        }

        [Fact]
        public void MusicSwapsChannelsOnlyForANewTrackAndTheSnapshotIsRecorded()
        {
            Start();
            Do("wait 1");
            var audio = AudioManager.instance;
            audio.PlayMusic(audio._musicSourceB.clip, 0.5f);
            Do("wait 1");
            Assert.True(audio._musicSourceB.isPlaying);
            // Asking for the clip already on channel B keeps it there and logs it once; a
            // different clip moves to channel A and stops B.
            Assert.Equal(1, Count("[audio] MusicSourceB"));
            audio.PlayMusic(new AudioClip { name = "Other" }, 0.5f);
            Do("wait 1");
            Assert.Contains("[audio] MusicSourceA: Other", Said);
            Assert.False(audio._musicSourceB.isPlaying);
            // The snapshot is recorded at once, before the 0.1 s transition has run.
            audio.TransToSnapshot(AudioSnapshot.Explosion, 0.1f);
            Assert.Equal(AudioSnapshot.Explosion, audio.CurrentSnapshot);
            Assert.Contains("[mixer] Explosion", Said);
        }

        [Theory]
        [InlineData(6, true)]
        [InlineData(5, false)]
        public void ResultsShowANewBestOnlyForAScoreAboveTheBest(int score, bool newBest)
        {
            Start();
            Do("wait 1");
            // Best is 5: a score of 6 shows new-best results, saves 6 and shows 5 as the previous
            // best, while a tie of 5 shows standard results and leaves 5.
            PlayerPrefs.SetInt("BestScore", 5);
            PlayerPrefs.SetInt("CurrentScore", score);
            Find<ResultsSceneCtrl>().StartResults();
            Do("wait 1.5");
            Assert.Equal(newBest, Named("NewBestResults").activeSelf);
            Assert.Equal(!newBest, Named("StandardResults").activeSelf);
            Assert.Equal(newBest ? 6 : 5, PlayerPrefs.GetInt("BestScore"));
            if (newBest) Assert.Equal("5", Named("PreviousBestText").GetComponent<Text>().text);
        }

        [Fact]
        public void SaveTimeKeepsTheBestTimeUntilItIsBeaten()
        {
            StartGame();
            // A best time of 100 survives a round of about 40 s; lowered to 1, it is replaced by
            // the current time, so a longer time counts as better.
            PlayerPrefs.SetFloat("BestTime", 100f);
            Do("wait 40");
            Assert.Equal(100f, PlayerPrefs.GetFloat("BestTime"));
            PlayerPrefs.SetFloat("BestTime", 1f);
            Do("click PlayBtn", "wait 2", "press 2.3 -2.7", "release 2.3 -2.7", "wait 40");
            Assert.Equal(PlayerPrefs.GetFloat("CurrentTime"), PlayerPrefs.GetFloat("BestTime"));
            Assert.True(PlayerPrefs.GetFloat("BestTime") > 1f);
        }

        /// <summary>
        /// Addresses arrive without the colon and slashes after the scheme; https and http are
        /// restored, and anything else opens as Not_A_Link.
        /// </summary>
        [Theory]
        [InlineData("httpswww.example.com", "https://www.example.com")]
        [InlineData("httpwww.example.com", "http://www.example.com")]
        [InlineData("mailto:someone", "Not_A_Link")]
        public void StorePageWebLinksAreRebuiltBeforeOpening(string address, string opened)
        {
            Start();
            Do("wait 3", "click StoreButton", "link HtmlPageObject weblink://open?address=" + address, "wait 0.5", "type InputField 1990", "click OkButton");
            Assert.Contains("[url] " + opened, Said);
        }

        [Fact]
        public void SceneTransitionChangesTheStateOnlyOnceTheHiderIsOpaque()
        {
            Start();
            Do("wait 1");
            var hider = Named("ScreenHider");
            Find<SceneTransition>().Transition(GameState.GameIdle);
            // The hider starts at x 0. At 0.4 s it is partly opaque and the state has not changed;
            // by 0.55 s the state is GameIdle, and 0.5 s later the hider sits at x -20.
            Assert.Equal(0f, hider.transform.position.x);
            Do("wait 0.4");
            Assert.Equal(GameState.SplashStart, State);
            Assert.InRange(hider.GetComponent<SpriteRenderer>().color.a, 0.5f, 0.99f);
            Do("wait 0.15");
            Assert.Equal(GameState.GameIdle, State);
            Do("wait 0.5");
            Assert.Equal(-20f, hider.transform.position.x);
        }
    }
}
