/*
 * Drives the settings dialog: Start wires button clicks, hides some buttons by distribution
 * channel, highlights the current language entry and syncs the music and sound switches with
 * SoundManager. Choosing a language stores it in LanguageManager and NativeDataManager, relabels
 * this panel and the start UI, and moves the highlight from defaultLanguageNode to the clicked
 * entry. Closing reverses the two slide-in tweens, and when the first one finishes it pops the UI
 * and refreshes the start UI's language and red dot. The user id label is filled in Start, on the
 * id-update event, and every frame while it still shows -1 or 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;

public class SettingPanelManager : MonoBehaviour {
    public GameObject closeButton;
    public GameObject languageParentNodes;
    public GameObject musicGroup;
    public GameObject soundGroup;
    public GameObject languageTile;
    /// <summary>
    /// Entry currently shown as selected. selectLanguageCallback compares clicked names against it,
    /// un-highlights it and then replaces it, so an inspector value decides which entry starts
    /// highlighted and which click is ignored.
    /// </summary>
    public GameObject defaultLanguageNode;

    public GameObject musicButton;
    public GameObject soundButton;
    public GameObject syncDataButton;

    public UILabel idLabel;
	/// <summary>
	/// Looked up under moveContainer2/Button_fankui in Start, which must happen before
	/// updateLanguage writes to it.
	/// </summary>
	private UILabel feedbackLabel;
    public UILabel privacyRightLabel;
	public UILabel versionLabel;
	public UIButton loginButton;

	public UILabel m_labelLogin;

	public UIButton m_btnPrivacy;

    /// <summary>
    /// Filled only when DeviceHelper.canShowSettingInnerCard() is true in Start, and read by
    /// clickInnerPush.
    /// </summary>
    private innerPushSettingGameData _setData;

	private bool m_bClickLoginBtnFlag;

    // Use this for initialization
	void Start () {
		// Shows the application version string from the player settings.
		this.versionLabel.text = Application.version;
        // set the dialog close button event
        UIEventListener.Get(this.closeButton.gameObject).onClick = this.ButtonClose;

        //music controller button
        UIEventListener.Get(musicButton.gameObject).onClick = this.MusicControllButtonCallBack;

        //sound effect controller button
        UIEventListener.Get(soundButton.gameObject).onClick = this.SoundEffectControllerButtonCallBack;

        // feedback controller button
        Transform feedButton = transform.Find("moveContainer2").FindChild("Button_fankui");

        // Cached here because updateLanguage, called a few steps later, sets this label's text.
        feedbackLabel = feedButton.FindChild("fankuiLabel").gameObject.GetComponent<UILabel>();
        UIEventListener.Get(feedButton.gameObject).onClick = this.OnFeedBack;
        // not for jiuyou
        if (Singleton<AndroidNativeUtils>.Instance.getChanel().Equals("jiuyou") || Singleton<AndroidNativeUtils>.Instance.getChanel().Equals("wdj") || Singleton<AndroidNativeUtils>.Instance.getChanel().Equals("youku")) {
            feedButton.gameObject.SetActive(false);
            transform.Find("moveContainer2").FindChild("Button_yinsi").gameObject.SetActive(false);
        }
        // language switch
        if (this.languageParentNodes)
        {
            // Each of the eight children, language1 to language8, gets the same click handler,
            // which tells them apart by name.
            for (int i = 0; i < 8; i++) {

                GameObject obj = this.languageParentNodes.transform.FindChild("language" + (i + 1)).gameObject;
                UIEventListener.Get(obj).onClick = this.selectLanguageCallback;
            }
        }
        else {
            Debugger.Log("languageParentNodes : is null");
        }
        // update language
        updateLanguage();
        // active seleted button
        if (Singleton<LanguageManager>.Instance.getLanguageType() == SystemLanguage.ChineseSimplified)
        {
            // Entry numbering matches selectLanguageCallback: 1 English, 2 Portuguese, 3 Spanish,
            // 4 Russian, 5 Simplified Chinese, 6 Traditional Chinese, 7 Japanese, 8 Korean. Any
            // other language highlights nothing.
            GameObject obj = this.languageParentNodes.transform.FindChild("language" + 5).gameObject;
            // Going through the click handler also plays the button sound, clears the cached
            // notice data and writes the unchanged language back, unless defaultLanguageNode
            // already has this name.
            selectLanguageCallback(obj);
        }
        else if (Singleton<LanguageManager>.Instance.getLanguageType() == SystemLanguage.English)
        {
            GameObject obj = this.languageParentNodes.transform.FindChild("language" + 1).gameObject;
            selectLanguageCallback(obj);
        }
        else if (Singleton<LanguageManager>.Instance.getLanguageType() == SystemLanguage.Portuguese)
        {
            GameObject obj = this.languageParentNodes.transform.FindChild("language" + 2).gameObject;
            selectLanguageCallback(obj);
        }
        else if (Singleton<LanguageManager>.Instance.getLanguageType() == SystemLanguage.Spanish)
        {
            GameObject obj = this.languageParentNodes.transform.FindChild("language" + 3).gameObject;
            selectLanguageCallback(obj);
        }
        else if (Singleton<LanguageManager>.Instance.getLanguageType() == SystemLanguage.Russian)
        {
            GameObject obj = this.languageParentNodes.transform.FindChild("language" + 4).gameObject;
            selectLanguageCallback(obj);
        }
        else if (Singleton<LanguageManager>.Instance.getLanguageType() == SystemLanguage.ChineseTraditional)
        {
            GameObject obj = this.languageParentNodes.transform.FindChild("language" + 6).gameObject;
            selectLanguageCallback(obj);
        }
        else if (Singleton<LanguageManager>.Instance.getLanguageType() == SystemLanguage.Japanese)
        {
            GameObject obj = this.languageParentNodes.transform.FindChild("language" + 7).gameObject;
            selectLanguageCallback(obj);
        }
        else if (Singleton<LanguageManager>.Instance.getLanguageType() == SystemLanguage.Korean)
        {
            GameObject obj = this.languageParentNodes.transform.FindChild("language" + 8).gameObject;
            selectLanguageCallback(obj);
        }
        // music and sound controller button state each time dialog open
        if (this.musicButton)
        {
            // Sets the knob position and colour from the stored music setting each time the panel
            // starts.
            updateMusicControllButtonState(this.musicButton);
        }

        if (this.soundButton)
        {
            updateSoundControllButtonState(this.soundButton);
        }

        if (this.idLabel) {
            // Update and the id-update event refill this label later if the id here reads -1 or 0.
            this.idLabel.text = Singleton<TempNetData>.Instance.userId.ToString();
        }

        // Channel 17 hides the data-sync button.
        if (NetForNotice.Instance.GetChannel() == 17) {
            this.syncDataButton.SetActive(false);
        }

        if (DeviceHelper.canShowSettingInnerCard()) {
            // Parses the JSON card data supplied by DeviceHelper into innerPushSettingGameData,
            // for later use by clickInnerPush.
            this._setData = JsonMapper.ToObject<innerPushSettingGameData>(DeviceHelper.getSettingInnerCardData());
        }

		if (loginButton != null)
        {
			// The login button is always hidden in this panel.
			loginButton.gameObject.SetActive(false);
        }

		if (m_btnPrivacy != null) {
			m_btnPrivacy.gameObject.SetActive(true);
            // On the CN channel the rate and privacy buttons both end up hidden, overriding the
            // activation just above.
            if (UmengUtils.m_channel == ChannelType.CN)
            {
                GameObject obj = transform.Find("moveContainer2").FindChild("Button_rate").gameObject;
                obj.SetActive(false);
                m_btnPrivacy.gameObject.SetActive(false);
            }
		}

		// Registered here and removed in OnDestroy, so the handler does not outlive the panel.
		EventDispatcher.instance.AddEventListener (EventNameList.eEventUpdateIdUI, onUpdateUI);
    }

	void OnDestroy()
	{
		EventDispatcher.instance.RemoveEventListener (EventNameList.eEventUpdateIdUI, onUpdateUI);
	}

	/// <summary>
	/// Handler for eEventUpdateIdUI. The event argument is ignored and the id is reread from
	/// TempNetData.
	/// </summary>
	void onUpdateUI(object obj)
	{
		if (this.idLabel) {
			this.idLabel.text = Singleton<TempNetData>.Instance.userId.ToString ();
		}
	}

    IEnumerator loadText(UILabel ui_label, string str) {
        // Waits about a millisecond, so the text is set on a later frame rather than right away.
        yield return new WaitForSeconds(0.001f);
        ui_label.text = str;
    }

    IEnumerator loadImage(UITexture ui_texture,string imagePath)
    {
        WWW www = new WWW("file://" + imagePath);
        yield return www;
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            ui_texture.mainTexture = www.texture as Texture;
        }
    }

    private void StartUIUpdateReddot()
    {
        // The red dot refresh is skipped entirely on the CN channel.
        if (UmengUtils.m_channel == ChannelType.CN)
        {
            return;
        }

        // Does nothing when UIManager has no start UI or it lacks a LoginPanelManager.
        GameObject loginUi = UIManager.GetUI(UIType.UI_Start);
        if (loginUi)
        {
            LoginPanelManager startUi = loginUi.GetComponent<LoginPanelManager>();
            if (startUi)
            {
                startUi.refreshInnerPushUI();
            }
        }
    }

    public void clickInnerPush()
    {
        Debugger.Log("innerPush clickInnerPush1");
        // _setData is the plug-in's card data, loaded in Start when the card can be shown.
        DeviceHelper.clickSettingInnerCard(this._setData.getJsonString());
        Debugger.Log("innerPush clickInnerPush2");
    }

    void OnApplicationPause(bool isPause)
    {
    }

    public void onClickLoginBtn()
    {
        
    }

    void updateLanguage()
    {
        if (Singleton<SoundManager>.Instance.getSound())
        {
            // Labels are looked up by key through LanguageManager, so this must run after the
            // language type changes to show the new text.
            soundGroup.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("sound");
        }
        else
        {
            soundGroup.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("sound");
        }

        if (Singleton<SoundManager>.Instance.getMusic())
        {
            musicGroup.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("music");
        }
        else
        {
            musicGroup.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("music");
        }

        languageTile.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("language");

		// feedbackLabel must already be assigned by Start. privacyRightLabel is an inspector
		// reference.
		this.feedbackLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID ("problem_feedback");

        this.privacyRightLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID ("button_privacypolicy");

		// m_labelLogin is optional and is skipped when unassigned.
		if (this.m_labelLogin != null) {
			this.m_labelLogin.text = Singleton<LanguageManager> .Instance.getLanguageByTID("Data restore");
		}
    }

	void Update()
	{
		// Polls every frame while the id label holds -1 or 0, so it picks up the user id once it
		// is set. After that this check does nothing.
		if (this.idLabel != null && (this.idLabel.text == "-1" || this.idLabel.text == "0")) {
			this.idLabel.text = Singleton<TempNetData>.Instance.userId.ToString();
		}
	}

    public void selectLanguageCallback(GameObject obj) {
        Debugger.Log("press Button " + obj.name);
        Singleton<AudioManager>.Instance.playButton();
        // Clicking the already selected entry returns after the sound, without clearing notice
        // data or reapplying the language.
        if (this.defaultLanguageNode && this.defaultLanguageNode.name == obj.name)
        {
            // 是当前语言
            return;
        }
        // The cached notice version and JSON are emptied on every real language change, before the
        // entry's layout is even checked.
        Singleton<NativeDataManager>.Instance.SetNoticeVersion(System.String.Empty);
        Singleton<NativeDataManager>.Instance.SetNoticeJsonData(System.String.Empty);

        // The highlight swap, language change, refresh and defaultLanguageNode update all happen
        // only when the entry has both bg_white and bg_red children. Otherwise only the notice
        // cache is cleared.
        if (obj.transform.FindChild("bg_white") != null && obj.transform.FindChild("bg_red") != null) {
            Transform child = obj.transform.FindChild("bg_red");
            if (child) {
                child.gameObject.SetActive(true);
            }
			
            child = obj.transform.FindChild("bg_white");
            if (child) {
                child.gameObject.SetActive(false);
            }

            UILabel label = obj.transform.FindChild("Label").gameObject.GetComponent<UILabel>();
            if(label){
                // Selected entry: the red background is shown and the label turns dark grey (91,
                // 93, 96 out of 255).
                label.color = new Color(91.0f/255.0f, 93.0f/255.0f, 96.0f/255.0f);
            }

        // Sets the runtime language in LanguageManager and persists it through NativeDataManager.
        // A name outside language1 to language8 changes neither, but the labels are still
        // refreshed and the highlight still moves.
        if (obj.name == "language1")
        {
                Singleton<LanguageManager>.Instance.setLanguageType(SystemLanguage.English);
                //本地
                Singleton<NativeDataManager>.Instance.SetLanguage(SystemLanguage.English);
        }
			else if (obj.name == "language2")
        {
                Singleton<LanguageManager>.Instance.setLanguageType(SystemLanguage.Portuguese);
                Singleton<NativeDataManager>.Instance.SetLanguage(SystemLanguage.Portuguese);
        }
        else if (obj.name == "language3")
        {
                Singleton<LanguageManager>.Instance.setLanguageType(SystemLanguage.Spanish);
                Singleton<NativeDataManager>.Instance.SetLanguage(SystemLanguage.Spanish);
        }
        else if (obj.name == "language4")
        {
                Singleton<LanguageManager>.Instance.setLanguageType(SystemLanguage.Russian);
                Singleton<NativeDataManager>.Instance.SetLanguage(SystemLanguage.Russian);
        }
        else if (obj.name == "language5")
        {
                Singleton<LanguageManager>.Instance.setLanguageType(SystemLanguage.ChineseSimplified);
                Singleton<NativeDataManager>.Instance.SetLanguage(SystemLanguage.ChineseSimplified);
        }
        else if (obj.name == "language6")
        {
                Singleton<LanguageManager>.Instance.setLanguageType(SystemLanguage.ChineseTraditional);
                Singleton<NativeDataManager>.Instance.SetLanguage(SystemLanguage.ChineseTraditional);
        }
        else if (obj.name == "language7")
        {
                Singleton<LanguageManager>.Instance.setLanguageType(SystemLanguage.Japanese);
                Singleton<NativeDataManager>.Instance.SetLanguage(SystemLanguage.Japanese);
        }
        else if (obj.name == "language8")
        {
                Singleton<LanguageManager>.Instance.setLanguageType(SystemLanguage.Korean);
                Singleton<NativeDataManager>.Instance.SetLanguage(SystemLanguage.Korean);
        }

            // The new language must be set before these three refreshes read it: this panel, the
            // start UI, then LanguageManager's own UI update.
            updateLanguage();
            StartUIUpdateLanguage();
            Singleton<LanguageManager>.Instance.updateUILanguage();

            // The previous selection goes back to a white label with bg_white shown. On a first
            // call from Start with no defaultLanguageNode this is skipped.
            if(this.defaultLanguageNode && this.defaultLanguageNode.transform.FindChild("bg_white") != null && this.defaultLanguageNode.transform.FindChild("bg_red") != null){
                child =  this.defaultLanguageNode.transform.FindChild("bg_red");
                if (child) {
                    child.gameObject.SetActive(false);
                }
                
                label = this.defaultLanguageNode.transform.FindChild("Label").gameObject.GetComponent<UILabel>();
                if(label){
                    label.color = new Color(1.0f, 1.0f, 1.0f);
                }
                
                child = this.defaultLanguageNode.transform.FindChild("bg_white");
                if (child) {
                    child.gameObject.SetActive(true);
                }
            }

            // Remembered so the next click can be compared by name and un-highlighted.
            this.defaultLanguageNode = obj;
        }
    }

    public void SoundEffectControllerButtonCallBack(GameObject obj)
    {
        if (obj != null)
        {
            Singleton<AudioManager>.Instance.playButton();
            // Toggles the stored sound setting, then redraws the switch from the new value.
            Singleton<SoundManager>.Instance.changeSound();
            this.updateSoundControllButtonState(obj);
        }
    }

    public void OnFeedBack(GameObject obj) {
                Singleton<AudioManager>.Instance.playButton();
        DeviceHelper.openFeedBack ();
    }

    public void updateSoundControllButtonState(GameObject obj)
    {
        // Switch layout: when on, the knob child "button" sits at x = 25 with a blue tint; when
        // off, it sits at x = -25 and turns grey (196, 201, 211). y and z are kept. Nothing
        // changes if the object has no UISprite.
        UISprite sprite = obj.GetComponent<UISprite>();
        if (sprite && Singleton<SoundManager>.Instance.getSound())
        {
            Transform child = obj.transform.FindChild("button").transform;
            if (child)
            {
                child.localPosition = new Vector3(25.0f, child.localPosition.y, child.localPosition.z);
            }
            sprite.color = new Color(96.0f / 255.0f, 156.0f / 255.0f, 1 );
        }
        else if (sprite && !Singleton<SoundManager>.Instance.getSound())
        {
            Transform child = obj.transform.FindChild("button").transform;
            if (child)
            {
                child.localPosition = new Vector3(-25.0f, child.localPosition.y, child.localPosition.z);
            }
            sprite.color = new Color(196.0f / 255.0f, 201.0f / 255.0f, 211.0f / 255.0f);
        }
    }

    public void MusicControllButtonCallBack(GameObject obj)
    {
        if (obj != null)
        {
            Singleton<AudioManager>.Instance.playButton();
            Singleton<SoundManager>.Instance.changeMusic();
            this.updateMusicControllButtonState(obj);
        }
    }

    public void updateMusicControllButtonState(GameObject obj)
    {
        // Works like the sound switch, but reads the music setting and uses a darker blue (57,
        // 110, 225) for on.
        UISprite sprite = obj.GetComponent<UISprite>();
        if (sprite && Singleton<SoundManager>.Instance.getMusic())
        {
            Transform child = obj.transform.FindChild("button").transform;
            if (child)
            {
                child.localPosition = new Vector3(25.0f, child.localPosition.y, child.localPosition.z);
            }
            sprite.color = new Color(57.0f / 255.0f, 110.0f / 255.0f, (225.0f / 255.0f));
        }
        else if (sprite && !Singleton<SoundManager>.Instance.getMusic())
        {
            Transform child = obj.transform.FindChild("button").transform;
            if (child)
            {
                child.localPosition = new Vector3(-25.0f, child.localPosition.y, child.localPosition.z);
            }
            sprite.color = new Color(196.0f / 255.0f, 201.0f / 255.0f, 211.0f / 255.0f);
        }
    }

    public void ButtonClose(GameObject obj)
    {
        if (obj) {
            // Hides the close button right away, so it cannot start a second close animation while
            // the tweens run.
            obj.SetActive (false);
        }

        Singleton<AudioManager>.Instance.playButton();
		//弹回的时候，再改变语言
		TweenPosition moveTween = this.gameObject.transform.FindChild("moveContainer1").GetComponent<TweenPosition>();
        if (moveTween)
        {
            moveTween.duration = 0.15f;
            moveTween.delay = 0.15f;
            moveTween.PlayReverse();
            moveTween.style = UITweener.Style.Once;

            EventDelegate.Callback pDelegateMove = delegate 
            {
                Debugger.Log("move finished");
                UIManager.PopUI();

				StartUIUpdateLanguage();
                StartUIUpdateReddot();
            };
            // Adds to onFinished rather than replacing it, so any finish handlers already there
            // still run.
            EventDelegate.Add(moveTween.onFinished, pDelegateMove);
        }

		TweenPosition contentMoveTween = this.gameObject.transform.FindChild("moveContainer2").GetComponent<TweenPosition>();
		if (contentMoveTween)
		{
			// moveContainer2 has no callback and ends at about 0.25 s (0.05 s delay plus 0.2 s),
			// so the pop waits only on moveContainer1.
			contentMoveTween.duration = 0.2f;
			contentMoveTween.delay = 0.05f;
			contentMoveTween.style = UITweener.Style.Once;
            contentMoveTween.PlayReverse();


		}
    }

	void StartUIUpdateLanguage()
	{
		// Finds the start UI through UIManager and tells its LoginPanelManager to relabel. Nothing
		// happens if it is not open.
		GameObject loginUi = UIManager.GetUI(UIType.UI_Start);
		if (loginUi)
		{
			LoginPanelManager startUi = loginUi.GetComponent<LoginPanelManager>();
			if (startUi)
			{
				startUi.updateLanguage();
			}
		}
	}

	void OnApplicationFocus(bool isFocus) {
		if (isFocus) {
			Debugger.Log ("focus is true");
		} else {
			Debugger.Log ("focus is false");
		}
	}

	public void OnPrivacyRightButtonClick()
	{
		// Opens the privacy policy page in an in-app web view.
		DeviceHelper.openURLWebView ("http://www.company.example/protocol/site/privacy.html");
	}

    public void OnRateButtonClick()
    {
        Singleton<AudioManager>.Instance.playButton();
        // Plays the button sound, then lets RateManager open its page.
        RateManager.OpenUrl();
    }
}
