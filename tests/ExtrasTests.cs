/*
 * Exercises the smaller parts of the game through the booted scene: the music channels and mixer
 * snapshots, the effects that move or fade by themselves, the frame counter, the store button per
 * platform, the sine logger, the two pool classes, the older Meteor component and the IL2CPP
 * replacement types. Most tests start the scene, advance it with timed commands or single engine
 * steps, then read object state and the printed output.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ExtrasTests : GameTest
    {
        /// <summary>
        /// Each music or effect channel is a named object carrying one AudioSource.
        /// </summary>
        static AudioSource Source(string name) { return Named(name).GetComponent<AudioSource>(); }

        [Fact]
        public void MusicCrossFadesBetweenChannelsStingsDuckItAndClicksAndEffectsVaryTheirPitch()
        {
            Start();
            Do("wait 2");
            // During the splash, music plays on channel B.
            Assert.True(Source("MusicSourceB").isPlaying);
            // Starting a game moves the music to channel A, stops B and leaves A at volume 0.3;
            // the button click plays on the UI channel with a pitch between 0.95 and 1.05.
            Do("click StartButton", "wait 1.5");
            Assert.Contains("[audio] MusicSourceA: GameMusic", Said);
            Assert.False(Source("MusicSourceB").isPlaying);
            Assert.Equal(0.3f, Source("MusicSourceA").volume, 3);
            Assert.InRange(Source("UiEfxSource").pitch, 0.95f, 1.05f);
            Assert.Contains("[audio] UiEfxSource: ButtonPress", Said);

            // Pressing and releasing the front power-up at (2.3, -2.7) leaves the tutorial, so the
            // next score counts as a new high score.
            Do("wait 2", "press 2.3 -2.7", "release 2.3 -2.7");
            EventManager.instance.Score("SmallMeteor");
            Assert.Contains("[audio] StingersSource: NewHighScoreSting", Said);
            // The sting switches the mixer to the duck snapshot, and about two seconds later it is
            // back on Normal, the last snapshot printed.
            Assert.Equal(AudioSnapshot.Sting_Duck, AudioManager.instance.CurrentSnapshot);
            Do("wait 2.1");
            Assert.Equal(AudioSnapshot.Normal, AudioManager.instance.CurrentSnapshot);
            Assert.EndsWith("[mixer] Normal", Said.Split('\n').Last(l => l.Contains("[mixer]")).TrimEnd());

            // Playing a random explosion clip sets the effect channel's pitch somewhere in 0.95 to
            // 1.05.
            AudioManager.instance.RandomizeSfx(1f, Find<MeteorRef>()._meteorExplosionClips);
            Assert.InRange(Source("EfxSource").pitch, 0.95f, 1.05f);
            Assert.NotEqual(1f, Source("EfxSource").pitch);
        }

        [Fact]
        public void AimStarsBandsAndRotatorMoveEffectsHideWhenDoneAndTheFrameCounterShows()
        {
            Start();
            var aim = Named("Aim").transform;
            var star = Named("Star1").GetComponent<SpriteRenderer>();
            var band = Named("Band1");
            var planet = Named("RotateMe").transform;
            float starAlpha = star.color.a, bandAlpha = band.GetComponent<SpriteRenderer>().color.a, aimX = aim.position.x;
            float lowest = 0, highest = 0;
            // Over 600 single steps the aim sways to about 1.2 on each side of centre, while the
            // star and band fade and the planet turns.
            for (int i = 0; i < 600; i++)
            {
                Engine.Step();
                lowest = Math.Min(lowest, aim.position.x);
                highest = Math.Max(highest, aim.position.x);
            }
            Assert.InRange(lowest, -1.22f, -1.15f);
            Assert.InRange(highest, 1.15f, 1.22f);
            Assert.NotEqual(starAlpha, star.color.a);
            Assert.NotEqual(bandAlpha, band.GetComponent<SpriteRenderer>().color.a);
            Assert.NotEqual(0f, planet.angle);

            // A fetched explosion ring is still active after 0.4 seconds and hidden by 0.6
            // seconds.
            var effect = ObjectPooler.instance.Fetch("Small_Explosion_Ring", Vector3.zero, Quaternion.identity);
            Do("wait 0.4");
            Assert.True(effect.activeSelf);
            Do("wait 0.2");
            Assert.False(effect.activeSelf);

            var fps = Named("FpsCounter").GetComponent<Text>();
            // The counter prints frames per second with two decimals and tints its text green at
            // this rate.
            Assert.Equal("60.00 FPS", fps.text);
            Assert.Equal(Color.green.g, fps.color.g);
        }

        [Theory]
        [InlineData("IPhonePlayer", "[appstore] YOUR_IOS_APP_ID")]
        [InlineData("OSXEditor", "AppstoreTestScene:: Cannot view app in Editor.")]
        public void ViewAppOpensTheTestIdOutsideTheEditor(string platform, string said)
        {
            // The platform argument decides the branch: the iPhone player opens the store page for
            // the id, while the editor only logs that it cannot, and prints no store line.
            Start("--scene", "Menu", "--platform", platform);
            Do("click ViewApp");
            Assert.Contains(said, Said);
            Assert.Equal(platform == "OSXEditor" ? 0 : 1, Count("[appstore]"));
        }

        [Fact]
        public void SineControlLogsItsSineEachFrame()
        {
            Start("--scene", "Menu");
            Do("wait 1");
            // Takes the text after "] " on each output line and keeps what parses as an
            // invariant-culture float; one second gives 60 values, the first 0 and the last
            // sin(59/60), so the logged value is the sine of the elapsed time.
            var values = Said.Split('\n').Where(l => l.Contains("] ")).Select(l => l.Substring(l.IndexOf(']') + 2).Trim())
                .Where(l => float.TryParse(l, NumberStyles.Float, CultureInfo.InvariantCulture, out float _)).ToList();
            Assert.Equal(60, values.Count);
            Assert.Equal("0", values[0]);
            Assert.Equal(Math.Sin(59 / 60.0), double.Parse(values[59], CultureInfo.InvariantCulture), 3);
        }

        [Fact]
        public void PoolsHandOutAndTakeBackTheirObjects()
        {
            Start();
            // The prefab starts inactive, and one engine step lets both pools build their two
            // objects each before they are asked for any.
            var prefab = new GameObject("Rock");
            prefab.SetActive(false);
            var meteors = new GameObject("Meteors").AddComponent<MeteorPool>();
            meteors._objectPrefab = prefab;
            meteors._objectPoolSize = 2;
            var powerUps = new GameObject("PowerUps").AddComponent<PowerUpPool>();
            powerUps._objectPrefab = prefab;
            powerUps._objectPoolSize = 2;
            Engine.Step();

            var meteor = meteors.GetNewObject();
            // An object handed out is renamed with its index and parented under "ActiveObject
            // Pool"; recycling moves it back under "Object Pool", and the same object is handed
            // out again next.
            Assert.Equal("Object1", meteor.name);
            Assert.Equal("ActiveObject Pool", meteor.transform.parent.name);
            var powerUp = powerUps.GetNewObject();
            Assert.True(powerUp.activeSelf);
            powerUps.RecycleObject(powerUp);
            Assert.False(powerUp.activeSelf);
            Assert.Same(powerUp, powerUps.GetNewObject());
            meteors.RecycleObject(meteor);
            Assert.Equal("Object Pool", meteor.transform.parent.name);
            Assert.Same(meteor, meteors.GetNewObject());
            // Ending the game takes back every object from both pools, and after that two requests
            // still give two different objects.
            EventManager.instance.GameEnded();
            Assert.False(powerUp.activeSelf);
            Assert.Equal("Object Pool", meteor.transform.parent.name);
            Assert.NotSame(meteors.GetNewObject(), meteors.GetNewObject());
        }

        /// <summary>
        /// Builds an inactive prefab for the older Meteor component: a collider of radius 0.3,
        /// sprite and highlight children, the scene's launcher and the prefab it splits into, null
        /// for the smallest size.
        /// </summary>
        static GameObject OldMeteor(string name, GameObject nextSizeDown)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.AddComponent<CircleCollider2D>().radius = 0.3f;
            var meteor = go.AddComponent<Meteor>();
            meteor._launcher = Find<Launcher>();
            meteor._sprite = new GameObject("Sprite");
            meteor._sprite.AddComponent<SpriteRenderer>();
            meteor._sprite.transform.SetParent(go.transform);
            meteor._hilightSprite = new GameObject("Highlight");
            meteor._hilightSprite.AddComponent<SpriteRenderer>();
            meteor._hilightSprite.transform.SetParent(go.transform);
            meteor._meteorNextSizeDown = nextSizeDown;
            return go;
        }

        /// <summary>
        /// Places a collider of radius 0.3 with the given tag at height 0 and the given x, in the
        /// path of a falling meteor.
        /// </summary>
        static GameObject Tagged(string tag, float x)
        {
            var go = new GameObject(tag);
            go.tag = tag;
            go.transform.position = new Vector3(x, 0, 0);
            go.AddComponent<CircleCollider2D>().radius = 0.3f;
            return go;
        }

        [Fact]
        public void AnOldMeteorMovesAndSpinsThenSplitsStopsDeflectsOrExplodesByWhatItMeets()
        {
            Start();
            Do("wait 0.1");
            var small = OldMeteor("OldSmall", null);
            var large = OldMeteor("OldLarge", small);
            // Four large meteors fall from height 1.5 at x 20, 25, 30 and 35, each toward one of
            // the tagged objects placed below.
            Meteor[] meteors = new[] { 20f, 25f, 30f, 35f }.Select(x =>
            {
                var m = ObjectPooler.instance.Fetch(large).GetComponent<Meteor>();
                m.Launch(new Vector3(x, 1.5f, 0), new Vector3(x, -3, 0));
                return m;
            }).ToArray();
            Do("wait 0.2");
            // After 0.2 seconds the first has dropped and its sprite has turned.
            Assert.True(meteors[0].transform.position.y < 1.5f);
            Assert.NotEqual(0f, meteors[0]._sprite.transform.angle);
            Tagged("PowerUp_Strength", 20);
            Tagged("PowerUp_Telekinesis", 25);
            Tagged("PowerUp_ForceField", 30);
            Tagged("Earth", 35);
            Do("wait 2.5");
            // Strength splits the meteor into two small ones with a particle burst, telekinesis
            // stops it so it drifts under 0.05 in a second, the force field deflects it and the
            // Earth ends it.
            Assert.False(meteors[0].gameObject.activeSelf);
            Assert.Equal(2, Engine.AllObjects.Count(o => o.name == "OldSmall(Clone)" && o.activeSelf));
            Assert.Contains(Engine.AllObjects, o => o.name == "Small_Meteor_Particles(Clone)");
            Assert.Equal("Meteor_Stopped", meteors[1].tag);
            float y = meteors[1].transform.position.y;
            Do("wait 1");
            Assert.InRange(y - meteors[1].transform.position.y, 0f, 0.05f);
            Assert.Equal("Meteor_Deflected", meteors[2].tag);
            Assert.False(meteors[3].gameObject.activeSelf);

            // A split ends the meteor once: one burst of particles.
            var split = ObjectPooler.instance.Fetch(large).GetComponent<Meteor>();
            // Setting the type to large makes the split use the large particles, which appear
            // exactly once.
            split._meteorType = MeteorType.Large;
            split.Launch(new Vector3(40, 0.7f, 0), new Vector3(40, -3, 0));
            Tagged("PowerUp_Strength", 40);
            Do("wait 1");
            Assert.Equal(1, Engine.AllObjects.Count(o => o.name == "Large_Meteor_Particles(Clone)"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Il2CppReplacementsSayTheyAreNotSupported()
        {
            // Each replacement reports that the member is not supported by IL2CPP, either with a
            // false flag or by throwing with a message naming the member.
            Assert.False(Replacements.MSCompatUnicodeTable.IsReady);
            var e = Assert.Throws<NotSupportedException>(() => Replacements.SecurityElement.ToString(null));
            Assert.Equal("System.String System.Security.SecurityElement::ToString() is not supported by IL2CPP", e.Message);
            string uri;
            Assert.Contains("GetClientChannelSinkChain", Assert.Throws<NotSupportedException>(() => Replacements.RemotingServices.GetClientChannelSinkChain("u", null, out uri)).Message);
            Assert.Contains("CreateClientProxy", Assert.Throws<NotSupportedException>(() => Replacements.RemotingServices.CreateClientProxy(typeof(object), "u", null)).Message);
        }
    }
}
