// The start: does the engine's part. It registers the scenes, loads the chosen one and plays it
// from typed commands, one a line, printing what the game prints after the game time.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Host drives the game through static methods only. Main calls Start once, then hands each
    /// line of standard input to Do until ReadLine returns null at end of input.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Start has to run before the first Do, because Do looks up objects in the scene that
        /// Start loads.
        /// </summary>
        public static void Main(string[] args)
        {
            Start(args);
            string line;
            while ((line = Console.ReadLine()) != null) Do(line);
        }

        /// <summary>Options: --platform P, --scene Game|Menu, --seed N, --screen WxH, --device G.</summary>
        public static void Start(params string[] args)
        {
            // The defaults below are set before the options are read, so any option left out keeps
            // its default: scene Game, seed 1, iPhone player, a 750 by 1334 screen and an unknown
            // device generation.
            Engine.Reset();
            string scene = "Game";
            int seed = 1;
            Application.platform = RuntimePlatform.IPhonePlayer;
            Screen.width = 750; Screen.height = 1334;
            UnityEngine.iOS.Device.generation = UnityEngine.iOS.DeviceGeneration.Unknown;
            // Options are read in pairs, and the test i + 1 < args.Length skips a last option that
            // has no value. For example, with "--seed 5 --scene", seed becomes 5 and the trailing
            // "--scene" is ignored. An unknown key throws.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string v = args[i + 1];
                switch (args[i])
                {
                    // Enum.Parse matches the member name exactly and throws on any name the enum
                    // lacks.
                    case "--platform": Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), v); break;
                    case "--scene": scene = v; break;
                    case "--seed": seed = int.Parse(v); break;
                    // "--screen 640x1136" splits on 'x' into width 640 and height 1136. A value
                    // with no 'x' has no second part, and indexing [1] throws.
                    case "--screen": Screen.width = int.Parse(v.Split('x')[0]); Screen.height = int.Parse(v.Split('x')[1]); break;
                    case "--device": UnityEngine.iOS.Device.generation = (UnityEngine.iOS.DeviceGeneration)Enum.Parse(typeof(UnityEngine.iOS.DeviceGeneration), v); break;
                    default: throw new ArgumentException("unknown option " + args[i]);
                }
            }
            // The random state is seeded before the scene is built, so any random draws made while
            // it loads follow the seed.
            UnityEngine.Random.InitState(seed);
            Scenes.Register();
            // Loading by name depends on the builders that Register has just handed to Engine.
            Application.LoadLevel(scene);
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same way whatever the machine's locale is.
        /// </summary>
        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static GameObject Named(string name)
        {
            // When GameObject.Find returns null, the name is matched against Engine.AllObjects.
            // The result is null when neither lookup finds the object.
            return GameObject.Find(name) ?? Engine.AllObjects.FirstOrDefault(o => o.name == name);
        }

        /// <summary>Runs one command.</summary>
        public static void Do(string line)
        {
            // A line splits into at most three words: the command, a target name, and the rest
            // with its spaces kept. For example, "call Timer SetTime 3.5" gives ["call", "Timer",
            // "SetTime 3.5"]. Blank lines and lines starting with '#' do nothing.
            var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            string rest = words.Length > 2 ? words[2] : null;
            // The second word is looked up as an object name for every command, including those
            // where it is a number. Commands that do not use target simply ignore it.
            var target = words.Length > 1 ? Named(words[1]) : null;
            switch (words[0])
            {
                case "wait": Engine.Run(Number(words[1])); break;
                case "click":
                    var button = target == null ? null : target.GetComponent<Button>();
                    // onClick runs only when a player could press the button: its object is active
                    // in the hierarchy and the Button is enabled and interactable. Otherwise a
                    // message is printed instead of the listener running.
                    if (button != null && target.activeInHierarchy && button.enabled && button.interactable) button.onClick.Invoke();
                    else Engine.Print("no active button " + words[1]);
                    break;
                // words[1] is passed only so the "no method" message can name the object.
                case "call": Call(target, words[1], rest); break;
                case "press": Pointer(words, TouchPhase.Began); break;
                case "move": Pointer(words, TouchPhase.Moved); break;
                case "release": Pointer(words, TouchPhase.Ended); break;
                // A tap sends Began and then Ended at the same point, and each phase gets its own
                // engine step.
                case "tap": Pointer(words, TouchPhase.Began); Pointer(words, TouchPhase.Ended); break;
                // With no text after the name, rest is null and the field is set to an empty
                // string.
                case "type": target.GetComponent<InputField>().text = rest ?? ""; break;
                case "link": target.GetComponent<UniWebView>().FollowLink(rest); break;
                case "net": InternetReachabilityVerifier.HostStatus = (InternetReachabilityVerifier.Status)Enum.Parse(typeof(InternetReachabilityVerifier.Status), words[1]); break;
                case "storeclose": AppstoreHandler.HostCloseViews(); break;
                case "look": Look(); break;
                default: Engine.Print("unknown command " + words[0]); break;
            }
        }

        /// <summary>
        /// Only behaviours on the target itself are searched, because the filter drops those on
        /// children. In each one, the first public method with the right name is used, with one
        /// parameter when an argument was given and none otherwise. For example, "SetSpeed 1.5"
        /// converts "1.5" to the parameter's type, such as float 1.5, and invokes the method. The
        /// search stops at the first match.
        /// </summary>
        static void Call(GameObject target, string name, string rest)
        {
            // When rest is null, parts is [""], so no method matches and the "no method" message
            // prints.
            var parts = (rest ?? "").Split(new[] { ' ' }, 2);
            var behaviours = target == null ? new MonoBehaviour[0] : target.GetComponentsInChildren<MonoBehaviour>().Where(b => b.gameObject == target);
            foreach (var b in behaviours)
            {
                var m = b.GetType().GetMethods().FirstOrDefault(x => x.Name == parts[0] && x.GetParameters().Length == (parts.Length > 1 ? 1 : 0));
                if (m == null) continue;
                var args = parts.Length > 1 ? new[] { Convert.ChangeType(parts[1], m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) } : new object[0];
                m.Invoke(b, args);
                return;
            }
            Engine.Print("no method " + parts[0] + " on " + name);
        }

        static void Pointer(string[] words, TouchPhase phase)
        {
            // The words after the command are split again, because the third word may still hold
            // several values. For example, "press 1.2 -3" gives parts ["1.2", "-3"].
            var parts = words.Skip(1).SelectMany(w => w.Split(' ')).ToArray();
            var world = new Vector3(Number(parts[0]), Number(parts[1]), 0);
            // The coordinates are world units. The main camera turns them into the screen point
            // that Input receives.
            Input.SetPointer(Camera.main.WorldToScreenPoint(world), phase);
            Engine.Step();
        }

        static bool Visible(Component c)
        {
            // A component counts as visible only if it is enabled, its object is active in the
            // hierarchy, and no Canvas on it or on any ancestor is disabled. The Behaviour cast
            // means only Behaviour components may be passed in; Look passes Text.
            if (!((Behaviour)c).enabled || !c.gameObject.activeInHierarchy) return false;
            for (var t = c.transform; t != null; t = t.parent)
            {
                var canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled) return false;
            }
            return true;
        }

        /// <summary>Prints the screen: state, time scale, visible texts, meteors, the front power-up, prefs.</summary>
        static void Look()
        {
            var gm = UnityEngine.Object.FindObjectOfType<GameManager>();
            // "-" is printed when the scene has no GameManager.
            Engine.Print("state " + (gm != null ? gm.State.ToString() : "-") + ", time scale " + Time.timeScale);
            foreach (var go in Engine.AllObjects)
            {
                var text = go.GetComponent<Text>();
                // Empty texts are skipped, so only readable text is listed.
                if (text != null && text.text != "" && Visible(text)) Engine.Print("text " + go.name + ": " + text.text);
                var meteor = go.GetComponent<MeteorRef>();
                // The Vector2 cast drops z, so only x and y are printed.
                if (meteor != null && go.activeInHierarchy) Engine.Print("meteor " + go.tag + " " + meteor.State + " " + (Vector2)go.transform.position);
            }
            var pum = UnityEngine.Object.FindObjectOfType<PowerUpManager>();
            var front = pum != null ? pum.SelectPowerUp() : null;
            if (front != null) Engine.Print("front power-up " + front.name + " " + (Vector2)front.transform.position + (front.GetComponent<PowerUpClass>()._touchable ? " touchable" : ""));
            foreach (var p in PlayerPrefs.All) Engine.Print("pref " + p.Key + " = " + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
        }
    }
}
