// Stand-in for Unity's UI module (UnityEngine.UI, UnityEngine.Events), its audio mixer snapshots
// (UnityEngine.Audio) and its iOS device info (UnityEngine.iOS): state only, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { _listeners.Add(call); }
        public void Invoke() { foreach (var l in _listeners.ToArray()) l(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public bool interactable = true;
        [NonSerialized] public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Behaviour
    {
        public enum CharacterValidation { None, Integer }
        public string text = "";
        public CharacterValidation characterValidation;
        public TouchScreenKeyboardType keyboardType;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot(string name) { this.name = name; }
        /// <summary>
        /// The time to reach is ignored and the snapshot name is only printed, unlike Unity, which
        /// blends the mixer toward the snapshot over that many seconds.
        /// </summary>
        public void TransitionTo(float timeToReach) { Engine.Print("[mixer] " + name); }
    }
}

namespace UnityEngine.iOS
{
    public enum DeviceGeneration { Unknown, iPhone6Plus, iPhoneX }

    public static class Device
    {
        /// <summary>Set by the host.</summary>
        public static DeviceGeneration generation = DeviceGeneration.Unknown;
    }
}
