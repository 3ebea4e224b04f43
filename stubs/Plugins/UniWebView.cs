// Stand-in for the UniWebView web view plug-in (UniWebView, UniWebViewMessage,
// UniWebViewEdgeInsets): a web view that draws and fetches nothing. It keeps its url, insets and
// current page, prints when it is shown or hidden, and turns the links the host follows into
// messages for the schemes it listens to.
using System;
using System.Collections.Generic;
using UnityEngine;

public struct UniWebViewEdgeInsets
{
    public int top, left, bottom, right;
    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight) { top = aTop; left = aLeft; bottom = aBottom; right = aRight; }
}

public struct UniWebViewMessage
{
    public string rawMessage, scheme, path;
    public Dictionary<string, string> args;

    /// <summary>scheme://path?key=value&amp;key=value, the values unescaped.</summary>
    public UniWebViewMessage(string rawMessage)
    {
        this.rawMessage = rawMessage;
        int s = rawMessage.IndexOf("://", StringComparison.Ordinal);
        scheme = s < 0 ? "" : rawMessage.Substring(0, s);
        var rest = s < 0 ? rawMessage : rawMessage.Substring(s + 3);
        int q = rest.IndexOf('?');
        path = q < 0 ? rest : rest.Substring(0, q);
        args = new Dictionary<string, string>();
        if (q >= 0)
            foreach (var pair in rest.Substring(q + 1).Split('&'))
            {
                int e = pair.IndexOf('=');
                if (e > 0) args[pair.Substring(0, e)] = Uri.UnescapeDataString(pair.Substring(e + 1));
            }
    }
}

public class UniWebView : MonoBehaviour
{
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;

    static string _userAgent = "";
    public UniWebViewEdgeInsets insets;
    public string url;
    [NonSerialized] string _currentUrl;
    [NonSerialized] readonly List<string> _schemes = new List<string> { "uniwebview" };

    public static void SetUserAgent(string value) { _userAgent = value; }
    public string userAgent { get { return _userAgent; } }
    public string currentUrl { get { return _currentUrl; } }

    public void Load() { _currentUrl = url; }
    public void Reload() { _currentUrl = url; }
    public void Show() { Engine.Print("[web] " + name + ": shown " + _currentUrl); }
    public void Hide() { Engine.Print("[web] " + name + ": hidden"); }
    public void SetShowSpinnerWhenLoading(bool show) { }
    public void AddUrlScheme(string scheme) { _schemes.Add(scheme); }
    public void EvaluatingJavaScript(string javaScript) { }

    /// <summary>The host's page follows a link: a message for a listened scheme, else a new page.</summary>
    public void FollowLink(string link)
    {
        var message = new UniWebViewMessage(link);
        if (_schemes.Contains(message.scheme)) { if (OnReceivedMessage != null) OnReceivedMessage(this, message); }
        else _currentUrl = link;
    }
}
