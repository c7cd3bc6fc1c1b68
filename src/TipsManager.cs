/*
 * Queues and shows in-game tips. Skill and defeat tips share one on-screen slot. showTips spawns
 * the "tips" prefab right away only when both queues are empty; otherwise it just enqueues the
 * data. The head of a queue holds the shown tip's GameObject. When a TipsController raises
 * eEventTipsSkill or eEventTipsDefeat, the matching handler dequeues and destroys that head, then
 * shows the next tip, trying pending skill tips before defeat tips. OnStart must run so those
 * events are handled. showTipOnce stacks short "tips1" messages, at most three at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One queued tip. obj stays null until the tip is shown, and only a queue head ever gets one.
/// </summary>
public class TipData
{
    public TipType type;
    public int skillId;
    public string name1;
    public string name2;

    public GameObject obj;
}

public class TipsManager : Singleton<TipsManager>
{

    /// <summary>
    /// Local position under UITipsPanel for skill and defeat tips. showTipOnce and showTipOnceLong
    /// take their position from the caller instead.
    /// </summary>
    public Vector3 tipPosition;

    /// <summary>
    /// Newest first: index 0 is the most recent tips1 message, and the last index is the oldest.
    /// </summary>
    List<Tips1DestroyBehaviour> tips1List = new List<Tips1DestroyBehaviour>();

    int tipsMaxCount = 3;

    public Queue<TipData> tipsSkill = new Queue<TipData>();
    public Queue<TipData> tipsDefeat = new Queue<TipData>();

    public void OnStart()
    {
        EventDispatcher.instance.AddEventListener(EventNameList.eEventTipsSkill, EventHandlerSkill);
        EventDispatcher.instance.AddEventListener(EventNameList.eEventTipsDefeat, EventHandlerDefeat);
    }

    void OnDestroy()
    {
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventTipsSkill, EventHandlerSkill);
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventTipsDefeat, EventHandlerDefeat);
    }

    /// <summary>
    /// Assumes the finished tip is the head of tipsSkill. Example: skill queue [A shown, B] and
    /// defeat queue [C]. When A finishes, A is destroyed and B is shown; when B finishes, C is
    /// shown.
    /// </summary>
    void EventHandlerSkill(object data)
    {
        if (tipsSkill.Count > 0)
        {
            TipData d = tipsSkill.Dequeue();
            GameObject.Destroy(d.obj);

            if (tipsSkill.Count > 0)
            {
                GameObject goTip = GameObject.Instantiate((GameObject)Resources.Load("prefab/Tips/tips")) as GameObject;
                goTip.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
                goTip.transform.localPosition = tipPosition;
                TipData data2 = tipsSkill.Peek();
                data2.obj = goTip;
                goTip.GetComponent<TipsController>().setSkill(data2.skillId);
            }
            else if (tipsDefeat.Count > 0)
            {
                GameObject goTip = GameObject.Instantiate((GameObject)Resources.Load("prefab/Tips/tips")) as GameObject;
                goTip.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
                goTip.transform.localPosition = tipPosition;
                TipData data2 = tipsDefeat.Peek();
                data2.obj = goTip;
                goTip.GetComponent<TipsController>().setDefeated(data2.name1, data2.name2);
            }
        }
    }

    /// <summary>
    /// Mirrors the skill handler, including trying skill tips first. A waiting defeat tip therefore
    /// stays queued while skill tips keep arriving.
    /// </summary>
    void EventHandlerDefeat(object data)
    {
        if (tipsDefeat.Count > 0)
        {
            TipData d = tipsDefeat.Dequeue();
            GameObject.Destroy(d.obj);

            if (tipsSkill.Count > 0)
            {
                GameObject goTip = GameObject.Instantiate((GameObject)Resources.Load("prefab/Tips/tips")) as GameObject;
                goTip.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
                goTip.transform.localPosition = tipPosition;
                TipData data2 = tipsSkill.Peek();
                data2.obj = goTip;
                goTip.GetComponent<TipsController>().setSkill(data2.skillId);
            }
            else if (tipsDefeat.Count > 0)
            {
                GameObject goTip = GameObject.Instantiate((GameObject)Resources.Load("prefab/Tips/tips")) as GameObject;
                goTip.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
                goTip.transform.localPosition = tipPosition;
                TipData data2 = tipsDefeat.Peek();
                data2.obj = goTip;
                goTip.GetComponent<TipsController>().setDefeated(data2.name1, data2.name2);
            }
        }
    }

    /// <summary>
    /// The slot counts as free only when both queues are empty. Otherwise the tip waits with obj
    /// null until a handler shows it.
    /// </summary>
    public void showTips(int skillId)
    {
        if (tipsSkill.Count == 0 && tipsDefeat.Count == 0)
        {
            GameObject goTip = GameObject.Instantiate((GameObject)Resources.Load("prefab/Tips/tips")) as GameObject;
            goTip.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
            goTip.transform.localPosition = tipPosition;
            TipData data = new TipData();
            data.type = TipType.ETip_Skill;
            data.skillId = skillId;
            data.obj = goTip;
            tipsSkill.Enqueue(data);
            goTip.GetComponent<TipsController>().setSkill(skillId);
        }
        else
        {
            TipData data = new TipData();
            data.type = TipType.ETip_Skill;
            data.skillId = skillId;
            tipsSkill.Enqueue(data);
        }
    }

    public void showTips(string name1, string name2)
    {

        if (tipsSkill.Count == 0 && tipsDefeat.Count == 0)
        {
            GameObject goTip = GameObject.Instantiate((GameObject)Resources.Load("prefab/Tips/tips")) as GameObject;
            goTip.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
            goTip.transform.localPosition = tipPosition;
            goTip.GetComponent<TipsController>().setDefeated(name1, name2);
            TipData data = new TipData();
            data.type = TipType.ETip_Defeat;
            data.name1 = name1;
            data.name2 = name2;
            data.obj = goTip;
            tipsDefeat.Enqueue(data);
        }
        else
        {
            TipData data = new TipData();
            data.type = TipType.ETip_Defeat;
            data.name1 = name1;
            data.name2 = name2;
            tipsDefeat.Enqueue(data);
        }

    }

    /// <summary>
    /// Adds a TitleUp object under parent with unit local scale, tilted 90 degrees about X, named
    /// "skillup", with text from Utils.getTitle(index).
    /// </summary>
    public void showTitle(GameObject parent, int index)
    {
        GameObject titleObj = GameObject.Instantiate((GameObject)Resources.Load("prefab/Animator/TitleUp"), Vector3.zero, Quaternion.identity) as GameObject;
        titleObj.transform.parent = parent.transform;
        titleObj.transform.localScale = Vector3.one;
        titleObj.transform.name = "skillup";

        titleObj.transform.localRotation = Quaternion.Euler(90, 0, 0);
        titleObj.transform.GetComponent<TextMesh>().text = Utils.getTitle(index);
    }

    /// <summary>
    /// 显示提示一次
    /// </summary>
    public void showTipOnce(string text, Vector3 pos, bool bForceShow = false)
    {
        // During the first game or any guide step, the no-network tip is dropped even when
        // bForceShow is true. The check compares text with the localized string, so it only
        // matches callers that pass exactly that translation.
        if (Singleton<UserDataManager>.Instance.getIsFirstGame() || Singleton<GuideManager>.Instance.guideStep != eGuideStep.None)
        {
            //新手引导不显示断网提示
            if (text == Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"))
            {
                return;
            }
        }

        // Outside those cases, the no-network tip is dropped while the network is ready, unless
        // bForceShow is set.
        if (!bForceShow && DeviceHelper.isNetworkReady() && text == Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"))
        {
            return;
        }

        GameObject goTip = GameObject.Instantiate((GameObject)Resources.Load("prefab/Tips/tips1")) as GameObject;
        goTip.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
        goTip.transform.localPosition = pos;

        UILabel txt = goTip.GetComponent<UILabel>();
        txt.text = text;

        UISprite bg = goTip.transform.Find("bg").GetComponent<UISprite>();
        bg.width = txt.width + 200;

        // Every message already listed moves up 10 units and is told to update its position and
        // fade out. The new one then goes to the front. Example: with three shown, a fourth pushes
        // them up, and Insert destroys the oldest.
        for (int i = 0; i < tips1List.Count; i++)
        {
            tips1List[i].transform.localPosition += Vector3.up * 10;
            tips1List[i].OnUpdatePos();
            tips1List[i].OnFadeOut();
        }

        Insert(goTip.transform.GetComponent<Tips1DestroyBehaviour>());
    }

    /// <summary>
    /// 显示提示 永久持久
    /// </summary>
    public void showTipOnceLong(string text, Vector3 pos)
    {
        GameObject goTip = GameObject.Instantiate((GameObject)Resources.Load("prefab/Tips/tips2")) as GameObject;
        goTip.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
        goTip.transform.localPosition = pos;

        UILabel txt = goTip.GetComponent<UILabel>();
        txt.text = text;

        UISprite bg = goTip.transform.Find("bg").GetComponent<UISprite>();
        bg.width = txt.width + 200;
    }
    /// <summary>
    /// 联机对战提示
    /// </summary>
    public void showTeamTips(int index)
    {
        // The popup is parented to UIRoot, and setTips runs before the popup's own Start.
        GameObject goTip = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/TeamTips") as GameObject);
        goTip.GetComponent<TeamTipsEasy>().setTips(index);
    }

    // The team error codes map onto the tip labels of TeamTipsEasy.setTips.
    public void showTeamTips(TeamManager.ERROR_CODE code)
    {
        // Example: ERROR_CODE_Team_full maps to 3 and shows Label_Full. Any code not listed maps
        // to 6, the network-exception label.
        switch (code)
        {
            case TeamManager.ERROR_CODE.ERROR_CODE_INPUT_ERROR: showTeamTips(1); break;
            case TeamManager.ERROR_CODE.ERROR_CODE_TeamID_error: showTeamTips(2); break;
            case TeamManager.ERROR_CODE.ERROR_CODE_Team_full: showTeamTips(3); break;
            default: showTeamTips(6); break;
        }
    }

    /// <summary>
    /// Removes from the oldest end until only tipsMaxCount remain. An entry whose GameObject is
    /// already destroyed tests false here and is only dropped from the list.
    /// </summary>
    public void Insert(Tips1DestroyBehaviour tips1Behaviour)
    {
        tips1List.Insert(0,tips1Behaviour);

        while (tips1List.Count > tipsMaxCount)
        {
            if (tips1List[tips1List.Count - 1].gameObject)
            {
                GameObject.Destroy(tips1List[tips1List.Count - 1].gameObject);
            }
           
            tips1List.RemoveAt(tips1List.Count - 1);
        }
    }

    /// <summary>
    /// Returns false when the behaviour is not in the list.
    /// </summary>
    public bool Remove(Tips1DestroyBehaviour tips1)
    {
        return tips1List.Remove(tips1);
    }
}
