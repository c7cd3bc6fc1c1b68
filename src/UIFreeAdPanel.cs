/*
 * Runs a rewarded-video panel that offers gold. initUI fills the text from LanguageManager, shows
 * a fixed reward of 400 and then calls refreshUI. refreshUI asks AdsManager whether the login
 * video can be shown and how many videos are left, then sets the play button, its disabled sprite
 * and the alert text. OnPlayBtnClick asks AdsManager to play the video, and videoComplete plays
 * the reward animation and refreshes again. The codes 4, 1 and 2 are passed to
 * LorvelixUtils.reportAdsArchive at those steps.
 */
using UnityEngine;

public class UIFreeAdPanel : MonoBehaviour {

    public UILabel titleLabel;
    public UILabel desLabel;
    public UILabel goldLabel;
    public UILabel alertLabel;
    public UIButton playBtn;
    public UILabel btnLabel;
    public UISprite disableSp;

	public UIWidget actWidget;
    public UILabel disBtnLabel;

    // Use this for initialization
    void Start()
    {
        initUI();
    }

    void initUI()
    {
		
		titleLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID ("ads_free_goldencoins_title");
        desLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("ads_free_goldencoins_desc1");
        goldLabel.text = "x" + 400;
        btnLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("ads_free_goldencoins_watch_button");

        disBtnLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("ads_free_goldencoins_watch_button");

		// Requires actWidget to have a child named Number that carries a UILabel; the reward
		// animation later shows this widget.
		UILabel mUILabel = actWidget.transform.FindChild("Number").GetComponent<UILabel>();
		mUILabel.text = 400.ToString();

        refreshUI();
    }

    public void refreshUI()
    {
        LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO, 4);
        bool inCD = Singleton<AdsManager>.Instance.loginVideoIsCanShow();
        string alertStr = Singleton<LanguageManager>.Instance.getLanguageByTID("ads_free_goldencoins_desc2");
        // When loginVideoIsCanShow returns false, the button is disabled and the alert becomes
        // tips2 in NGUI colour markup. When it returns true, the button is enabled only if
        // curVideoNum is above zero.
        if (!inCD)
        {
            alertStr = "[3A4152FF]" + Singleton<LanguageManager>.Instance.getLanguageByTID("ads_free_goldencoins_tips2") + "[-]"; 
            playBtn.isEnabled = false;
        }
        else
        {
            if (Singleton<AdsManager>.Instance.curVideoNum > 0)
            {
                playBtn.isEnabled = true;
            }
            else
            {
                playBtn.isEnabled = false;
            }
        }

        // A count of zero or less replaces the alert with tips1 in either branch, so tips1 wins
        // over tips2. Example: showable false and curVideoNum 0 gives tips1 and a disabled button.
        if (Singleton<AdsManager>.Instance.curVideoNum <= 0)
        {
            alertStr = "[3A4152FF]" + Singleton<LanguageManager>.Instance.getLanguageByTID("ads_free_goldencoins_tips1") + "[-]"; 
        }

        // Any {0} placeholder in the localized text is filled with the remaining video count.
        alertLabel.text = string.Format(alertStr, Singleton<AdsManager>.Instance.curVideoNum.ToString());

        // The play button and disableSp are switched as a pair, so exactly one of them is active.
        if (playBtn.isEnabled)
        {
            LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO, 1);
            playBtn.gameObject.SetActive(true);
            disableSp.gameObject.SetActive(false);
        }
        else
        {
            playBtn.gameObject.SetActive(false);
            disableSp.gameObject.SetActive(true);
        }
    }

    public void OnReturnBtnClick()
    {
        Singleton<AudioManager>.Instance.playButton();
        UIManager.PopUI();
    }

    public void OnPlayBtnClick()
    {
        Singleton<AudioManager>.Instance.playButton();
        // A false result means playback did not start, so the panel refreshes to match AdsManager.
        // A true result reports code 2.
        bool isCanPlay = Singleton<AdsManager>.Instance.showLoginVideo(true);
        if (!isCanPlay)
        {
            refreshUI();
        }
        else
        {
            LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO, 2);
        }
    }

    public void videoComplete()
    {
        showRewardAnimation();

        refreshUI();
    }

    public void showRewardAnimation()
    {
        actWidget.gameObject.SetActive(true);
        TweenPosition tp = actWidget.GetComponent<TweenPosition>();
        TweenAlpha ta = actWidget.GetComponent<TweenAlpha>();

        if (tp)
        {
            // Resetting first makes the tween restart from its start values even after an earlier
            // run has finished.
            tp.ResetToBeginning();
            tp.PlayForward();

            // The position tween's end hides the widget again; the alpha tween plays alongside it
            // but does not hide anything.
            EventDelegate.Callback callbackOption = delegate() {
               actWidget.gameObject.SetActive(false);
            };

            EventDelegate.Add(tp.onFinished, callbackOption);
        }

        if (ta)
        {
            ta.ResetToBeginning();
            ta.PlayForward();
        }

    }
}
