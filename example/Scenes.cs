// The scenes, built in code: they stand in for the scene files, which are not written. Every
// script the game uses is on an object, its inspector fields set the way the code needs them. Art
// and sounds are blank placeholders: named sprites and named silent clips with a length.
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Scenes builds each scene's objects in code. Register gives Engine one builder per scene
    /// name, and Host.Start calls Register just before loading a scene by that name.
    /// </summary>
    public static class Scenes
    {
        /// <summary>Meteors' layer, and the layer of the areas that meteors pass through.</summary>
        public const int MeteorLayer = 8, AreaLayer = 9;
        /// <summary>
        /// FrontSlot is the front of the power-up queue, and it is also where the Touch_Area is
        /// placed. This is why both use FrontSlot.x and FrontSlot.y.
        /// </summary>
        public static readonly Vector3 FrontSlot = new Vector3(2.3f, -2.7f, 0);

        public static void Register()
        {
            Engine.RegisterScene("Game", BuildGame);
            Engine.RegisterScene("Menu", BuildMenu);
        }

        #region Helpers

        /// <summary>
        /// The position is set after parenting, so x and y are relative to the parent, or world
        /// coordinates when there is no parent. z is always 0.
        /// </summary>
        static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>
        /// UI objects are placed by anchored position, not world units. This is why UI coordinates
        /// reach hundreds while Obj coordinates stay within a few units.
        /// </summary>
        static GameObject UI(string name, GameObject parent, float x = 0, float y = 0)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent.transform);
            ((RectTransform)go.transform).anchoredPosition = new Vector2(x, y);
            return go;
        }

        /// <summary>
        /// The cast throws for an object made by Obj, because its transform is not a RectTransform.
        /// </summary>
        static RectTransform Rect(GameObject go) { return (RectTransform)go.transform; }

        static Text Txt(string name, GameObject parent, string text, float x = 0, float y = 0)
        {
            var t = UI(name, parent, x, y).AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>
        /// The Image is added before the Button, and the click listener is added in code. Host's
        /// click command invokes onClick, so this listener is what runs.
        /// </summary>
        static GameObject Btn(string name, GameObject parent, float x, float y, UnityAction onClick)
        {
            var go = UI(name, parent, x, y);
            go.AddComponent<Image>();
            go.AddComponent<Button>().onClick.AddListener(onClick);
            return go;
        }

        /// <summary>
        /// Only the name and length are set. Any timing the game takes from a clip's length uses
        /// these numbers.
        /// </summary>
        static AudioClip Clip(string name, float length = 1f) { return new AudioClip { name = name, length = length }; }
        static Sprite Spr(string name) { return new Sprite { name = name }; }
        /// <summary>
        /// Every curve built here is the same: 0 at time 0, overshooting to 1.1 at 0.8, then
        /// settling at 1 at time 1.
        /// </summary>
        static AnimationCurve Curve() { return new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.8f, 1.1f), new Keyframe(1, 1)); }

        /// <summary>
        /// The tint is white with the given alpha, so an alpha of 0 makes the object start
        /// invisible.
        /// </summary>
        static SpriteRenderer Art(GameObject go, string sprite, float alpha = 1f)
        {
            var r = go.AddComponent<SpriteRenderer>();
            r.sprite = Spr(sprite);
            r.color = new Color(1, 1, 1, alpha);
            return r;
        }

        static AudioSource Source(string name, GameObject parent) { return Obj(name, parent).AddComponent<AudioSource>(); }

        /// <summary>
        /// Prefabs start inactive and stay in the scene as templates. The pool clones them, or the
        /// game activates them when it needs them.
        /// </summary>
        static GameObject Prefab(string name, GameObject parent)
        {
            var go = Obj(name, parent);
            go.SetActive(false);
            return go;
        }

        /// <summary>An effect that plays its animation when fetched and hides itself at its end.</summary>
        static GameObject Effect(string name, GameObject parent, string state)
        {
            // The animator starts at the given state, which may be null, and sends "FXFinished"
            // when its animation ends.
            var go = Prefab(name, parent);
            Art(go, name);
            var animator = go.AddComponent<Animator>();
            animator.defaultState = state;
            animator.endMessage = "FXFinished";
            go.AddComponent<FXControl>();
            return go;
        }

        #endregion

        /// <summary>
        /// Objects are built in an order that lets later fields point at earlier ones. The gate
        /// comes before the store, page and about managers, and the splash comes before store and
        /// about. GameManager's references are filled last, once everything they point at exists.
        /// </summary>
        static void BuildGame()
        {
            // Physics2D skips contacts between the meteor layer and the area layer. Touch_Area and
            // the warning glow are on the area layer, so meteors pass through them.
            Physics2D.IgnoreLayerCollision(MeteorLayer, AreaLayer);

            var camera = Obj("Main Camera");
            // The camera is at z -10, in front of the sprites at z 0. An orthographic size of 5
            // shows y from -5 to 5, so the launch sites at y 6 to 6.5 lie above the top of the
            // view.
            camera.transform.position = new Vector3(0, 0, -10);
            // The MainCamera tag is what lets Camera.main find this camera, and Host.Pointer needs
            // Camera.main.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>().orthographicSize = 5f;
            camera.AddComponent<CameraShake>();

            var hud = Obj("HUD");
            hud.AddComponent<Canvas>();

            // Managers
            var gameManagerObj = Obj("GameManager");
            // GameManager, ScoreManager, GameTimer, EventManager, SFX and an AudioSource share one
            // object. EventManager.instance finds its component here by type.
            var gameManager = gameManagerObj.AddComponent<GameManager>();
            var scoreManager = gameManagerObj.AddComponent<ScoreManager>();
            var timer = gameManagerObj.AddComponent<GameTimer>();
            gameManagerObj.AddComponent<EventManager>();
            gameManagerObj.AddComponent<SFX>();
            gameManagerObj.AddComponent<AudioSource>();
            scoreManager._newHighScoreSting = Clip("NewHighScoreSting", 2f);
            // The score and the timer are HUD texts, so Look lists them only while the HUD canvas
            // is enabled.
            scoreManager._scoreText = Txt("ScoreManagerScoreText", hud, "0", 0, 600);
            timer._timer = Txt("Timer", hud, "0.00", -250, 600);

            var audioObj = Obj("AudioManager");
            var audio = audioObj.AddComponent<AudioManager>();
            audio._efxSource = Source("EfxSource", audioObj);
            audio._uiEfxSource = Source("UiEfxSource", audioObj);
            audio._stingersSource = Source("StingersSource", audioObj);
            audio._musicSourceA = Source("MusicSourceA", audioObj);
            audio._musicSourceB = Source("MusicSourceB", audioObj);
            audio._buttonPress = Clip("ButtonPress", 0.2f);
            // These snapshots are only names. AudioManager receives one snapshot each for normal
            // play, pause, explosion and sting ducking.
            audio._gameResume = new AudioMixerSnapshot("Normal");
            audio._gamePaused = new AudioMixerSnapshot("Paused");
            audio._explosion = new AudioMixerSnapshot("Explosion");
            audio._stingPlayed = new AudioMixerSnapshot("Sting_Duck");

            var transitionObj = Obj("SceneTransition");
            var transition = transitionObj.AddComponent<SceneTransition>();
            transition._screenHider = Obj("ScreenHider");
            // The screen hider is set to black with alpha 0, so it starts fully transparent. This
            // colour overrides the white tint that Art gives.
            Art(transition._screenHider, "ScreenHider", 0f).color = new Color(0, 0, 0, 0);

            // Web pages, parental gate and app store
            var gateObj = UI("ParentalGate", null);
            // The gate has its own Canvas, separate from the HUD, so whether its texts are visible
            // depends on this canvas.
            gateObj.AddComponent<Canvas>();
            var gate = gateObj.AddComponent<ParentalGate>();
            gate._darkenedBackground = UI("DarkenedBackground", gateObj).AddComponent<Image>();
            var panel = UI("Panel", gateObj);
            gate._panel = Rect(panel);
            gate._inputField = UI("InputField", panel, 0, 40).AddComponent<InputField>();
            // OK calls CheckAge and the close button calls Close, so "type InputField ..."
            // followed by "click OkButton" runs the gate.
            Btn("OkButton", panel, 0, -40, gate.CheckAge);
            Btn("CloseButton", panel, 200, 150, gate.Close);

            var storeObj = Obj("StoreManager");
            // The handler and the store share one object. The same handler is also handed to the
            // page and about managers.
            var appStore = storeObj.AddComponent<AppstoreHandler>();
            var store = storeObj.AddComponent<StoreManager>();
            store._webStoreObj = Obj("WebStoreObj");
            store._bannerObj = Obj("StoreManagerBannerObj");
            store._parentalGate = gate;
            store._pretendAppStore = UI("PretendAppStore", hud);
            // The pretend store is closed through this button. Host's storeclose command goes
            // through AppstoreHandler.HostCloseViews instead.
            Btn("PretendAppStoreCloseButton", store._pretendAppStore, 0, 0, store.PretendAppStoreClosed);
            Btn("OldStoreButton", hud, 250, -600, store.ShowStore);

            var html = Obj("HtmlPageManager").AddComponent<HtmlPageManager>();
            html._htmlPageObject = Obj("HtmlPageObject");
            html._bannerPageObject = Obj("BannerPageObject");
            html._parentalGate = gate;
            html._appStoreHandler = appStore;
            // The banner URL is flagged local and the page URL is not.
            html._isBannerURLLocal = true;
            html._isPageURLLocal = false;

            var about = Obj("AboutManager").AddComponent<AboutManager>();
            about._aboutPageObj = Obj("AboutPageObj");
            about._bannerObj = Obj("AboutManagerBannerObj");
            about._parentalGate = gate;
            about._appStoreHandler = appStore;

            // Splash screen
            var splashObj = UI("SplashScreen", null);
            var splash = splashObj.AddComponent<SplashScreen>();
            splash._background = UI("Background", splashObj);
            splash._background.AddComponent<Image>();
            splash._hiLight = UI("HiLight", splashObj, 0, 250);
            splash._hiLight.AddComponent<Image>();
            splash._titleArt = UI("TitleArt", splashObj, 0, 300);
            splash._titleArt.AddComponent<Image>();
            // Start calls the splash's TransOut. The store button opens the HTML page rather than
            // the store, and the about button calls TryToShow.
            splash._startButton = Btn("StartButton", splashObj, 0, -300, splash.TransOut);
            splash._storeButton = Btn("StoreButton", splashObj, -200, -450, html.ShowPage);
            splash._aboutButton = Btn("AboutButton", splashObj, 200, -450, about.TryToShow);
            splash._bgParticleSystem = Obj("BgParticleSystem", splashObj);
            splash._bgParticleSystem.AddComponent<ParticleSystem>();
            splash._byTag = Txt("ByTag", splashObj, "by the developers", 0, -550);
            splash._inCurve = Curve();
            splash._outCurve = Curve();
            splash._splashScreenMusicClip = Clip("SplashMusic", 60f);
            // The store and about managers both receive the splash screen built above.
            store._splashScreen = splash;
            about._splashScreen = splash;

            // Tutorial
            var tutorial = Obj("TutorialManager").AddComponent<TutorialManager>();
            var tutorialCanvas = UI("TutorialCanvas", null);
            tutorial._tutorialCanvas = tutorialCanvas.AddComponent<Canvas>();
            tutorial._fadeGroup = UI("FadeGroup", tutorialCanvas).AddComponent<CanvasGroup>();
            tutorial._zackSprite = Rect(UI("ZackSprite", tutorialCanvas, 156, -5.4f));
            // The tutorial text sits on the HUD, not on the tutorial canvas, so its visibility
            // follows the HUD canvas.
            tutorial._tutorialText = Txt("TutorialText", hud, "Drag a power-up onto the meteors!", 0, 200);
            // The arrow at (1.6, -2.2) is close to the front slot at (2.3, -2.7).
            tutorial._arrowSprite = Obj("ArrowSprite", null, 1.6f, -2.2f);
            Art(tutorial._arrowSprite, "Arrow");
            tutorial._mainGameMusicClip = Clip("GameMusic", 60f);

            // Launcher and its meteors
            var launcherObj = Obj("Launcher");
            var launcher = launcherObj.AddComponent<Launcher>();
            // The three launch sites are at x -2, 0 and 2, children of the launcher.
            launcher._site1 = Obj("Site1", launcherObj, -2f, 6f).transform;
            launcher._site2 = Obj("Site2", launcherObj, 0f, 6.5f).transform;
            launcher._site3 = Obj("Site3", launcherObj, 2f, 6f).transform;
            // The aim point and its two limits sit at y -4, just above Earth's centre at -4.5. The
            // limits are at x -1.2 and 1.2.
            var aim = Obj("Aim", null, 0, -4f);
            var aimer = aim.AddComponent<Aimer>();
            aimer._leftLimit = Obj("LeftLimit", null, -1.2f, -4f).transform;
            aimer._rightLimit = Obj("RightLimit", null, 1.2f, -4f).transform;
            launcher._aim = aim.transform;

            var poolerObj = Obj("ObjectPooler");
            var pooler = poolerObj.AddComponent<ObjectPooler>();
            // The small meteor is built first because each larger meteor names the next size down:
            // large to medium, medium to small, and small to none. Their scales are 1, 0.8 and
            // 0.6.
            var small = Meteor("SmallMeteor", poolerObj, MeteorType.Small, 0.6f, null);
            var medium = Meteor("MediumMeteor", poolerObj, MeteorType.Medium, 0.8f, small);
            var large = Meteor("LargeMeteor", poolerObj, MeteorType.Large, 1f, medium);
            launcher._smallMeteor = small;
            launcher._mediumMeteor = medium;
            launcher._largeMeteor = large;
            // Every effect prefab plays its "Explode" state. They are reached by name through
            // ObjectPooler.Fetch(string, ...), so callers must use exactly these names.
            pooler._pooledPrefabs = new[] { "Large_Meteor_Particles", "Medium_Meteor_Particles", "Small_Meteor_Particles",
                "Large_Explosion_Ring", "Medium_Explosion_Ring", "Small_Explosion_Ring", "Explosion_Sparkles_Small" }
                .Select(n => Effect(n, poolerObj, "Explode")).ToArray();

            // Power-ups
            var powerUpObj = Obj("PowerUpManager");
            var powerUps = powerUpObj.AddComponent<PowerUpManager>();
            // There are five queue slots, QueuePosition0 to QueuePosition4, all at FrontSlot.x.
            // Their y values rise from -6.2, and the last slot is FrontSlot itself at -2.7.
            float[] queueY = { -6.2f, -4.7f, -4.1f, -3.5f, FrontSlot.y };
            powerUps._powerQueuePositions = queueY.Select((y, i) => Obj("QueuePosition" + i, powerUpObj, FrontSlot.x, y).transform).ToArray();
            powerUps._strengthGameObject = NewPowerUp<StrengthPowerUp>("Strength", powerUpObj, powerUps, global::PowerUp.Strength).gameObject;
            powerUps._telekenisishGameObject = NewPowerUp<TelekinesisPowerUp>("Telekinesis", powerUpObj, powerUps, global::PowerUp.Telekinesis).gameObject;
            powerUps._forceFieldGameObject = NewPowerUp<ForceFieldPowerUp>("ForceField", powerUpObj, powerUps, global::PowerUp.ForceField).gameObject;
            // The telepathy power-up is kept typed because its rocket, explosion and sound fields
            // are set below.
            var telepathy = NewPowerUp<TelepathyPowerUp>("Telepathy", powerUpObj, powerUps, global::PowerUp.Telepathy);
            powerUps._telepathyGameObject = telepathy.gameObject;
            ((StrengthPowerUp)powerUps._strengthGameObject.GetComponent<PowerUpClass>())._fxObject = Effect("FX", powerUps._strengthGameObject, null);
            ((ForceFieldPowerUp)powerUps._forceFieldGameObject.GetComponent<PowerUpClass>())._fxObject = Effect("FX", powerUps._forceFieldGameObject, null);
            // The rocket and the explosion are inactive prefabs under the power-up manager.
            telepathy._rocketGameObject = Prefab("TelepathyRocket", powerUpObj);
            Art(telepathy._rocketGameObject, "Rocket");
            telepathy._explosionGameObject = Prefab("TelepathyExplosion", powerUpObj);
            telepathy._explosionGameObject.tag = "PowerUp_Telepathy";
            Art(telepathy._explosionGameObject, "TelepathyExplosion");
            // The explosion's collider starts disabled, and its tag is what marks it as a
            // telepathy hit.
            telepathy._explosionGameObject.AddComponent<CircleCollider2D>().enabled = false;
            telepathy._explosionSound = Clip("TelepathyExplosion", 1.5f);

            var touchDrag = Obj("TouchDragManager").AddComponent<TouchDragManager>();
            touchDrag._powerUpManager = powerUps;
            // The control button calls ChangeControlType, and its child text is the label that
            // TouchDragManager receives.
            var controlButton = Btn("ControlButton", hud, -250, -600, touchDrag.ChangeControlType);
            touchDrag._buttonText = Txt("ButtonText", controlButton, "Drag Control");
            // Touch_Area sits on the front slot with radius 0.4, the same radius as each
            // power-up's collider. It is on the area layer, so meteors pass through it.
            var touchArea = Obj("Touch_Area", null, FrontSlot.x, FrontSlot.y);
            touchArea.tag = "Touch_Area";
            touchArea.layer = AreaLayer;
            touchArea.AddComponent<CircleCollider2D>().radius = 0.4f;

            // Earth, its warning glow and the alien
            var earth = Obj("Earth", null, 0, -4.5f);
            // Earth is at y -4.5 with radius 1.5, so its collider spans y -6 to -3.
            earth.tag = "Earth";
            earth.AddComponent<CircleCollider2D>().radius = 1.5f;
            var world = earth.AddComponent<World>();
            world._WorldSprite = Obj("WorldSprite", earth);
            Art(world._WorldSprite, "World");
            world._worldExplosion = Obj("WorldExplosion", earth);
            Art(world._worldExplosion, "WorldExplosion", 0.8f);
            world._destroyedWorld = Obj("DestroyedWorld", earth);
            Art(world._destroyedWorld, "DestroyedWorld");
            world._colouredBands = Obj("ColouredBands", earth);
            // Two bands are made, with offsets 0.3 and 0.6.
            for (int i = 1; i <= 2; i++)
            {
                var band = Obj("Band" + i, world._colouredBands);
                Art(band, "Band", 0.5f);
                band.AddComponent<ColourBandCtrl>()._offset = i * 0.3f;
            }
            world._destroySFX = Clip("WorldDestroy", 2f);
            world._destroyedStingAudioClip = Clip("DestroyedSting", 3f);
            world._test = false;

            // The glow box is centred at (0, -2.2) and measures 3.6 by 1.6. It spans x -1.8 to 1.8
            // and y -3 to -1.4, so its bottom edge meets the top of Earth's collider at y -3.
            var glow = Obj("WorldWarningGlow", null, 0, -2.2f);
            glow.layer = AreaLayer;
            glow.AddComponent<BoxCollider2D>().size = new Vector2(3.6f, 1.6f);
            // The glow starts with alpha 0, so it is invisible.
            Art(glow, "WarningGlow", 0f);
            var warning = glow.AddComponent<WorldWarningGlow>();
            warning._warningSFX = Source("WarningSFX", glow);
            warning._warningSFX.clip = Clip("WarningLoop", 2f);

            var alienObj = Obj("Alien", null, 0, 0.5f);
            alienObj.tag = "Alien";
            Art(alienObj, "Alien");
            alienObj.AddComponent<CircleCollider2D>().radius = 0.4f;
            alienObj.AddComponent<AudioSource>().clip = Clip("AlienFlight", 4f);
            var alien = alienObj.AddComponent<Alien>();
            // The alien's bounds run from (-2.8, 1.5) to (2.8, -0.5), a box 5.6 wide and 2 tall
            // that contains its start point at (0, 0.5).
            alien._topLeft = Obj("TopLeft", null, -2.8f, 1.5f).transform;
            alien._bottomRight = Obj("BottomRight", null, 2.8f, -0.5f).transform;
            alien._particles = Obj("Particles", alienObj).AddComponent<ParticleSystem>();
            alien._speechBubble = Obj("SpeechBubble", alienObj);
            alien._speechBubbleAnimOut = Curve();
            alien._alienStartAudioClip = Clip("AlienStart", 1f);
            alien._alienSuceedAudioClip = Clip("AlienSucceed", 1.5f);
            alien._alienFailAudioClip = Clip("AlienFail", 1f);
            alien._test = false;

            // Pause menu
            var pause = Obj("PauseManager").AddComponent<PauseManager>();
            // The pause screen has its own canvas. The menu's three entries are buttons with text
            // children.
            var pauseScreen = UI("PauseScreen", null);
            pause._pauseScreen = pauseScreen.AddComponent<Canvas>();
            var menu = UI("PauseMenuTrans", pauseScreen);
            pause._pauseMenuTrans = Rect(menu);
            // For each entry, the RectTransform of the text, not of the button, is what
            // PauseManager receives.
            pause._resumeText = Rect(Txt("ResumeText", Btn("ResumeButton", menu, 0, 100, pause.TogglePause), "Resume").gameObject);
            pause._restartText = Rect(Txt("RestartText", Btn("RestartButton", menu, 0, 0, pause.Restart), "Restart").gameObject);
            pause._mainMenuText = Rect(Txt("MainMenuText", Btn("MainMenuButton", menu, 0, -100, pause.GoToMainMenu), "Main Menu").gameObject);
            // The pause and play buttons share the position (250, 600) and both toggle the pause.
            pause._pauseButton = Btn("PauseButton", hud, 250, 600, pause.TogglePause);
            pause._playButton = Btn("PlayButton", hud, 250, 600, pause.TogglePause);
            pause._inCurve = Curve();
            pause._outCurve = Curve();

            // Results
            var results = Obj("ResultsSceneCtrl").AddComponent<ResultsSceneCtrl>();
            // The results canvas holds two groups: the standard score and best, and the new-best
            // layout with the previous best.
            var resultsUI = UI("ResultsUI", null);
            results._resultsUI = resultsUI.AddComponent<Canvas>();
            results._standardResults = UI("StandardResults", resultsUI);
            results._scoreHeader = Txt("ScoreHeader", results._standardResults, "SCORE", 0, 100);
            results._scoreText = Txt("ResultsSceneCtrlScoreText", results._standardResults, "0", 0, 50);
            results._bestScoreHeader = Txt("BestScoreHeader", results._standardResults, "BEST", 0, 0);
            results._bestScoreText = Txt("BestScoreText", results._standardResults, "0", 0, -50);
            results._newBestResults = UI("NewBestResults", resultsUI);
            results._newBestScoreHeader = Txt("NewBestScoreHeader", results._newBestResults, "NEW BEST", 0, 100);
            results._newBestScoreText = Txt("NewBestScoreText", results._newBestResults, "0", 0, 50);
            results._previousBestHeader = Txt("PreviousBestHeader", results._newBestResults, "PREVIOUS BEST", 0, 0);
            results._previousBestText = Txt("PreviousBestText", results._newBestResults, "0", 0, -50);
            results._captionText = Txt("CaptionText", resultsUI, "", 0, 250);
            results._timeText = Txt("TimeText", resultsUI, "0.00", 0, 180);
            results._playBtn = Btn("PlayBtn", resultsUI, 0, -250, results.RestartGame);
            results._resultsNormalMusicClip = Clip("ResultsMusic", 60f);
            results._resultsBestMusicClip = Clip("ResultsBestMusic", 60f);
            results._easeInCurve = Curve();

            // These links are set last because every object they point at is built above.
            gameManager._splashScreen = splash;
            gameManager._resultsScreen = results;
            gameManager._sceneTransition = transition;
            gameManager._launcher = launcher;
            gameManager._powerUpManager = powerUps;

            // Decoration
            Obj("FrameRate").AddComponent<FrameRate>()._fpsCounter = Txt("FpsCounter", hud, "", -250, -500);
            // The stars are placed at (-1, 3.1), (0, 2.7) and (1, 2.3): x steps by 1 and y drops
            // by 0.4 for each i.
            for (int i = 1; i <= 3; i++)
            {
                var star = Obj("Star" + i, null, -2f + i, 3.5f - i * 0.4f);
                Art(star, "Star");
                star.AddComponent<StarCtrl>();
            }
            var planet = Obj("RotateMe", null, -1.8f, 3.8f);
            Art(planet, "Planet");
            // The planet rotates at a speed of 10.
            planet.AddComponent<RotateMe>()._rotationSpeed = 10f;
        }

        /// <summary>
        /// Each meteor is an inactive prefab tagged "Meteor" on the meteor layer. Its collider
        /// radius of 0.3 is scaled by the meteor's size, which gives 0.3, 0.24 and 0.18 for large,
        /// medium and small. The sprite and highlight children take their art names from the
        /// meteor's name.
        /// </summary>
        static GameObject Meteor(string name, GameObject pooler, MeteorType type, float scale, GameObject nextSizeDown)
        {
            var go = Prefab(name, pooler);
            go.tag = "Meteor";
            go.layer = MeteorLayer;
            go.transform.localScale = new Vector3(scale, scale, 1);
            go.AddComponent<CircleCollider2D>().radius = 0.3f;
            var meteor = go.AddComponent<MeteorRef>();
            meteor._meteorType = type;
            meteor._sprite = Obj("Sprite", go);
            Art(meteor._sprite, name);
            meteor._hilightSprite = Obj("Highlight", go);
            Art(meteor._hilightSprite, name + "Highlight");
            var trail = Obj("Trail", go);
            Art(trail, "Trail");
            meteor._particleTrail = trail.AddComponent<ParticleSystem>();
            // Every size gets the same speed range, from 0.6 to 1.
            meteor._minMoveSpeed = 0.6f;
            meteor._maxMoveSpeed = 1f;
            meteor._meteorNextSizeDown = nextSizeDown;
            meteor._meteorExplosionClips = new[] { Clip("MeteorExplosion1", 1f), Clip("MeteorExplosion2", 1f) };
            meteor._deflectSFX = Clip("Deflect", 0.5f);
            return go;
        }

        /// <summary>
        /// Each power-up is an inactive prefab with its small sprite, a collider of radius 0.4, and
        /// three sprites named name plus Small, Medium and Large. The component is returned so
        /// callers can set fields that belong to its type.
        /// </summary>
        static T NewPowerUp<T>(string name, GameObject parent, PowerUpManager manager, global::PowerUp type) where T : PowerUpClass
        {
            var go = Prefab(name, parent);
            Art(go, name + "Small");
            go.AddComponent<CircleCollider2D>().radius = 0.4f;
            var powerUp = go.AddComponent<T>();
            powerUp._powerType = type;
            powerUp._powerUpManager = manager;
            powerUp._smallSprite = Spr(name + "Small");
            powerUp._mediumSprite = Spr(name + "Medium");
            powerUp._largeSprite = Spr(name + "Large");
            return powerUp;
        }

        /// <summary>
        /// The menu scene has a camera, a canvas with Play and ViewApp buttons, and a SineControl.
        /// The ViewApp listener passes the fixed string "ViewApp".
        /// </summary>
        static void BuildMenu()
        {
            var camera = Obj("Main Camera");
            camera.tag = "MainCamera";
            // Unlike the game camera, this camera keeps its default position and size.
            camera.AddComponent<Camera>();
            var canvas = UI("MenuCanvas", null);
            canvas.AddComponent<Canvas>();
            var mainMenu = Obj("MainMenu").AddComponent<MainMenu>();
            var appstoreTest = Obj("AppstoreTestScene").AddComponent<AppstoreTestScene>();
            Btn("Play", canvas, 0, 0, mainMenu.RestartGame);
            Btn("ViewApp", canvas, 0, -100, () => appstoreTest.OnButtonClick("ViewApp"));
            Obj("SineControl").AddComponent<SineControl>();
        }
    }
}
