/*
 * Shows a short team message picked by an integer code, then destroys its own GameObject. Start
 * fills every label from the language table. setTips turns on the label for the code and schedules
 * destroyme 1.5 seconds later. TipsManager.showTeamTips calls setTips right after creating the
 * popup, which is before Start runs, so the label it turns on is localized afterwards and still
 * shows translated text.
 */
using UnityEngine;

public class TeamTipsEasy : MonoBehaviour {

    public UILabel Label_Null;
    public UILabel Label_Erro;
    public UILabel Label_Full;
    public UILabel Label_Kickedout;
    public UILabel Label_Jiesan;
    public UILabel Label_NetException;
    public UILabel Label_Renshu;

    void Start () {
        initLanguage();
	}

	void Update () {
	
	}

    /// <summary>
    /// Codes 1 to 7 each turn on one label. Any other value, such as 0 or 8, falls back to the
    /// network-exception label, the same as code 6. Nothing here turns a label off, so a second
    /// call adds a second visible label.
    /// </summary>
    public void setTips(int code)
    {
        switch (code)
        {
            case 1:
                Label_Null.gameObject.SetActive(true);
                break;
            case 2:
                Label_Erro.gameObject.SetActive(true);
                break;
            case 3:
                Label_Full.gameObject.SetActive(true);
                break;
            case 4:
                Label_Kickedout.gameObject.SetActive(true);
                break;
            case 5:
                Label_Jiesan.gameObject.SetActive(true);
                break;
            case 6:
                Label_NetException.gameObject.SetActive(true);
                break;
            case 7:
                Label_Renshu.gameObject.SetActive(true);
                break;
            default:
                Label_NetException.gameObject.SetActive(true);
                break;
        }
        // Invoke finds the method by its string name, so renaming destroyme without changing this
        // string means the popup is never destroyed. Each call to setTips schedules one more
        // destroy.
        Invoke("destroyme", 1.5f);
    }

    private void initLanguage()
    {
        Label_Null.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_tips_easy_null");
        Label_Erro.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_tips_easy_erro");
        Label_Full.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_tips_easy_full");
        Label_Kickedout.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_tips_easy_kickedout");
        Label_Jiesan.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_tips_easy_jiesan");
        Label_NetException.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_tips_easy_netexception");
        // Label_Renshu takes its text from the team_btn_alert key, not from one of the
        // team_tips_easy keys.
        Label_Renshu.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_btn_alert");
    }

    private void destroyme()
    {
        Destroy(gameObject);
    }
}
