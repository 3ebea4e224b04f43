/*
 * Plays whole rounds through the booted scene: leaving the tutorial to start a game, a game
 * running until the Earth is destroyed and the results that follow, a telepathy power-up exploding
 * among meteors, and a power-up placed by tap control on a desktop platform. Each test drives the
 * scene with timed commands, then checks the game state, interface text, stored scores and the
 * printed output.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class GameFlowTests : GameTest
    {
        // Start a game from the splash, then leave the tutorial.
        [Fact]
        public void StartButtonBringsTheTutorialAndPressingTheFrontPowerUpStartsTheGame()
        {
            Start();
            // A second after Start the tutorial is up and the game music has begun; a second later
            // the front power-up can be touched and sits at (2.3, -2.7), where the tests press.
            Do("wait 2", "click StartButton", "wait 1");
            Assert.Equal(GameState.TutorialStart, State);
            Assert.True(Named("TutorialCanvas").GetComponent<Canvas>().enabled);
            Assert.Contains("[audio] MusicSourceA: GameMusic", Said);
            Do("wait 1");
            Assert.True(Front.GetComponent<PowerUpClass>()._touchable);
            Assert.Equal(new Vector2(2.3f, -2.7f), (Vector2)Front.transform.position);

            // Releasing the front power-up starts the game, stops the tutorial's ZackLoop tween
            // and starts the timer, which reads about 1 after a one-second wait; one meteor is in
            // flight.
            Do("wait 1", "press 2.3 -2.7", "release 2.3 -2.7", "wait 1");
            Assert.Equal(GameState.GameStart, State);
            Assert.False(DG.Tweening.DOTween.IsTweening("ZackLoop"));
            Assert.True(Named("Timer").GetComponent<Text>().enabled);
            Assert.InRange(float.Parse(Named("Timer").GetComponent<Text>().text), 1f, 1.05f);
            Assert.True(GameObject.Find("PauseButton") != null);
            Assert.Single(ActiveMeteors);
            Assert.Empty(Engine.Errors);
        }

        // The Earth destroyed ends the game; the results; then a second, lower round.
        [Fact]
        public void AGameLeftAloneEndsWithTheResultsAndALowerSecondRoundShowsTheStandardResults()
        {
            StartGame();
            // Sets the large meteor's score to 4, so a single large meteor gives a score of 4.
            Find<ScoreManager>()._largeMeteorDestroyScore = 4;
            EventManager.instance.Score("LargeMeteor");
            // Forty seconds with no defence is enough for meteors to destroy the Earth and end the
            // game.
            Do("wait 40");
            Assert.Contains("[audio] GameManager: WorldDestroy", Said);
            Assert.Equal(GameState.GameEnd, State);
            Assert.True(Named("ResultsUI").GetComponent<Canvas>().enabled);
            // With no best stored yet, the first round shows the new-best results and stores its
            // score and time as both current and best.
            Assert.Equal("NEW BEST", Named("NewBestScoreHeader").GetComponent<Text>().text);
            Assert.Equal("4", Named("NewBestScoreText").GetComponent<Text>().text);
            Assert.NotEqual("", Named("CaptionText").GetComponent<Text>().text);
            Assert.Equal(4, PlayerPrefs.GetInt("CurrentScore"));
            Assert.Equal(4, PlayerPrefs.GetInt("BestScore"));
            Assert.True(PlayerPrefs.GetFloat("CurrentTime") > 5f);
            Assert.Equal(PlayerPrefs.GetFloat("CurrentTime"), PlayerPrefs.GetFloat("BestTime"));
            Assert.Equal(PlayerPrefs.GetFloat("CurrentTime").ToString("F2"), Named("TimeText").GetComponent<Text>().text);
            Assert.False(GameObject.Find("PauseButton") != null);

            // The replay scores nothing, so the standard results show a score of 0 beside the
            // stored best of 4, with the results music.
            Do("click PlayBtn", "wait 2", "press 2.3 -2.7", "release 2.3 -2.7", "wait 40");
            Assert.Equal(GameState.GameEnd, State);
            Assert.Equal("SCORE", Named("ScoreHeader").GetComponent<Text>().text);
            Assert.Equal("BEST", Named("BestScoreHeader").GetComponent<Text>().text);
            Assert.Equal("0", Named("ResultsSceneCtrlScoreText").GetComponent<Text>().text);
            Assert.Equal("4", Named("BestScoreText").GetComponent<Text>().text);
            Assert.False(Named("NewBestResults").activeSelf);
            Assert.Contains("[audio] MusicSourceA: ResultsMusic", Said);
            Assert.Empty(Engine.Errors);
        }

        // Telepathy, through the rocket's explosion.
        [Fact]
        public void ReleasedTelepathyShakesTheCameraAndItsExplosionScoresAMeteorInside()
        {
            StartGame();
            ClearSky();
            BringToFront<TelepathyPowerUp>();
            // One large meteor sits near the drop point and a small one to its left; dropping the
            // telepathy power-up at (-1, 1) sets off its explosion.
            var meteor = Launch("LargeMeteor", new Vector3(0, 1, 0), new Vector3(3, 1, 0));
            var small = Launch("SmallMeteor", new Vector3(-1.5f, 1.5f, 0), new Vector3(-3, 1.5f, 0));
            Drag(-1, 1);
            Do("wait 1.2");
            Assert.Contains("[audio] GameManager: TelepathyExplosion", Said);
            // The explosion shakes the camera, and half a second later both meteors are gone and
            // the score reads 5.
            Assert.True(DG.Tweening.DOTween.IsTweening("rocketShake"));
            Do("wait 0.5");
            Assert.False(meteor.gameObject.activeSelf);
            Assert.False(small.gameObject.activeSelf);
            Assert.Equal("5", Named("ScoreManagerScoreText").GetComponent<Text>().text);
            Assert.Empty(Engine.Errors);
        }

        // Tap to place, on a desktop platform.
        [Fact]
        public void APowerUpPlacedWithTapControlActsOnAMeteorThenGoesBackToThePool()
        {
            // The desktop platform allows tap control, which the control button turns on and its
            // label then shows.
            StartGame("--platform", "OSXPlayer");
            ClearSky();
            Do("click ControlButton");
            Assert.Equal("Tap Control", Named("ButtonText").GetComponent<Text>().text);
            BringToFront<ForceFieldPowerUp>(true);
            var placed = Front;
            // A tap places the front power-up at the tapped point as an active force field, and a
            // meteor falling straight through x = -1 is deflected.
            Do("tap -1 1", "wait 0.1");
            Assert.Equal(new Vector2(-1, 1), (Vector2)placed.transform.position);
            Assert.Equal("PowerUp_ForceField", placed.tag);
            var meteor = Launch("SmallMeteor", new Vector3(-1, 2f, 0), new Vector3(-1, -4, 0));
            Do("wait 1.5");
            Assert.Equal("Meteor_Deflected", meteor.tag);
            Do("wait 1");
            // A second later the used power-up is inactive in the pool and another one is in
            // front.
            Assert.False(placed.activeSelf);
            Assert.NotSame(placed, Front);
            Assert.Empty(Engine.Errors);
        }
    }
}
