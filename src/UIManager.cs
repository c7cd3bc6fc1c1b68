/*
 * Keeps a stack of open NGUI panels. CreateUI maps a UIType to a prefab under Resources/UIPanels,
 * instantiates it under GameValues.UIRoot, wraps it in a UIClass and pushes it. It returns that
 * wrapper, or null when a guard refuses. GetUI, GetStackTopUIType and check read the stack, and
 * PopUI, PopUI(type), PopAll and RemoveUI destroy each panel they take off it. Message tips live
 * on a separate message_stack. One loading panel is tracked in loadObject: showLoading creates and
 * destroys it, and the setLoading methods forward values to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pairs a panel's UIType with its instantiated GameObject. Entries of both stacks are UIClass, and
/// obj is what the pop and remove methods destroy.
/// </summary>
public class UIClass
{
    public UIType type;

    public GameObject obj;
}

public class UIManager
{
    /// <summary>
    /// The main panel stack, with the most recently created panel on top. In the code shown, only
    /// CreateUI pushes onto it, and each removal destroys the removed entry's obj.
    /// </summary>
    public static Stack<UIClass> m_stack = new Stack<UIClass>();

    /// <summary>
    /// Holds UI_MessageTips panels only, so a message tip is never seen by check, GetUI or
    /// GetStackTopUIType. PopMessageUI empties it one entry at a time.
    /// </summary>
    public static Stack<UIClass> message_stack = new Stack<UIClass>();

    public static bool IsLoading()
    {
        // loadObject is a UnityEngine.Object, whose == is overloaded, so this also reports false
        // once a destroyed loading panel is actually gone, even though the field itself is not
        // cleared.
        return loadObject != null;
    }

    /// <summary>
    /// Most cases follow one pattern: return null if check finds the same type on top, instantiate
    /// the prefab under UIRoot, then push the wrapper and return it. A UIType with no case leaves
    /// uiClass null and returns null without touching the stack.
    /// </summary>
    static public UIClass CreateUI(UIType _type)
    {
        UIClass uiClass = null;
        Debugger.Log("***********createui type is " + _type);
        switch(_type)
        {
            case UIType.UI_Start:
                if (!check(_type))
                {
                    return null;
                }
                // Before the login panel opens, the moveJoy and arrowJoy objects and
                // SkillManager's SkillObject are deactivated if they exist, and TempNetData's
                // gameState becomes E_Game_In_Start.
                if(Singleton<GameValues>.Instance.moveJoy){
                    Singleton<GameValues>.Instance.moveJoy.SetActive(false);
                }
                if (Singleton<GameValues>.Instance.arrowJoy)
                {
                    Singleton<GameValues>.Instance.arrowJoy.SetActive(false);
                }
                if (Singleton<SkillManager>.Instance.SkillObject != null)
                {
                    Singleton<SkillManager>.Instance.SkillObject.SetActive(false);
                }
                
                Singleton<TempNetData>.Instance.gameState = GameState.E_Game_In_Start;
                GameObject tempObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/LoginPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = tempObj;
                m_stack.Push(uiClass);
                break;
            // UI_Reconnecting builds nothing, so it returns null and the stack is unchanged.
            case UIType.UI_Reconnecting:
                break;
            case UIType.UI_TeamEasyTips:
                // The tip is shown by TipsManager.showTeamTips and removes itself, so no panel is
                // created or stacked for it here.
                break;
            case UIType.UI_ChooseSkinPanel:
                if(!check(_type))
                {
                    return null;
                }
                // The skin and settings panels also set gameState to E_Game_In_Start. The other
                // cases leave gameState as it is.
                Singleton<TempNetData>.Instance.gameState = GameState.E_Game_In_Start;
                GameObject clickSkinObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/ChooseSkinPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = clickSkinObj;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_SettingPanel:
                if(!check(_type))
                {
                    return null;
                }
                Singleton<TempNetData>.Instance.gameState = GameState.E_Game_In_Start;
                GameObject settingObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/SetingPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = settingObj;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_GuideEnd:
                if(!check(_type))
                {
                    return null;
                }
                GameObject guideEndObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/GuideEndPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = guideEndObj;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_GameOver:
                if(!check(_type))
                {
                    return null;
                }
                GameObject gameOverOjb = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/GameOverPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = gameOverOjb;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_Team:
                if(!check(_type))
                {
                    return null;
                }
                GameObject teamObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/TeamPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = teamObj;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_CreateTeam:
                if(!check(_type))
                {
                    return null;
                }
                GameObject createTeamObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/TeamCreatePanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = createTeamObj;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_TeamSelectTips:
                if(!check(_type))
                {
                    return null;
                }
                GameObject teamSelectTipsObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/TeamTips2") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = teamSelectTipsObj;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_FreeAd:
                if (!check(_type))
                {
                    return null;
                }
                GameObject freeAdObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/AdPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = freeAdObj;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_RoomOver:
                if(!check(_type))
                {
                    return null;
                }
            Debugger.Log("***&&&create UI_RoomOver");
              GameObject roomOverPanelObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/RoomOverPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = roomOverPanelObj;
                m_stack.Push(uiClass);
                break;
            // The braces give each case its own scope, which lets several cases reuse the local
            // name roomOverObj.
            case UIType.UI_Team5V5Over:
            {
                if(!check(_type))
                {
                    return null;
                }
                GameObject roomOverObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/Team5V5OverPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = roomOverObj;
                m_stack.Push(uiClass);
                break;
            }
            case UIType.UI_TimeActiviyPanel:
            {
                if(!check(_type))
                {
                    return null;
                }
                GameObject roomOverObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/TimerActivityPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = roomOverObj;
                m_stack.Push(uiClass);
                break;
            }
            case UIType.UI_UpdateTips:
            {
                if(!check(_type))
                {
                    return null;
                }
                GameObject roomOverObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/UpdateTips") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = roomOverObj;
                m_stack.Push(uiClass);
                break;
            }
            case UIType.UI_NetBadTips:
            {
                if(!check(_type))
                {
                    return null;
                }
                GameObject roomOverObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/Tips_button1") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = roomOverObj;
                // NetBadTips is added to the new instance after it is created, so only this
                // instance of the Tips_button1 prefab carries that component.
                roomOverObj.AddComponent<NetBadTips>();
                m_stack.Push(uiClass);
                break;
            }
            case UIType.UI_CommonTips:
            {
                if(!check(_type))
                {
                    return null;
                }
                GameObject roomOverObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/CommonTipsPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = roomOverObj;
                m_stack.Push(uiClass);
                break;
            }
            case UIType.UI_Team5V5Pre:
            {
                if(!check(_type))
                {
                    return null;
                }
                GameObject roomOverObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/Team5V5PlanPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = roomOverObj;
                m_stack.Push(uiClass);
                break;
            }
            case UIType.UI_Team5V5Panel:
            {
                // This panel is refused outright while the mode is battle royale or qualifying. It
                // is also refused while a battle royale or qualifying panel is anywhere in the
                // stack, not only on top.
                if (GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale
                    || GetUI(UIType.UI_BattleRoyalePanel)
                    || GameLogic.ModeManager.getModeType() == EModeType.eQualifying
                    || GetUI(UIType.UI_QualifyingReady)
                    || GetUI(UIType.UI_QualifyingSelect))
                {
                    return null;
                }

                // Any open message tip is destroyed first. This happens even when check then
                // refuses a duplicate, so a refused request still removes the tip.
                PopMessageUI();

                if(!check(_type))
                {
                    return null;
                }
                GameObject roomOverObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/Team5V5Panel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = roomOverObj;
                m_stack.Push(uiClass);
                break;
            }
            case UIType.UI_MessageTips:
            {
                // Only one message tip may exist: an existing UI_MessageTips anywhere in
                // message_stack refuses the request. The new tip is pushed onto message_stack
                // rather than m_stack.
                if(GetMessageUI(UIType.UI_MessageTips))
                {
                    return null;
                }

                GameObject roomOverObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/MessageTips") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = roomOverObj;
                message_stack.Push(uiClass);
                break;
            }
            case UIType.UI_Team5V5Return:
            {
                // ReturnGame, MoreGames and Share use GetUI instead of check. They are refused
                // when the same type is anywhere in the stack, not only on top.
                if(GetUI(UIType.UI_Team5V5Return))
                {
                    return null;
                }

                GameObject roomOverObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/ReturnGame") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = roomOverObj;
                m_stack.Push(uiClass);
                break;
            }
            case UIType.UI_MoreGames:
            {
                if(GetUI(UIType.UI_MoreGames))
                {
                    return null;
                }

                GameObject roomOverObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/MoreGamePanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = roomOverObj;
                m_stack.Push(uiClass);
                break;
            }
            case UIType.UI_SharePanel:
            {
                if(GetUI(UIType.UI_SharePanel))
                {
                    return null;
                }

                GameObject roomOverObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/SharePanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = roomOverObj;
                m_stack.Push(uiClass);
                break;
            }
            case UIType.UI_SingleLimitedResultView:
                if(!check(_type))
                {
                    return null;
                }
                GameObject timerOverObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/TimerOverPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = timerOverObj;
                m_stack.Push(uiClass);
                break;
                
            // Both store types share the StorePanel prefab, and the requested type is passed to
            // its StorePanelManager. The entry keeps the exact type, so check lets a diamond store
            // open over a gold store.
            case UIType.UI_DiamondStore:
            case UIType.UI_GlodCoinStore:
                if (!check(_type))
                {
                    return null;
                }
                GameObject shopObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/StorePanel") as GameObject);
                // The StorePanel prefab must carry a StorePanelManager, because its SetStoreType
                // is called directly.
                StorePanelManager shopObjSp = shopObj.GetComponent<StorePanelManager>();
                shopObjSp.SetStoreType(_type);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = shopObj;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_newMoneySystem:
                if (!check(_type))
                {
                    return null;
                }
                GameObject giftUI = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/GiftPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = giftUI;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_GIFT_BOX:
                if (!check(_type))
                {
                    return null;
                }
                GameObject boxPanel = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/BoxPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = boxPanel;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_FirstCharge:
                if (!check(_type))
                {
                    return null;
                }
                GameObject firstPayPanel = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/FirstPayPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = firstPayPanel;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_UpdateTips2:
                if (!check(_type))
                {
                    return null;
                }
                GameObject roomOverObj2 = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/UpdateTips2") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = roomOverObj2;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_FirstChargeSuc:
                if (!check(_type))
                {
                    return null;
                }
                GameObject firstPayPanel2 = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/FirstPayPanel2") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = firstPayPanel2;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_NewHeroPanel:
                if(!check(_type))
                {
                    return null;
                }
                GameObject newHeroPanel = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/NewHeroPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = newHeroPanel;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_RelivePanel:
                if(!check(_type))
                {
                    return null;
                }
                GameObject accidentObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/ResurrectionPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = accidentObj;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_NoticePanel:
                if(!check(_type))
                {
                    return null;
                }
                GameObject noticePanelObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/NoticePanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = noticePanelObj;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_BattleRoyalePanel:
                if(!check(_type))
                {
                    return null;
                }
                GameObject battleRoyalePanel = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/BattleRoyalePanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = battleRoyalePanel;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_BattleRoyaleEndPanel:
                if(!check(_type))
                {
                    return null;
                }
                GameObject battleRoyaleOverPanel = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/BattleRoyaleOverPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = battleRoyaleOverPanel;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_QualifyingReady:
                if(!check(_type))
                {
                    return null;
                }
                GameObject qualifyingReady = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/TeamQualifyingPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = qualifyingReady;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_QualifyingSelect:
                if(!check(_type))
                {
                    return null;
                }
                GameObject qualifyingSelect = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/TeamQualifyingSelectPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = qualifyingSelect;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_QualifyInfo:
                if (!check(_type))
                {
                    return null;
                }
                GameObject qualifyInfoPanel = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/QualifyingInfoPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = qualifyInfoPanel;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_QualifyingRewardInfo:
                if(!check(_type))
                {
                    return null;
                }
                GameObject qualifyingRewardInfo = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/TeamQualifyingInfoPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = qualifyingRewardInfo;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_QualifyingSettlement:
                if(!check(_type))
                {
                    return null;
                }
                GameObject qualifyingSettlement = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/TeamQualifyingOverPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = qualifyingSettlement;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_QualifyingSeasonSettlement:
                if(!check(_type))
                {
                    return null;
                }
                // Season settlement opens only when it isn't already on top, getIsFirstGame is
                // false and the start panel is somewhere in the stack. It loads the same
                // QualifyingInfoPanel prefab as UI_QualifyInfo.
                if (Singleton<UserDataManager>.Instance.getIsFirstGame())
                {
                    return null;
                }
                if (!GetUI(UIType.UI_Start))
                {
                    return null;
                }
                GameObject qualifyingInfo = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/QualifyingInfoPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = qualifyingInfo;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_BuyHeroActivities:
                if(!check(_type))
                {
                    return null;
                }
                // Same first-game rule as season settlement, but either the start panel or the
                // skin panel in the stack is enough.
                if (Singleton<UserDataManager>.Instance.getIsFirstGame())
                {
                    return null;
                }
                if (!GetUI(UIType.UI_Start) && !GetUI(UIType.UI_ChooseSkinPanel))
                {
                    return null;
                }
                GameObject heroActivity = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot,Resources.Load("UIPanels/ChristmasHeroPanel") as GameObject);
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = heroActivity;
                m_stack.Push(uiClass);
                break;
            case UIType.UI_ChristmasPanel:
                if(!check(_type))
                {
                    return null;
                }
                GameObject christmasPanelObj;
                // Channel 8 loads the ChristmasPanel_hw variant; every other channel loads
                // ChristmasPanel.
                if (NetForNotice.Instance.GetChannel() == 8)
                {
                    christmasPanelObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/ChristmasPanel_hw") as GameObject);
                }
                else
                {
                    christmasPanelObj = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/ChristmasPanel") as GameObject);
                }
                uiClass = new UIClass();
                uiClass.type = _type;
                uiClass.obj = christmasPanelObj;
                m_stack.Push(uiClass);
                break;
        }


        // uiClass is non-null only when a case created and pushed a panel.
        if (uiClass != null)
        {
           return uiClass;
        }
        return null;
    }

    /// <summary>
    /// Compares only against the top entry: false when the top has the same type, true on an empty
    /// stack. Example: with [Start, Setting(top)], Setting is refused, but Start is allowed and
    /// pushes a second Start.
    /// </summary>
    static private bool check(UIType type)
    {
        if(m_stack.Count > 0)
        {
            UIClass peek = m_stack.Peek();
            if(peek.type == type)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// UI_Null stands for an empty m_stack; message_stack is not consulted.
    /// </summary>
    static public UIType GetStackTopUIType()
    {
        if (m_stack.Count > 0)
        {
            return m_stack.Peek().type;
        }

        return UIType.UI_Null;
    }

    static public GameObject GetUI(UIType type)
    {
        // Stack.ToArray lists entries from top to bottom. With duplicates, the topmost matching
        // panel is returned, and null when none matches.
        UIClass[] list = m_stack.ToArray();
        foreach(UIClass ui in list)
        {
            if (ui != null)
            {
                if(ui.type == type)
                {
                    return ui.obj;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Pops through PopUI until m_stack is empty. message_stack and loadObject are left in place.
    /// </summary>
    static public void PopAll()
    {
        Debugger.Log("***&&&PopAll");
        while (m_stack.Count > 0)
        {
            PopUI();
        }
    }

    /// <summary>
    /// Does nothing on an empty stack.
    /// </summary>
    static public void PopUI()
    {
        if (m_stack.Count > 0)
        {
            UIClass uiClass = m_stack.Pop();
            Debugger.Log("***&&&PopUI type is "+uiClass.GetType());
            // Object.Destroy takes effect after the current update, so the panel's GameObject
            // still exists for the rest of this frame.
            Object.Destroy(uiClass.obj);
        }
    }

    /// <summary>
    /// Removes only the topmost entry of the given type and keeps the rest in order. Entries above
    /// it go to tempStack, the match is destroyed, and tempStack is poured back. Example: [A, B,
    /// C(top)] removing B gives temp [C], destroys B, and leaves m_stack as [A, C].
    /// </summary>
    static public void RemoveUI(UIType type)
    {
        Stack<UIClass> tempStack = new Stack<UIClass>();
        while(m_stack.Count > 0)
        {
            UIClass uiClass = m_stack.Pop();
            if (uiClass.type == type)
            {
                Object.Destroy(uiClass.obj);
                // Stopping at the first match leaves any lower entry of the same type in place.
                break;
            }
            tempStack.Push(uiClass);
        }
        // Popping tempStack reverses the earlier reversal and restores the original order. With no
        // match, the whole stack passes through and comes back unchanged.
        while(tempStack.Count > 0)
        {
            UIClass uiClass = tempStack.Pop();
            m_stack.Push(uiClass);
        }
    }

    /// <summary>
    /// Unlike RemoveUI, this also destroys every entry above the match. Example: [A, B, C(top)]
    /// with B destroys C and B and leaves [A]. If no entry has the type, the whole stack is
    /// emptied.
    /// </summary>
    static public void PopUI(UIType type)
    {
        while (m_stack.Count > 0)
        {
            // The flag lets the matching entry be destroyed before the loop stops.
            bool isEnd = false;
            UIClass uiClass = m_stack.Pop();
            if (uiClass.type == type)
            {
                isEnd = true;
            }
            Object.Destroy(uiClass.obj);
            if (isEnd)
            {
                break;
            }
        }
    }

    /// <summary>
    /// The same top-to-bottom search as GetUI, run over message_stack.
    /// </summary>
    static public GameObject GetMessageUI(UIType type)
    {
        UIClass[] list = message_stack.ToArray();
        foreach(UIClass ui in list)
        {
            if (ui != null)
            {
                if(ui.type == type)
                {
                    return ui.obj;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Removes only the top message tip. A null entry is popped without destroying anything.
    /// </summary>
    static public void PopMessageUI()
    {
        if (message_stack.Count > 0)
        {
            UIClass uiClass = message_stack.Pop();
            if (uiClass != null)
            {
                Debugger.Log("***&&&PopUI type is "+uiClass.GetType());
                Object.Destroy(uiClass.obj);
            }
        }
    }

    /// <summary>
    /// The single loading panel, kept outside both stacks so no pop or PopAll removes it.
    /// </summary>
    public static GameObject loadObject;

    /// <summary>
    /// Passes the request type to the loading panel's LoadingPanelManager. Nothing happens when
    /// there is no loading panel or it lacks that component.
    /// </summary>
    static public void setLoadingResquestType(string type)
    {
         if(loadObject)
        {
            LoadingPanelManager loadManager = loadObject.gameObject.GetComponent<LoadingPanelManager>();
            if(loadManager)
                loadManager.setResquestType(type);
        }
    }

    static public void setLoadingResquestResult(string result)
    {
    }

    /// <summary>
    /// Same forwarding as setLoadingResquestType, for the error code.
    /// </summary>
    static public void setLoadingResquestErrorCode(string errorCode)
    {
        if(loadObject)
        {
            LoadingPanelManager loadManager = loadObject.gameObject.GetComponent<LoadingPanelManager>();
            if(loadManager)
                loadManager.setResquestErrorCode(errorCode);
        }
    }

    /// <summary>
    /// show true creates the loading panel only when none exists, so repeated calls don't add
    /// copies, and sets its local z to -1000. show false destroys it if present.
    /// </summary>
    static public void showLoading(bool show){
        if(show)
        {
            if(loadObject)
                return;
            loadObject = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/LoadingPanel") as GameObject);
            Vector3 p = loadObject.transform.localPosition;
            p.z = -1000;
            loadObject.transform.localPosition = p;
        }
        else
        {
            if(!loadObject)
                return;
            GameObject.Destroy(loadObject);
        }
    }
}
