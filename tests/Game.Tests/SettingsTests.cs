using UnityEngine;
using Xunit;

// The settings panel's prefab is not in the project: this builds the least that its script looks up.
static class SettingsPanel
{
    /// <summary>
    /// Returns the new UILabel itself, so callers can store it in a panel field or take its
    /// gameObject.
    /// </summary>
    static UILabel Label(GameObject parent, string name) { return Parts.Child(parent, name).AddComponent<UILabel>(); }

    /// <summary>
    /// A toggle is a sprite with a child named "button"; the sound test reads that child's
    /// localPosition.x, -25 when off and 25 when on.
    /// </summary>
    static GameObject Toggle(GameObject parent, string name)
    {
        GameObject go = Parts.Child(parent, name);
        go.AddComponent<UISprite>();
        Parts.Child(go, "button");
        return go;
    }

    public static SettingPanelManager Open()
    {
        GameObject root = new GameObject("SettingPanel");
        SettingPanelManager p = root.AddComponent<SettingPanelManager>();
        p.closeButton = Parts.Child(root, "close");
        p.musicButton = Toggle(root, "music");
        p.soundButton = Toggle(root, "sound");
        p.musicGroup = Parts.Child(root, "musicGroup");
        p.soundGroup = Parts.Child(root, "soundGroup");
        Label(p.musicGroup, "Label");
        Label(p.soundGroup, "Label");
        p.languageTile = Label(root, "languageTile").gameObject;
        p.languageParentNodes = Parts.Child(root, "languages");
        // Eight tiles, language1 to language8, each with bg_red hidden, so all start unlit and a
        // lit tile can only come from the panel script.
        for (int i = 1; i <= 8; i++)
        {
            GameObject tile = Parts.Child(p.languageParentNodes, "language" + i);
            Parts.Child(tile, "bg_white");
            Parts.Child(tile, "bg_red").SetActive(false);
            Label(tile, "Label");
        }
        p.versionLabel = Label(root, "version");
        p.privacyRightLabel = Label(root, "privacy");
        p.idLabel = Label(root, "id");
        p.syncDataButton = Parts.Child(root, "sync");
        // The feedback test finds its button by the path moveContainer2/Button_fankui, so these
        // names must match it.
        GameObject content = Parts.Child(root, "moveContainer2");
        Label(Parts.Child(content, "Button_fankui"), "fankuiLabel");
        Parts.Child(content, "Button_yinsi");
        Parts.Child(content, "Button_rate");
        Parts.Child(root, "moveContainer1");
        // One frame runs before the panel is returned; the first test expects tile 1 already lit
        // at that point.
        GameRun.Frames(1);
        return p;
    }

    /// <summary>
    /// Find returns null for a missing tile, so a wrong index throws a NullReferenceException
    /// rather than failing an assertion.
    /// </summary>
    public static GameObject Tile(SettingPanelManager p, int i) { return p.languageParentNodes.transform.Find("language" + i).gameObject; }
    public static bool Lit(GameObject tile) { return tile.transform.Find("bg_red").gameObject.activeSelf; }
}

public class SettingsTests
{
    [Fact]
    public void ALanguageTileSwitchesSavesAndRelabels()
    {
        GameRun.Boot();
        SettingPanelManager panel = SettingsPanel.Open();
        // Boot leaves English selected, which the first tile shows; tile 5 is the Simplified
        // Chinese tile, as the next checks show.
        Assert.True(SettingsPanel.Lit(SettingsPanel.Tile(panel, 1)));
        UICamera.Click(SettingsPanel.Tile(panel, 5));
        Assert.Equal(SystemLanguage.ChineseSimplified, LanguageManager.Instance.getLanguageType());
        Assert.Equal((int)SystemLanguage.ChineseSimplified, NativeDataManager.Instance.GetLanguage());
        Assert.True(SettingsPanel.Lit(SettingsPanel.Tile(panel, 5)));
        Assert.False(SettingsPanel.Lit(SettingsPanel.Tile(panel, 1)));
        Assert.Equal("音乐", panel.musicGroup.transform.Find("Label").GetComponent<UILabel>().text);
        // A text id with no entry comes back starting with "无" once Chinese is selected; the
        // fresh-install test checks that "music" does not.
        Assert.StartsWith("无", LanguageManager.Instance.getLanguageByTID("no such text"));
    }

    // A fresh install takes the device language when the table has it, Chinese as Simplified, else English.
    [Theory]
    [InlineData(SystemLanguage.Korean, SystemLanguage.Korean)]
    [InlineData(SystemLanguage.Chinese, SystemLanguage.ChineseSimplified)]
    [InlineData(SystemLanguage.French, SystemLanguage.English)]
    public void AFreshInstallPicksTheDeviceLanguage(SystemLanguage device, SystemLanguage picked)
    {
        // The device language is restored to English in finally, even if Boot throws, so later
        // tests boot in English.
        Application.systemLanguage = device;
        try { GameRun.Boot(); }
        finally { Application.systemLanguage = SystemLanguage.English; }
        Assert.Equal(picked, LanguageManager.Instance.getLanguageType());
        Assert.Equal((int)picked, NativeDataManager.Instance.GetLanguage());
        Assert.DoesNotContain("无", LanguageManager.Instance.getLanguageByTID("music"));
    }

    [Fact]
    public void TheMusicAndSoundTogglesSwitchAndAreSaved()
    {
        GameRun.Boot();
        SettingPanelManager panel = SettingsPanel.Open();
        // Both toggles start on, so one click on each turns music and sound off; a second click on
        // music turns it back on.
        UICamera.Click(panel.musicButton);
        UICamera.Click(panel.soundButton);
        Assert.False(SoundManager.Instance.getMusic());
        Assert.True(SoundManager.Instance.bgAudioSource.mute);
        Assert.False(SoundManager.Instance.sound);
        Assert.False(SoundManager.Instance.getSound());
        Assert.Equal(-25f, panel.soundButton.transform.Find("button").localPosition.x);
        UICamera.Click(panel.musicButton);
        Assert.True(SoundManager.Instance.getMusic());
        Assert.False(SoundManager.Instance.bgAudioSource.mute);
        Assert.Equal(25f, panel.musicButton.transform.Find("button").localPosition.x);
    }

    [Fact]
    public void TheInnerCardClickSendsThePlugInsCardBack()
    {
        try
        {
            // PfKit answers these two plug-in queries; the finally block resets it so no other
            // test sees the card.
            PfKit.Boot(("canShowSettingCard", true), ("getSettingCardData", "{\"pkg_name\":\"com.example.card\",\"title\":\"Card title\"}"));
            SettingsPanel.Open().clickInnerPush();
            // Exactly one clickSettingCard call must have been made, and its first argument
            // carries the card's package name and title.
            string sent = (string)Assert.Single(AndroidJavaObject.Calls, c => c.method == "clickSettingCard").args[0];
            Assert.Contains("com.example.card", sent);
            Assert.Contains("Card title", sent);
        }
        finally { PfKit.Reset(); }
    }

    [Fact]
    public void FeedbackIsPostedToTheReportServerWithTheUserId()
    {
        Shop.Boot();
        SettingPanelManager panel = SettingsPanel.Open();
        // Clears the calls from boot and panel setup, so only the feedback click's calls are
        // checked.
        lock (AndroidJavaObject.Calls) AndroidJavaObject.Calls.Clear();
        UICamera.Click(panel.transform.Find("moveContainer2").Find("Button_fankui").gameObject);
        Assert.Contains(AndroidJavaObject.Calls, c => c.method == "openFeedback");
        lock (WWW.Posted) WWW.Posted.Clear();
        // The plug-in's feedback page hands the message back to the device listener.
        GameValues.Instance.deviceListener.SendFeedbackMessage("{\"feedback_msg\":\"no sound\",\"contact\":\"me@test\"}");
        // Waits until the shop shows the "feedback_succeed" tip, which comes after the report is
        // posted.
        PfKit.Until(() => Shop.Tipped("feedback_succeed"));
        Assert.Contains("/report key=", GameServer.Server.Received);
        string post = Assert.Single(WWW.Posted);
        // A recorded post is the URL, a space, then the fields, so the text before the first space
        // is the URL.
        Assert.EndsWith("/report", post.Substring(0, post.IndexOf(' ')));
        Assert.Contains("type=feedback", post);
        Assert.Contains("contact=me@test", post);
        // The message is followed by a blank line, then "UserID: " with the user's id and a
        // newline.
        Assert.Contains("content=no sound\n\nUserID: " + UserDataManager.Instance.UserId + "\n", post);
    }

    [Theory]
    [InlineData("")]
    [InlineData("not json")]
    public void FeedbackThatIsEmptyOrNotJsonIsNotSent(string json)
    {
        GameRun.Boot();
        lock (WWW.Posted) WWW.Posted.Clear();
        GameValues.Instance.deviceListener.SendFeedbackMessage(json);
        // One frame is enough for a post to be recorded had the message been accepted.
        GameRun.Frames(1);
        Assert.Empty(WWW.Posted);
    }
}
