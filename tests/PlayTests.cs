/*
 * Plays the game scene through the shared GameTest helpers and checks what a player would see and
 * hear: meteor launches, flight and explosions, dragged power-ups, scoring, the timer, the alien
 * and the warning glow. Each test starts the game, often empties the sky with ClearSky and sets
 * the Earth's World._test flag, then places meteors with Launch. Time advances either one frame at
 * a time with Engine.Step or through Do commands such as wait, press, move and release. Outcomes
 * are read from scene objects and from the Said log, where effects leave lines such as "[audio]
 * Source: Clip".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PlayTests : GameTest
    {
        /// <summary>
        /// Reads the score back from the on-screen label rather than a field, so int.Parse throws
        /// if the label holds anything but a whole number.
        /// </summary>
        int Score { get { return int.Parse(Named("ScoreManagerScoreText").GetComponent<Text>().text); } }

        /// <summary>
        /// Instantiated objects carry the prefab name plus "(Clone)", so this keeps live meteors
        /// made from one prefab: "SmallMeteor" matches "SmallMeteor(Clone)".
        /// </summary>
        MeteorRef[] Active(string prefab) { return ActiveMeteors.Where(m => m.name == prefab + "(Clone)").ToArray(); }

        [Fact]
        public void LauncherFiresAMeteorEveryThreeSecondsFromItsSitesInTurnAtTheAim()
        {
            StartGame();
            Named("Earth").GetComponent<World>()._test = true;
            var sites = new[] { "Site1", "Site2", "Site3" }.Select(n => (Vector2)Named(n).transform.position).ToList();
            // Meteors already in flight are marked as seen, so only launches made during the 600
            // steps are recorded.
            var seen = new HashSet<MeteorRef>(ActiveMeteors);
            var launches = new List<KeyValuePair<int, int>>();
            for (int frame = 0; frame < 600; frame++)
            {
                Engine.Step();
                // HashSet.Add returns true only for a meteor not met before, so each new meteor is
                // logged once with its step and the index of the site within 0.05 units of it, or
                // -1 if none.
                foreach (var m in ActiveMeteors.Where(m => seen.Add(m)))
                    launches.Add(new KeyValuePair<int, int>(frame, sites.FindIndex(s => (s - (Vector2)m.transform.position).magnitude < 0.05f)));
            }
            // Exactly three launches happen in the 600 steps, from Site2, Site3 and then Site1, so
            // the rotation does not begin at the first site.
            Assert.Equal(new[] { 1, 2, 0 }, launches.Select(l => l.Value).ToArray());
            // Launches are 180 steps apart: with the first at step f, the others come at f+180 and
            // f+360.
            Assert.Equal(180, launches[1].Key - launches[0].Key);
            Assert.Equal(180, launches[2].Key - launches[1].Key);
            // Every meteor is below y 6, and the aim point stays within 1.21 units of the centre
            // horizontally.
            var aim = Named("Aim").transform.position;
            Assert.All(ActiveMeteors, m => Assert.True(m.transform.position.y < 6f));
            Assert.InRange(aim.x, -1.21f, 1.21f);
        }

        [Fact]
        public void AMeteorMovesAndSpinsToItsTargetAndExplodesOnTheEarthOrTheAlien()
        {
            StartGame();
            ClearSky();
            Named("Earth").GetComponent<World>()._test = true;
            // A large meteor starts just below the centre at y -1.6 and heads straight down to y
            // -4, toward the Earth.
            var meteor = Launch("LargeMeteor", new Vector3(0, -1.6f, 0), new Vector3(0, -4, 0));
            Do("wait 0.2");
            // After 0.2 s it has moved below its start and its child sprite has turned, so it both
            // travels and spins.
            Assert.True(meteor.transform.position.y < -1.6f);
            Assert.NotEqual(0f, meteor._sprite.transform.angle);
            // Steps at most 180 frames and stops as soon as the meteor deactivates, so a meteor
            // that never arrives fails the next assert instead of looping forever.
            for (int i = 0; i < 180 && meteor.gameObject.activeSelf; i++) Engine.Step();
            Assert.False(meteor.gameObject.activeSelf);
            // An Earth impact leaves particle and ring clones, plays the explosion clip and starts
            // the DOTween tween with id "shake".
            Assert.True(GameObject.Find("Large_Meteor_Particles(Clone)") != null);
            Assert.True(GameObject.Find("Large_Explosion_Ring(Clone)") != null);
            Assert.Contains("[audio] EfxSource: MeteorExplosion", Said);
            Assert.True(DG.Tweening.DOTween.IsTweening("shake"));

            var alien = Named("Alien").transform.position;
            // A second meteor, aimed at the alien from one unit above it, must be gone within 1.5
            // s, which covers the alien as the other target.
            var second = Launch("SmallMeteor", alien + new Vector3(0, 1f, 0), alien);
            Do("wait 1.5");
            Assert.False(second.gameObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ADraggedPowerUpGrowsFollowsTheFingerActsWhereReleasedThenGoesBackToThePool()
        {
            StartGame();
            // Front is the power-up currently on offer; pressing at (2.3, -2.7) picks it up.
            var powerUp = Front;
            var script = powerUp.GetComponent<PowerUpClass>();
            Do("press 2.3 -2.7");
            // Picking up scales it to 1.35, compared to three decimal places, and swaps in its
            // large sprite.
            Assert.Equal(1.35f, powerUp.transform.localScale.x, 3);
            Assert.Same(script._largeSprite, powerUp.GetComponent<SpriteRenderer>().sprite);
            // After two moves it sits exactly under the pointer, so it follows the finger directly
            // rather than easing toward it.
            Do("move 0 0.5", "move -1 1");
            Assert.Equal(new Vector2(-1, 1), (Vector2)powerUp.transform.position);
            Do("release -1 1");
            Assert.True(script._active);
            // On release it becomes active and takes the tag meteors react to, "PowerUp_" plus its
            // type, except that a telepathy power-up stays "Untagged".
            Assert.Equal(script is TelepathyPowerUp ? "Untagged" : "PowerUp_" + script._powerType, powerUp.tag);
            Assert.True(powerUp.GetComponent<Collider2D>().enabled);
            Do("wait 0.5");
            // Within 0.5 s a new touchable power-up holds the front slot, and 2.3 s after release
            // the placed one is inactive again.
            Assert.NotSame(powerUp, Front);
            Assert.True(Front.GetComponent<PowerUpClass>()._touchable);
            Do("wait 1.8");
            Assert.False(powerUp.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void StrengthSplitsAMeteorIntoTwoOfTheNextSizeAndSmallOnesExplodeForAPoint()
        {
            StartGame();
            ClearSky();
            // BringToFront and Drag place a chosen power-up type at a point; here the meteor falls
            // straight down through (-1, 1).
            BringToFront<StrengthPowerUp>();
            var strength = Front;
            Drag(-1, 1);
            var large = Launch("LargeMeteor", new Vector3(-1, 2f, 0), new Vector3(-1, -4, 0));
            Do("wait 0.8");
            Assert.False(large.gameObject.activeSelf);
            // The large meteor becomes two medium ones, and the power-up's first child plays its
            // explode animation.
            Assert.Equal(2, Active("MediumMeteor").Length);
            var fx = strength.transform.GetChild(0);
            Assert.True(fx.gameObject.activeSelf);
            Assert.Equal("Explode_FX_Anim", fx.GetComponent<Animator>().state);

            ClearSky();
            BringToFront<StrengthPowerUp>();
            Drag(1, 1);
            // A small meteor cannot split further, so it is removed and the score goes from 0 to
            // 1.
            Launch("SmallMeteor", new Vector3(1, 2f, 0), new Vector3(1, -4, 0));
            Do("wait 1");
            Assert.Empty(Active("SmallMeteor"));
            Assert.Equal(1, Score);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TelekinesisDoesWhatMeteorRefDoesForItsTagAndSplitsTheMeteor()
        {
            StartGame();
            ClearSky();
            BringToFront<TelekinesisPowerUp>();
            var telekinesis = Front;
            Drag(-1, 1);
            // Once released, telekinesis is tagged like other power-ups, and a medium meteor
            // passing through it becomes two small ones.
            Assert.Equal("PowerUp_Telekinesis", telekinesis.tag);
            var medium = Launch("MediumMeteor", new Vector3(-1, 2f, 0), new Vector3(-1, -4, 0));
            Do("wait 1");
            Assert.False(medium.gameObject.activeSelf);
            Assert.Equal(2, Active("SmallMeteor").Length);
        }

        [Fact]
        public void ForceFieldDeflectsAMeteorAndTheDeflectedMeteorSplitsOnesItHits()
        {
            StartGame();
            ClearSky();
            BringToFront<ForceFieldPowerUp>();
            var field = Front;
            // The field sits at (0, -1), below a medium meteor launched from the centre toward y
            // -4, so they meet within 0.5 s.
            Drag(0, -1);
            var meteor = Launch("MediumMeteor", new Vector3(0, 0f, 0), new Vector3(0, -4, 0));
            Do("wait 0.5");
            // Deflection changes both tag and state, plays the deflect clip, starts the "shake"
            // tween and runs the bounce animation on the field's first child.
            Assert.Equal("Meteor_Deflected", meteor.tag);
            Assert.Equal(MeteorRef.MeteorState.Deflected, meteor.State);
            Assert.Contains("[audio] EfxSource: Deflect", Said);
            Assert.True(DG.Tweening.DOTween.IsTweening("shake"));
            Assert.Equal("Bounce_FX_Anim", field.transform.GetChild(0).GetComponent<Animator>().state);

            // A large meteor falling from y 3 down the same line meets the deflected one; it is
            // removed, and two medium meteors other than the deflected one appear.
            var target = Launch("LargeMeteor", new Vector3(0, 3f, 0), new Vector3(0, -4f, 0));
            Do("wait 3");
            Assert.False(target.gameObject.activeSelf);
            Assert.Equal(2, Active("MediumMeteor").Count(m => m != meteor));

            // A meteor late in a power-up's life gives it 0.3 s more.
            ClearSky();
            BringToFront<ForceFieldPowerUp>();
            var late = Front;
            Drag(1, -1);
            Do("wait 1.8");
            // Launched 1.8 s after placing and just above the field at (1, -0.7), so it strikes
            // late in the field's life.
            Launch("SmallMeteor", new Vector3(1, -0.7f, 0), new Vector3(1, -4, 0));
            Do("wait 0.35");
            // The field is still active 2.15 s after placing because the late hit extended its
            // life.
            Assert.True(late.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void PointsPerTypeTheHighScoreStingOnceAndALevelUpEveryHundredPoints()
        {
            StartGame();
            ClearSky();
            int levels = 0;
            // Counts raises of LevelIncreaseEvent.
            EventManager.instance._LevelIncreaseEvent += () => levels++;
            var points = new Dictionary<string, int> { { "LargeMeteor", 4 }, { "MediumMeteor", 2 }, { "SmallMeteor", 1 }, { "Alien", 10 } };
            foreach (var p in points)
            {
                int before = Score;
                EventManager.instance.Score(p.Key);
                Assert.Equal(before + p.Value, Score);
            }
            // Worked total: 4 + 2 + 1 + 10 = 17 from the loop above, plus 20 aliens at 10 each,
            // gives 217. Crossing 100 and 200 gives two level-ups, and the high score sting plays
            // once even though the score keeps rising.
            for (int i = 0; i < 20; i++) EventManager.instance.Score("Alien");
            Assert.Equal(217, Score);
            Assert.Equal(2, levels);
            Assert.Equal(1, Count("[audio] StingersSource: NewHighScoreSting"));
        }

        [Fact]
        public void TheTimerCountsWhilePlayingStopsAtTheEndAndResetsOnRestartAndQuit()
        {
            StartGame();
            var timer = Find<GameTimer>();
            Do("wait 2");
            // A range of 2.5 to 2.6 after a 2 s wait means the timer had already counted about
            // half a second; its text shows the same value with two decimals.
            Assert.InRange(timer.TimeNum, 2.5f, 2.6f);
            Assert.Equal(timer.TimeNum.ToString("F2"), timer.TimeText);
            // Forty more seconds end the game, and from then on the timer holds still.
            Do("wait 40");
            Assert.Equal(GameState.GameEnd, State);
            float end = timer.TimeNum;
            Do("wait 1");
            Assert.Equal(end, timer.TimeNum);
            // Restarting with PlayBtn resets the timer to zero, and so does leaving for the main
            // menu from pause after a new round has begun.
            Do("click PlayBtn", "wait 1");
            Assert.Equal(0f, timer.TimeNum);
            Do("press 2.3 -2.7", "release 2.3 -2.7", "wait 1", "click PauseButton", "click MainMenuButton", "wait 1");
            Assert.Equal(0f, timer.TimeNum);
            Assert.Equal("0.00", timer.TimeText);
        }

        [Fact]
        public void TheAlienCrossesWhenItsAreaIsClearScoresIfUnhitAndTurnsBackWhenHit()
        {
            StartGame();
            ClearSky();
            Named("Earth").GetComponent<World>()._test = true;
            // With a clear sky the alien has not flown after 9 s but has by 10.5 s, playing its
            // flight clip and start sting.
            Do("wait 9");
            Assert.DoesNotContain("[audio] Alien: AlienFlight", Said);
            Do("wait 1.5");
            Assert.Contains("[audio] Alien: AlienFlight", Said);
            Assert.Contains("[audio] StingersSource: AlienStart", Said);
            // A crossing it finishes unhit adds 10 points and plays the success sting.
            Do("wait 6");
            Assert.Equal(10, Score);
            Assert.Contains("[audio] StingersSource: AlienSucceed", Said);

            var alien = Named("Alien").transform;
            // Waits up to 900 steps for the Particles system to play, then sends a meteor down 0.8
            // units beside the alien so it is hit during that crossing.
            for (int i = 0; i < 900 && !Named("Particles").GetComponent<ParticleSystem>().isPlaying; i++) Engine.Step();
            Launch("MediumMeteor", alien.position + new Vector3(0.8f, 0, 0), alien.position + new Vector3(0.8f, -3f, 0));
            Do("wait 1");
            Assert.Contains("[audio] EfxSource: AlienFail", Said);
            // A hit plays the fail clip, flips the alien to an x scale of -1 and sets a nonzero
            // _FlashAmount on its material; the score then stays at 10.
            Assert.Equal(-1f, alien.localScale.x);
            Assert.NotEqual(0f, alien.GetComponent<SpriteRenderer>().material.GetFloat("_FlashAmount"));
            Do("wait 8");
            Assert.Equal(10, Score);
        }

        [Fact]
        public void TheWarningGlowAndSoundRiseWithMeteorsNearTheEarthAndFadeWhenNone()
        {
            StartGame();
            ClearSky();
            Named("Earth").GetComponent<World>()._test = true;
            var glow = Named("WorldWarningGlow");
            var sound = Named("WarningSFX").GetComponent<AudioSource>();
            // A small meteor crossing left to right at y -2 passes near the Earth and starts the
            // warning loop.
            Launch("SmallMeteor", new Vector3(-1.5f, -2f, 0), new Vector3(3f, -2f, 0));
            Do("wait 1");
            Assert.True(sound.isPlaying);
            Assert.True(sound.volume > 0f);
            Assert.Contains("[audio] WarningSFX: WarningLoop", Said);
            float one = sound.volume;
            // A second meteor slightly lower, at y -2.4, pushes the volume above what one meteor
            // gave.
            Launch("SmallMeteor", new Vector3(-1.5f, -2.4f, 0), new Vector3(3f, -2.4f, 0));
            Do("wait 1");
            Assert.True(sound.volume > one);
            // With the sky cleared, the glow fades almost fully out within a second and the sound
            // stops.
            ClearSky();
            Do("wait 1");
            Assert.True(glow.GetComponent<SpriteRenderer>().color.a < 0.001f);
            Assert.False(sound.isPlaying);
        }
    }
}
