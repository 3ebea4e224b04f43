// Stand-in for the app store plug-in (AppstoreHandler, Singleton<T>): opening the store prints
// the app's id and counts the store view as open; the host closes it, which raises ViewClosedEvent.
// It sells nothing.
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>The scene's T, or a new object with one.</summary>
    public static T Instance
    {
        get
        {
            var t = FindObjectOfType<T>();
            return t != null ? t : new GameObject(typeof(T).Name).AddComponent<T>();
        }
    }
}

public class AppstoreHandler : Singleton<AppstoreHandler>
{
    public delegate void ViewClosed();
    public event ViewClosed ViewClosedEvent;

    int _openViews;

    public void openAppInStore(string appID)
    {
        _openViews++;
        Engine.Print("[appstore] " + appID);
    }

    /// <summary>The host's player leaves the store view.</summary>
    public static void HostCloseViews()
    {
        foreach (var handler in Engine.AllObjects)
        {
            var h = handler.GetComponent<AppstoreHandler>();
            if (h == null || h._openViews == 0) continue;
            h._openViews = 0;
            if (h.ViewClosedEvent != null) h.ViewClosedEvent();
        }
    }
}
