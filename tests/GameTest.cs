using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts the example's scene on the stand-in engine and plays it with the example's commands.</summary>
    public abstract class GameTest
    {
        protected readonly StringWriter Output = new StringWriter();

        protected void Start(params string[] args)
        {
            Output.GetStringBuilder().Clear();
            Engine.Out = Output;
            Host.Start(args);
        }

        protected void Do(params string[] commands) { foreach (var c in commands) Host.Do(c); }

        protected string Said { get { return Output.ToString(); } }

        protected int Count(string text) { return Said.Split('\n').Count(l => l.Contains(text)); }

        protected static GameObject Named(string name) { return Engine.AllObjects.First(o => o.name == name); }

        protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

        protected static T Field<T>(object target, string name)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(target);
            }
            throw new MissingFieldException(name);
        }

        protected static GameState State { get { return Find<GameManager>().State; } }

        /// <summary>Boots, starts a game from the splash and leaves the tutorial by pressing the front power-up.</summary>
        protected void StartGame(params string[] args)
        {
            Start(args);
            Do("wait 2", "click StartButton", "wait 3", "press 2.3 -2.7", "release 2.3 -2.7", "wait 0.5");
        }

        protected static GameObject Front { get { return Find<PowerUpManager>().SelectPowerUp(); } }

        /// <summary>Drags the front power-up to a point and lets it go there.</summary>
        protected void Drag(float x, float y)
        {
            Do("press 2.3 -2.7", "move " + x + " " + y, "release " + x + " " + y);
        }

        /// <summary>Throws the front power-ups away in an empty corner, dragged or with tap control placed,
        /// until one of type T is in front.</summary>
        protected void BringToFront<T>(bool tapControl = false) where T : PowerUpClass
        {
            for (int i = 0; i < 20 && Front.GetComponent<T>() == null; i++)
            {
                if (tapControl) Do("tap -2.5 4.5"); else Drag(-2.5f, 4.5f);
                Do("wait 0.6");
            }
        }

        /// <summary>A meteor fetched from the pool and sent from one point to another, as Launcher does.</summary>
        protected static MeteorRef Launch(string prefab, Vector3 from, Vector3 to)
        {
            var meteor = ObjectPooler.instance.Fetch(Named(prefab)).GetComponent<MeteorRef>();
            meteor.CreateNew(from, to, null, MeteorRef.MeteorState.Moving);
            return meteor;
        }

        /// <summary>Stops the launcher and sends the meteors in flight back to the pool.</summary>
        protected static void ClearSky()
        {
            Find<Launcher>().Deactivate();
            foreach (var m in ActiveMeteors) ObjectPooler.instance.Discard(m.gameObject);
        }

        protected static MeteorRef[] ActiveMeteors
        {
            get { return Engine.AllObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<MeteorRef>()).Where(m => m != null).ToArray(); }
        }
    }
}
