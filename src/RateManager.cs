/*
 * Opens the app's store page through Application.OpenURL, using the address returned by getUrl.
 */
using UnityEngine;

public class RateManager
{

    public static string getUrl()
    {
        return "https://play.google.com/store/apps/details?id=com.example.arrowio";
    }

    /// <summary>
    /// 打开评价页面
    /// </summary>
    public static void OpenUrl()
    {
        Application.OpenURL(getUrl());
    }
}
