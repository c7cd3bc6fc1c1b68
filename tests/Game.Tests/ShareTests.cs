/*
 * Drives the share flow from the game-over screen. The share art is written as PNG files to a
 * temporary folder, and Resources.root points there only while a share button is tapped, so the
 * panel draws on a known picture. The main test reads the saved picture back and checks single
 * pixels where the digits should land. The theory checks which native share call goes out
 * depending on whether QQ is reported as installed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ShareTests : IDisposable
{
    public void Dispose() { PfKit.Reset(); }

    // The share pictures are art the project doesn't hold: a white base and one-colour digits.
    static string ShareArt()
    {
        // The folder name carries the process id, so separate test processes write to separate
        // folders.
        string root = Path.Combine(Path.GetTempPath(), "pf-share-art-" + Environment.ProcessId);
        Png(root, "Image/share", 400, 880, new Color32(255, 255, 255, 255));
        Png(root, "Image/num1/1", 4, 4, new Color32(255, 0, 0, 255));
        Png(root, "Image/num1/2", 4, 4, new Color32(0, 255, 0, 255));
        Png(root, "Image/num2/3", 4, 4, new Color32(0, 0, 255, 255));
        Png(root, "Image/num2/7", 4, 4, new Color32(9, 9, 9, 255));
        return root;
    }

    /// <summary>
    /// Fills a w×h texture with one colour and saves it as root/path.png, creating any folders it
    /// needs on the way.
    /// </summary>
    static void Png(string root, string path, int w, int h, Color32 c)
    {
        Texture2D t = new Texture2D(w, h);
        Color32[] px = new Color32[w * h];
        Array.Fill(px, c);
        t.SetPixels32(0, 0, w, h, px);
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, path)));
        File.WriteAllBytes(Path.Combine(root, path + ".png"), t.EncodeToPNG());
    }

    static UISharePanel OpenShareFromGameOver()
    {
        GameOverpanelManager over = PfKit.Prefab<GameOverpanelManager>("UIPanels/GameOverPanel");
        PfKit.Wire(over.m_btnShare, over, "onClickShare");
        UISharePanel share = PfKit.Prefab<UISharePanel>("UIPanels/SharePanel");
        PfKit.Wire(Parts.Child(share.gameObject, "system", typeof(UIButton)).GetComponent<UIButton>(), share, "onClickSystemBtn");
        PfKit.Wire(Parts.Child(share.gameObject, "qq", typeof(UIButton)).GetComponent<UIButton>(), share, "onClickQQBtn");
        UserDataManager.Instance.setFinalScore(12);
        // The score of 12 sits between the list's 0 and 100 entries, and the picture is expected
        // to show 37 from the first entry's "37.5%".
        GameValues.Instance.m_beatList = new List<BeatData> { new BeatData { score = 0, ratio = "37.5%" }, new BeatData { score = 100, ratio = "50%" } };
        UIManager.CreateUI(UIType.UI_GameOver);
        GameRun.Frames(1);
        GameOverpanelManager panel = UIManager.GetUI(UIType.UI_GameOver).GetComponent<GameOverpanelManager>();
        Assert.Equal("12", panel.finalscore.text);
        Assert.True(UICamera.Click(panel.m_btnShare.gameObject));
        GameRun.Frames(1);
        return UIManager.GetUI(UIType.UI_SharePanel).GetComponent<UISharePanel>();
    }

    static void Tap(UISharePanel share, string button)
    {
        string root = Resources.root;
        Resources.root = ShareArt();
        // The old root is put back in finally, so a failed click can't leave later loads reading
        // from the art folder.
        try { Assert.True(UICamera.Click(share.transform.Find(button).gameObject)); }
        finally { Resources.root = root; }
    }

    [Fact]
    public void GameOverShareDrawsTheScoreAndRankOnThePictureAndSendsIt()
    {
        PfKit.Boot(("getChanel", "taptap"));
        Tap(OpenShareFromGameOver(), "system");

        AndroidJavaObject.JavaCall call;
        lock (AndroidJavaObject.Calls) call = AndroidJavaObject.Calls.FindLast(c => c.method == "shareToSystem");
        // The third argument of the native call is the path of the saved share picture.
        string file = (string)call.args[2];
        string root = ShareArt();
        // Copying the picture into the art folder as Image/out lets it be read back through the
        // same Resources.Load path as the art.
        File.Copy(file, Path.Combine(root, "Image/out.png"), true);
        string saved = Resources.root;
        Resources.root = root;
        Color32[] px;
        try { px = Resources.Load<Texture2D>("Image/out").GetPixels32(0); }
        finally { Resources.root = saved; }
        // Score 12 centred on x 375 at y 860 (digits 52 apart), the beaten share 37 on x 375 at y 775
        // (28 apart).
        Assert.Equal(255, px[861 * 400 + 337].r);
        // Pixels are indexed as y*400 + x because the base is 400 wide; here x 389 sits 52 past x
        // 337, on the green digit 2.
        Assert.Equal(255, px[861 * 400 + 389].g);
        Assert.Equal(255, px[776 * 400 + 355].b);
        // The two digits of 37 are checked 28 apart: blue 3 at x 355 and the (9,9,9) 7 at x 383.
        Assert.Equal(9, px[776 * 400 + 383].r);
        // A point at y 700, away from both numbers, should still be the white base.
        Assert.Equal(255, px[700 * 400 + 337].g);
    }

    [Theory]
    [InlineData(true, "shareImageToQQ")]
    [InlineData(false, "shareToSystem")]
    public void QQShareFallsBackToTheSystemSheetWithoutQQ(bool qqInstalled, string sent)
    {
        PfKit.Boot(("getChanel", "taptap"), ("isQQInstalled", qqInstalled));
        Tap(OpenShareFromGameOver(), "qq");
        // The isQQInstalled answer alone decides whether the QQ image share or the system sheet is
        // called.
        Assert.True(PfKit.Called(sent));
    }
}
