using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Bridge to the device: tells the game when the internet comes and goes (once at start with the
/// current status, then on every change), the country, quitting and the Messenger share.
/// </summary>
public class PluginWrapper : MonoBehaviour
{
    public static PluginWrapper instance;

    /// <summary>
    /// Raised with the new status; MultiPlayerManager starts the online flow from it.
    /// </summary>
    public static event Action<bool> InternetStatusChanged;

    bool lastInternetStatus;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        lastInternetStatus = IsInternetAvailable();
        if (InternetStatusChanged != null)
            InternetStatusChanged(lastInternetStatus);
    }

    void Update()
    {
        bool internetStatus = IsInternetAvailable();
        if (internetStatus != lastInternetStatus)
        {
            lastInternetStatus = internetStatus;
            if (InternetStatusChanged != null)
                InternetStatusChanged(internetStatus);
        }
    }

    public bool IsInternetAvailable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public string GetCountry()
    {
        try
        {
            return RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }
        catch (ArgumentException)
        {
            return null;
        }
    }

    public void QuiteApp()
    {
        Debug.Log("Quit App");
        Application.Quit();
    }

    public void ShareMassanger()
    {
        Debug.Log("Share Via Messenger");
        Application.OpenURL("fb-messenger://share?link=" + Uri.EscapeDataString(FirebaseManager.playLink));
    }
}
