/*
 * Boots the game with a chosen screen size or scene, then checks the intro: the movie for that
 * screen, the splash state, button and highlight positions, and splash music on channel B.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests : GameTest
    {
        /// <summary>
        /// Each screen size picks its own movie file, while the splash layout is the same for all
        /// three.
        /// </summary>
        [Theory]
        [InlineData("750x1334", "NC_iPOD5_PORTRAIT.mp4")]
        [InlineData("640x960", "NC_iPOD_PORTRAIT.mp4")]
        [InlineData("1536x2048", "NC_BIG_PORTRAIT.mp4")]
        public void BootPlaysTheMovieForTheAspectThenBringsTheSplashIn(string screen, string movie)
        {
            Start("--screen", screen);
            Do("wait 3");
            Assert.Contains("[movie] " + movie, Said);
            Assert.Equal(GameState.SplashStart, State);
            var start = GameObject.Find("StartButton");
            Assert.NotNull(start);
            Assert.Equal(new Vector2(0, -300), ((RectTransform)start.transform).anchoredPosition);
            Assert.Equal(new Vector2(0, 250), ((RectTransform)Named("HiLight").transform).anchoredPosition);
            Assert.True(Named("MusicSourceB").GetComponent<AudioSource>().isPlaying);
            Assert.Contains("[audio] MusicSourceB: SplashMusic", Said);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void MenuPlayLoadsTheGameAndBootsIt()
        {
            Start("--scene", "Menu");
            // The movie matches the 750x1334 case above, and the ViewApp object is gone once the
            // game has loaded.
            Do("wait 0.1", "click Play", "wait 1");
            Assert.Contains("[movie] NC_iPOD5_PORTRAIT.mp4", Said);
            Assert.Equal(GameState.SplashStart, State);
            Assert.Null(GameObject.Find("ViewApp"));
        }
    }
}
