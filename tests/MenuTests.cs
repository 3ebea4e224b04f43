/*
 * Checks the results and pause menus through the booted scene: playing again from the results,
 * resetting the best score, pausing and resuming, restarting or returning to the main menu from
 * pause, and the press effect on the pause menu labels. Each test reaches the screen by playing or
 * starting a game, then clicks buttons or calls methods by name and checks the game state and
 * interface.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests : GameTest
    {
        /// <summary>A game played to its end, with the results on screen.</summary>
        void PlayToResults()
        {
            // A large meteor scored, then forty seconds left alone, ends the game and shows the
            // results.
            StartGame();
            EventManager.instance.Score("LargeMeteor");
            Do("wait 40");
            Assert.True(Named("ResultsUI").GetComponent<Canvas>().enabled);
        }

        [Fact]
        public void PlayAgainResetsScoreAndTimerFadesTheTransitionAndBringsTheTutorial()
        {
            PlayToResults();
            var hider = Named("ScreenHider").GetComponent<SpriteRenderer>();
            // After 0.3 seconds the score and timer are back to 0, the results are hidden and the
            // screen hider is partway through its fade.
            Do("click PlayBtn", "wait 0.3");
            Assert.Equal("0", Named("ScoreManagerScoreText").GetComponent<Text>().text);
            Assert.Equal(0f, Find<GameTimer>().TimeNum);
            Assert.InRange(hider.color.a, 0.3f, 0.9f);
            Assert.False(Named("ResultsUI").GetComponent<Canvas>().enabled);
            Do("wait 0.5");
            Assert.Equal(GameState.TutorialStart, State);
            // About a second after Play the tutorial is running, the hider is parked off screen at
            // x -20 and the front power-up can be touched again.
            Do("wait 0.5");
            Assert.Equal(-20f, hider.transform.position.x);
            Assert.True(Front.GetComponent<PowerUpClass>()._touchable);
        }

        [Fact]
        public void ResetBestStoresAndShowsZero()
        {
            PlayToResults();
            // "call" runs the named method on the named object, here the results screen's reset of
            // the best.
            Do("call ResultsSceneCtrl ResetBest");
            Assert.Equal(0, PlayerPrefs.GetInt("BestScore"));
            Assert.Equal(0, PlayerPrefs.GetInt("PreviousBest"));
            Assert.Equal(0f, PlayerPrefs.GetFloat("BestTime"));
            Assert.Equal("0", Named("NewBestScoreText").GetComponent<Text>().text);
            Assert.Equal("0", Named("PreviousBestText").GetComponent<Text>().text);
            Assert.Equal("0", Named("BestScoreText").GetComponent<Text>().text);
        }

        [Fact]
        public void PauseStopsTimeSlidesTheMenuInLowersTheMusicAndStopsTouchThenResumes()
        {
            StartGame();
            float time = Time.time;
            // With the time scale at 0, Time.time does not move over the half-second wait, the
            // pause menu has slid to the centre and the mixer has switched to the paused snapshot.
            Do("click PauseButton", "wait 0.5");
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(time, Time.time);
            Assert.True(Named("PauseScreen").GetComponent<Canvas>().enabled);
            Assert.Equal(Vector2.up * 0, ((RectTransform)Named("PauseMenuTrans").transform).anchoredPosition);
            Assert.Contains("[mixer] Paused", Said);
            Assert.True(GameObject.Find("PlayButton") != null);
            var front = Front;
            // A drag while paused does not activate the front power-up; after resuming the same
            // drag does.
            Do("press 2.3 -2.7", "move 0 0", "release 0 0");
            Assert.False(front.GetComponent<PowerUpClass>()._active);

            Do("click ResumeButton", "wait 0.5");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Named("PauseScreen").GetComponent<Canvas>().enabled);
            Assert.Contains("[mixer] Normal", Said);
            Assert.True(GameObject.Find("PauseButton") != null);
            Do("press 2.3 -2.7", "move 0 0", "release 0 0");
            Assert.True(front.GetComponent<PowerUpClass>()._active);
        }

        [Fact]
        public void RestartFromPauseQuitsTheGameAndRestartsIntoTheTutorial()
        {
            StartGame();
            // Restart sets the time scale back to 1 at once and leaves no meteor moving; 0.6
            // seconds later the tutorial is running again.
            Do("wait 4", "click PauseButton", "wait 0.4", "click RestartButton");
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain(ActiveMeteors, m => m.State == MeteorRef.MeteorState.Moving);
            Do("wait 0.6");
            Assert.Equal(GameState.TutorialStart, State);
            Assert.False(Named("PauseScreen").GetComponent<Canvas>().enabled);
            Do("wait 1", "press 2.3 -2.7", "release 2.3 -2.7");
            Assert.Equal(GameState.GameStart, State);
        }

        [Fact]
        public void MainMenuFromPauseQuitsAndTheSplashComesStraightIn()
        {
            StartGame();
            // Leaving from pause brings the splash straight in, so the splash music has now been
            // logged twice, once at boot and once on return.
            Do("wait 1", "click PauseButton", "wait 0.4", "click MainMenuButton", "wait 0.6");
            Assert.Equal(GameState.SplashStraightIn, State);
            Assert.Equal(2, Count("[audio] MusicSourceB: SplashMusic"));
            Do("wait 1");
            Assert.True(GameObject.Find("StartButton") != null);
            Assert.False(GameObject.Find("PauseButton") != null);
            Do("click StartButton", "wait 1");
            Assert.Equal(GameState.TutorialStart, State);
        }

        [Fact]
        public void PauseMenuLabelsMoveDownThreeOnPressAndBackUp()
        {
            StartGame();
            // For each pause label, its Down method lowers the text by 3 units and its Up method
            // brings it back.
            foreach (var label in new[] { "Resume", "Restart", "MainMenu" })
            {
                var text = (RectTransform)Named(label + "Text").transform;
                float y = text.anchoredPosition.y;
                Do("call PauseManager " + label + "Down");
                Assert.Equal(y - 3, text.anchoredPosition.y);
                Do("call PauseManager " + label + "Up");
                Assert.Equal(y, text.anchoredPosition.y);
            }
        }
    }
}
