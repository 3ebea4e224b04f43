// Stand-in for the InternetReachabilityVerifier plug-in: it checks nothing itself. It starts
// PendingVerification and, while enabled, takes on the status the host sets from the frame after
// it is enabled, calling the delegate at each change.
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
    public enum Status { PendingVerification, Error, Mismatch, NetVerified, Unknown }
    public delegate void StatusChangedDelegate(Status newStatus);
    public StatusChangedDelegate statusChangedDelegate;

    /// <summary>Set by the host's net command.</summary>
    public static Status HostStatus = Status.NetVerified;

    static InternetReachabilityVerifier _instance;
    Status _status = Status.PendingVerification;
    int _enabledFrame;

    public static InternetReachabilityVerifier Instance
    {
        get
        {
            if (_instance == null) _instance = FindObjectOfType<InternetReachabilityVerifier>();
            if (_instance == null) _instance = new GameObject("InternetReachabilityVerifier").AddComponent<InternetReachabilityVerifier>();
            return _instance;
        }
    }

    public void Stop() { enabled = false; }

    void OnEnable() { _enabledFrame = Time.frameCount; }

    void Update()
    {
        if (Time.frameCount <= _enabledFrame || _status == HostStatus) return;
        _status = HostStatus;
        if (statusChangedDelegate != null) statusChangedDelegate(_status);
    }
}
