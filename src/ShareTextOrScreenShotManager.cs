using System;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Shares from the device: the support e-mail, and the Facebook share whose completion is kept under
/// PREFS_FACEBOOKSHARECOMPLETEREF so the next login asks the server for the share reward.
/// </summary>
public class ShareTextOrScreenShotManager : MonoBehaviour
{
    public static ShareTextOrScreenShotManager instance;
    public const string PREFS_FACEBOOKSHARECOMPLETEREF = "facebook_share_complete";

    void Awake()
    {
        instance = this;
    }

    public void ShareViaEmail(string to, string subject, string body)
    {
        Application.OpenURL("mailto:" + to + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
    }

    /// <summary>
    /// Shares the game's link on Facebook; once shared, the reward is asked for.
    /// </summary>
    public void ShareOnFacebook()
    {
        FB.ShareLink(new Uri(FirebaseManager.playLink), callback: ShareOnFacebookCallback);
    }

    void ShareOnFacebookCallback(IShareResult result)
    {
        // A cancelled or failed share earns nothing.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            return;
        }
        PlayerPrefs.SetInt(PREFS_FACEBOOKSHARECOMPLETEREF, 1);
        if (MultiPlayerManager.instance.IsSocketAvailableAndOpen())
        {
            MultiPlayerManager.instance.RequestForShareLinkReward();
            PlayerPrefs.SetInt(PREFS_FACEBOOKSHARECOMPLETEREF, 0);
        }
    }
}
