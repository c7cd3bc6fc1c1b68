/*
 * A mode-select panel with two start buttons. Either click plays the button sound, sets the mode
 * on GameLogic.ModeManager (eOneLimited for the timed button, eOneUnlimited for the traditional
 * one) and then asks the LoginPanelManager on the start UI to begin an online game. The mode is
 * set first so it is already in place when startOnlineGame runs. OnReturnBtnClick plays the sound
 * and pops the UI.
 */
using UnityEngine;

/// <summary>
/// 限时赛界面
/// </summary>
public class TimeActivityPanel : MonoBehaviour
{
    public UIButton timeStartGameBtn;
    public UIButton traditionStartGameBtn;
    public UILabel normalTitleLabel;
    public UILabel normalInfoLabel;
    public UILabel normalBtnLabel;
    public UILabel testTitleLabel;
    public UILabel testInfoTitleLabel;
    public UILabel testInfoLabel;
    public UILabel testAlertLabel;
    public UILabel testBtnLabel;

    // Use this for initialization
    void Start()
    {
        // Either button reference may be empty; a missing one just leaves that mode with no click
        // handler.
        if (timeStartGameBtn)
        {
            UIEventListener.Get(timeStartGameBtn.gameObject).onClick = timeGameControllButtonCallBack;
        }
        if (traditionStartGameBtn)
        {
            UIEventListener.Get(traditionStartGameBtn.gameObject).onClick = traditionGameControllButtonCallBack;
        }
    }

    private void initUI()
    {
        normalTitleLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("endless_mode");
        normalInfoLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("Traditional_mode");
        normalBtnLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("start_game");
        testTitleLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("championship_mode");
        testInfoTitleLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("test");
        testInfoLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("championship_info");
        testAlertLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("championship_end_time");
        testBtnLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("start_game");
    }

    public void timeGameControllButtonCallBack(GameObject obj)
    {
        // When obj is null the call does nothing at all, not even the sound or the mode change.
        if (obj != null)
        {
            Singleton<AudioManager>.Instance.playButton();
            GameLogic.ModeManager.setModeType(EModeType.eOneLimited);
            loginPanelStartOnlineGame();
        }
    }

    public void traditionGameControllButtonCallBack(GameObject obj)
    {
        if (obj != null)
        {
            Singleton<AudioManager>.Instance.playButton();
            GameLogic.ModeManager.setModeType(EModeType.eOneUnlimited);
            loginPanelStartOnlineGame();
        }
    }

    /// <summary>
    /// If the start UI is not found, or has no LoginPanelManager, no game starts. The mode set by
    /// the caller stays changed.
    /// </summary>
    private void loginPanelStartOnlineGame()
    {
        GameObject startPanelObj = UIManager.GetUI(UIType.UI_Start);
        if (startPanelObj)
        {
            LoginPanelManager loginPanel = startPanelObj.GetComponent<LoginPanelManager>();
            if (loginPanel)
            {
                loginPanel.startOnlineGame();
            }
        }
    }

    public void OnReturnBtnClick()
    {
        Singleton<AudioManager>.Instance.playButton();
        UIManager.PopUI();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
