/*
 * Hands sharing off to an Android Java object. OnShareText sends the fixed m_info text, and
 * CaptureScreenshot followed by OnShareImage sends the saved screenshot file after a delay.
 * Replies from the Java side are numbered and kept in m_texts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShareUtils : MonoBehaviour
{
    public static ShareUtils m_builder = null;
    int m_id;
    List<string> m_texts = new List<string>();
    AndroidJavaObject m_androidObject;

    public const string m_screenshot = "Screenshot.png";
    public const string m_info = "本游戏网址：http://baidu.com";

    void Awake()
    {
        m_builder = this;
    }
    // Use this for initialization
    void Start()
    {
        // Passes this GameObject's name and "CallBack", which matches the public method below that
        // stores replies.
        m_androidObject = new AndroidJavaObject("com.unity.sdks.Share", gameObject.name, "CallBack");
    }

    public void DebugLog(string info)
    {
        m_id++;
        m_texts.Add(m_id + ":" + info);
    }

    public void OnShareText()
    {
        m_androidObject.Call("Show", "分享到", "分享到", m_info, string.Empty);

    }

    public void CaptureScreenshot()
    {
        Application.CaptureScreenshot(m_screenshot);
    }

    public void OnShareImage(float time = 0.0f)
    {
        StartCoroutine(WaitScreenshot(time));
    }

    /// <summary>
    /// The delay gives the capture time to finish. CaptureScreenshot writes on a later frame, and
    /// on mobile a bare file name is saved under persistentDataPath, the path read here.
    /// </summary>
    IEnumerator WaitScreenshot(float time)
    {
        yield return new WaitForSeconds(time);
        m_androidObject.Call("Show", "分享到", "分享到", string.Empty, Application.persistentDataPath + "/" + m_screenshot);
    }

    public void CallBack(string data)
    {
        DebugLog(data);
    }

}
