/*
 * A confirm/cancel dialog whose message depends on a mode code. setTips stores the code and turns
 * on the matching label. For mode 7 it also builds a purchase prompt from config. Start localizes
 * the fixed labels and sends both button clicks to buttonClicked. buttonClicked pops the UI and
 * reports the stored mode with 1 for confirm or 0 for cancel to the callback set through
 * setButtonCallback. If no callback was set, a click still closes the dialog but reports nothing.
 */
using UnityEngine;

public class TeamTipsSelected : MonoBehaviour
{

    public UILabel Label_Dissolve;
    public UILabel Label_Leave;
    public UILabel Label_Gohome;

    public UILabel Label_Cancel;
    public UILabel Label_Confirm;
    public UILabel Label_TryAgain;
    public UILabel Label_Gold;
    public UILabel Label_Diamond;
    public UILabel Label_Pay;
    public UIButton Button_Confirm;
    public UIButton Button_Cancel;

    /// <summary>
    /// Holds the code last passed to setTips and is sent back as the first callback argument. It
    /// stays 0 if setTips is never called.
    /// </summary>
    int mode;

    ButtonCallback buttonCallback;

    public SkinItemConfig config;

    public void setButtonCallback(ButtonCallback cback)
    {
        buttonCallback = cback;
    }

    void Start()
    {
        initLanguage();

        UIEventListener.Get(Button_Confirm.gameObject).onClick = buttonClicked;
        UIEventListener.Get(Button_Cancel.gameObject).onClick = buttonClicked;
    }

    void Update()
    {

    }

    /// <summary>
    /// A code outside 1 to 7 is still stored in mode, but no label is turned on.
    /// </summary>
    public void setTips(int code)
    {
        mode = code;
        switch (code)
        {
            case 1:
                Label_Dissolve.gameObject.SetActive(true);
                break;
            case 2:
                Label_Leave.gameObject.SetActive(true);
                break;
            case 3:
                Label_Gohome.gameObject.SetActive(true);
                break;
            case 4:
                Label_TryAgain.gameObject.SetActive(true);
                break;
            case 5:
                Label_Gold.gameObject.SetActive(true);
                break;
            case 6:
                Label_Diamond.gameObject.SetActive(true);
                break;
            case 7:
                Label_Pay.gameObject.SetActive(true);
                // config must be assigned before setTips(7). buy 1 uses the "Golden" currency text
                // and buy 2 the diamond text. Any other value leaves Label_Pay with whatever text
                // it already had, because initLanguage never sets it. The format gets the price as
                // {0}, the currency as {1} and the skin name as {2}; for example, skin id 12 looks
                // up skin_name_12.
                if (config.buy == 1)
                {
                    Label_Pay.GetComponent<UILabel>().text = string.Format(
                        Singleton<LanguageManager>.Instance.getLanguageByTID("store_twice_confirm"),
                        config.skinPrice, Singleton<LanguageManager>.Instance.getLanguageByTID("Golden"),
                        Singleton<LanguageManager>.Instance.getLanguageByTID(string.Format("skin_name_{0}", config.id)));
                }
                else if (config.buy == 2)
                {
                    Label_Pay.GetComponent<UILabel>().text = string.Format(
                        Singleton<LanguageManager>.Instance.getLanguageByTID("store_twice_confirm"),
                        config.skinPrice, Singleton<LanguageManager>.Instance.getLanguageByTID("result_reward_diamond"),
                        Singleton<LanguageManager>.Instance.getLanguageByTID(string.Format("skin_name_{0}", config.id)));
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// initLanguage does not write Label_Pay, so a purchase text set by setTips before Start is not
    /// overwritten when Start runs.
    /// </summary>
    private void initLanguage()
    {
        Label_Dissolve.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_tips_selected_dissolve");
        Label_Leave.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_tips_selected_leave");
        Label_Gohome.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_tips_selected_gohome");
        Label_TryAgain.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection");
        Label_Gold.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("coins_not_enough_desc");
        Label_Diamond.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("gems_not_enough_desc");
        Label_Cancel.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("button_cancel");
        Label_Confirm.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("button_confirm");
    }

    void buttonClicked(GameObject obj)
    {
        // The UI is popped before the callback runs, so anything the callback opens comes after
        // this pop. The second argument is 1 for confirm and 0 for cancel.
        if (obj == Button_Confirm.gameObject)
        {
            UIManager.PopUI();
            if (buttonCallback != null)
            {
                buttonCallback.Invoke(mode, 1);
            }
        }
        else if (obj == Button_Cancel.gameObject)
        {
            UIManager.PopUI();
            if (buttonCallback != null)
            {
                buttonCallback.Invoke(mode, 0);
            }
        }
    }
}
