using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Facebook profile pictures: the Graph query of a user's picture and its download.
/// </summary>
public static class GraphUtil
{
    public static string GetPictureQuery(string facebookID, int width, int height)
    {
        return UserManager.instance.GetPictureQuery(facebookID, width, height);
    }

    public static void LoadImgFromURL(string imgURL, Action<Texture> callback)
    {
        Coroutiner.StartCoroutine(LoadImg(imgURL, callback));
    }

    static IEnumerator LoadImg(string imgURL, Action<Texture> callback)
    {
        WWW www = new WWW(imgURL);
        yield return www;

        callback(www.error != null ? null : www.texture);
    }
}
