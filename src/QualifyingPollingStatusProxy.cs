/*
 * Polls the server for the qualifying team's status and moves the client and its screens to match
 * each reply. Polling is a once-per-second repeating call that sends C2S_PollingStatus, and
 * replies come back through the PollingStatusHandle event into S2C_PollingStatus. That handler
 * maps each server status to a client status in QualifyingDataManager, opens or closes the ready
 * and select screens, and fills their icons from GetMemberList. When a game starts, it hands off
 * to the socket connection. The timer starts from the ready panel's start reply, or when a
 * matching status arrives while the client is NONE. It stops on failure, room close, full room,
 * game entry and cancel replies.
 */
using System;using System.Collections;using System.Collections.Generic;using UnityEngine;using LitJson;using Qualifying;using Prefabs.UI;
public class QualifyingPollingStatusProxy:Singleton<QualifyingPollingStatusProxy>{
    /// <summary>
    /// Subscribes the reply handler once per instance; the finalizer removes it.
    /// </summary>
    public QualifyingPollingStatusProxy()
    {
        QualifyingNetManager.Instance.PollingStatusHandle+=S2C_PollingStatus;
    }

    ~QualifyingPollingStatusProxy()
    {
        QualifyingNetManager.Instance.PollingStatusHandle-=S2C_PollingStatus;
    }

    //开始检测状态
    public void OnStartCheckStatus()
    {
        // Saved match info (userId and teamId) is restored before a single status request is sent.
        // Without saved data, no request is sent and IsReceiveNet is set to true.
        string jsonStr = Singleton<QualifyingDataManager>.Instance.GetSaveData();
        if(!string.IsNullOrEmpty(jsonStr))
        {
            //先恢复保存下来的数据
            QualifyingNetConfig.QualifyingMatchInfo matchInfo =  LitJson.JsonMapper.ToObject<QualifyingNetConfig.QualifyingMatchInfo>(jsonStr);
            Singleton<UserDataManager>.Instance.UserId = matchInfo.userId;
            Singleton<QualifyingDataManager>.Instance.TeamId = matchInfo.teamId;
            //开始检查
            QualifyingNetManager.Instance.C2S_PollingStatus();
        }
        else
        {
            Singleton<QualifyingDataManager>.Instance.IsReceiveNet = true;
        }
    }

    //停止paoling
    public void StopPolling()
    {
        // Polling is started and stopped by a method name string, so renaming Polling breaks both
        // calls.
        CancelInvoke("Polling");
    }
    //开始Polling状态
    public void StartPolling()
    {
        // Cancelling first keeps repeated starts from stacking timers; the first request goes out
        // at once, then one every second.
        StopPolling();
        InvokeRepeating("Polling",0f,1f);
    }
    //状态处理
    private void Polling()
    {
        QualifyingNetManager.Instance.C2S_PollingStatus();
    }

    private List<QualifyingNetConfig.MembersData> GetMemberList(QualifyingNetConfig.QualifyingPollingStatusData data)
    {
        // An empty dataList yields null, which the ready panel treats as "leave the slots as they
        // are".
        if(data.dataList.Count == 0)
        {
            return null;
        }

        // Merges every team's members into dataList[0].teamMembers, changing the parsed reply in
        // place.
        for (int i = 1; i < data.dataList.Count; i++) {
            data.dataList[0].teamMembers.AddRange(data.dataList[i].teamMembers);
        }

        List<QualifyingNetConfig.MembersData> list = data.dataList[0].teamMembers;

        // Swaps the local user into index 0 so the ready panel's slot 0 shows them: [A, B, Me]
        // becomes [Me, B, A]. If the user is absent, the order is kept.
        if(Singleton<UserDataManager>.Instance.UserId != list[0].userId)
        {
            for(int i=1;i<list.Count;i++)
            {
                if(Singleton<UserDataManager>.Instance.UserId == list[i].userId)
                {
                    QualifyingNetConfig.MembersData temp;
                    temp = list[0];
                    list[0] = list[i];
                    list[i] = temp;
                    break;
                }
            }
        }
        return list;
    }

    //状态返回
    private void S2C_PollingStatus(string json)
    {
        QualifyingNetConfig.PollingStatusBase netData = JsonMapper.ToObject<QualifyingNetConfig.PollingStatusBase>(json);
        // Any reply that IsDataSuccess rejects stops polling and is otherwise ignored.
        if(!QualifyingNetManager.Instance.IsDataSuccess(netData))
        {
            StopPolling();
            return;
        }

        QualifyingNetConfig.QualifyingPollingStatusData pollingData = netData.data;
        switch ((QualifyingNetConfig.QualifyingServerStatus)pollingData.status)
        {
            case QualifyingNetConfig.QualifyingServerStatus.NONE:
                Singleton<QualifyingDataManager>.Instance.CurClientStatus = QualifyingClientStatus.NONE;
                UIManager.showLoading(false);
                break;
            // Team formed but not matching: the client goes back to NONE, the select screen
            // closes, and the ready screen is opened or reused and shown idle with its member
            // icons.
            case QualifyingNetConfig.QualifyingServerStatus.CREATE_TEAM:               
                Singleton<QualifyingDataManager>.Instance.CountDownTime = 0;
                Singleton<QualifyingDataManager>.Instance.CurClientStatus = QualifyingClientStatus.NONE;
                if(UIManager.GetUI(UIType.UI_QualifyingSelect))
                {                   
                    UIManager.PopUI(UIType.UI_QualifyingSelect);
                }
                var readyUI = UIManager.GetUI(UIType.UI_QualifyingReady);
                if(readyUI==null)
                {
                    readyUI = UIManager.CreateUI(UIType.UI_QualifyingReady).obj;
                }
                var readyPanel = readyUI.GetComponent<Prefabs.UI.QualifyingReadyPanelComponent>();
                var list1 = GetMemberList(pollingData);
                readyPanel.RefreshPlayerIcon(list1);
                readyPanel.SetMatching(false);
                readyPanel.StopCountDown();
                UIManager.showLoading(false);
                break;
            case QualifyingNetConfig.QualifyingServerStatus.MATCH_MEMBER:
                Singleton<QualifyingDataManager>.Instance.CountDownTime = 0;
                // Only a MATCH_MEMBER reply seen while the client is NONE starts the timer and
                // records StartMatchTime; later replies leave both as they are.
                if (Singleton<QualifyingDataManager>.Instance.CurClientStatus == QualifyingClientStatus.NONE)
                {
                    StartPolling();
                    Singleton<QualifyingDataManager>.Instance.StartMatchTime = NetUtil.GetTimeStamp();
                }
                Singleton<QualifyingDataManager>.Instance.CurClientStatus = QualifyingClientStatus.MATCHING;
                if (UIManager.GetUI(UIType.UI_QualifyingSelect))
                {                   
                    UIManager.PopUI(UIType.UI_QualifyingSelect);
                }
                var readyUI1 = UIManager.GetUI(UIType.UI_QualifyingReady);
                if(readyUI1==null)
                {
                    readyUI1 = UIManager.CreateUI(UIType.UI_QualifyingReady).obj;
                }
                var readyPanel1 = readyUI1.GetComponent<Prefabs.UI.QualifyingReadyPanelComponent>();
                var list2 = GetMemberList(pollingData);
                readyPanel1.RefreshPlayerIcon(list2);
                readyPanel1.SetMatching(true);
                UIManager.showLoading(false);
                break;
            // Opponent matching uses the same first-reply timer start as MATCH_MEMBER but records
            // no start time. The ready screen gives way to the select screen, whose icons are only
            // updated for a non-empty member list.
            case QualifyingNetConfig.QualifyingServerStatus.MATCH_TEAM:              
                Singleton<QualifyingDataManager>.Instance.CountDownTime = 0;
                if(Singleton<QualifyingDataManager>.Instance.CurClientStatus == QualifyingClientStatus.NONE)
                {
                    StartPolling();
                }
                Singleton<QualifyingDataManager>.Instance.CurClientStatus = QualifyingClientStatus.MATCHING;

                if (UIManager.GetUI(UIType.UI_QualifyingReady))
                {                   
                    UIManager.PopUI(UIType.UI_QualifyingReady);
                }

                var selectUI = UIManager.GetUI(UIType.UI_QualifyingSelect);
                if(selectUI==null)
                {
                    selectUI = UIManager.CreateUI(UIType.UI_QualifyingSelect).obj;
                }
                var list3 = GetMemberList(pollingData);
                if(list3!=null && list3.Count>0)
                {
                    var  selectPanel = selectUI.GetComponent<QualifyingSelectPanelComponent>();
                    selectPanel.RefreshPlayerIcon(list3);
                }
                UIManager.showLoading(false);
                break;

            case QualifyingNetConfig.QualifyingServerStatus.COUNTDOWN:
                if(Singleton<QualifyingDataManager>.Instance.CurClientStatus == QualifyingClientStatus.NONE)
                {
                    StartPolling();
                }
                Singleton<QualifyingDataManager>.Instance.CurClientStatus = QualifyingClientStatus.MATCHING;
                if (UIManager.GetUI(UIType.UI_QualifyingReady))
                {                   
                    UIManager.PopUI(UIType.UI_QualifyingReady);
                }

                var selectUI1 = UIManager.GetUI(UIType.UI_QualifyingSelect);
                if(selectUI1==null)
                {
                    selectUI1 =  UIManager.CreateUI(UIType.UI_QualifyingSelect).obj;
                }
                var list4 = GetMemberList(pollingData);

                var selectPanel1 = selectUI1.GetComponent<QualifyingSelectPanelComponent>();
                selectPanel1.RefreshPlayerIcon(list4);
                // Clamps the wait to at most 10 seconds: a waitDiffTime of 14 gives 10, and 6
                // gives 6.
                int sec = (pollingData.waitDiffTime >= 10) ? 10 : pollingData.waitDiffTime;
                // The countdown is not started while the loading overlay is up; the close button
                // is hidden either way.
                if(!UIManager.IsLoading())
                {
                    selectPanel1.StartCountDown(sec);
                }
                selectPanel1.StopShowCloseButton();

                // The room id is taken from the first team entry when there is one.
                if(pollingData.dataList.Count > 0)
                {
                    Singleton<QualifyingDataManager>.Instance.RoomId = pollingData.dataList[0].roomId;
                }
                break;
            case QualifyingNetConfig.QualifyingServerStatus.DC:
                
                break;
            // Game running: a GAMING client rejoins through returnGameMethon. A MATCHING client
            // with CountDownTime 0 clears all UI, stores the reply as pairing data and connects
            // the socket. Any other client status shows the return prompt. A MATCHING client with
            // a nonzero CountDownTime does nothing, and polling continues.
            case QualifyingNetConfig.QualifyingServerStatus.IN_GAMEING:
                if(Singleton<QualifyingDataManager>.Instance.CurClientStatus == QualifyingClientStatus.GAMING)
                {
                    Singleton<NetManager>.Instance.returnGameMethon();
                    StopPolling();
                }
                else if(Singleton<QualifyingDataManager>.Instance.CurClientStatus == QualifyingClientStatus.MATCHING)
                {
                    if (Singleton<QualifyingDataManager>.Instance.CountDownTime == 0)
                    {
                        UIManager.PopAll();
                        Singleton<GameValues>.Instance.OnNet = true;
                        GameLogic.ModeManager.setModeType(EModeType.eQualifying);
                        // NetUtil.replaceString is applied to the raw reply before it is parsed
                        // into pairJsonData.
                        Singleton<TempNetData>.Instance.pairJsonData = JsonMapper.ToObject(NetUtil.replaceString(json));
                        Singleton<TempNetData>.Instance.gameState = GameState.E_Game_Paring;
                        Singleton<TempNetData>.Instance.userId = Singleton<UserDataManager>.Instance.UserId;                       
                        Singleton<NetManager>.Instance.onConnectSocket();                        
                        StopPolling();

                        LorvelixUtils.ReportQualifyingMatchTime();
                    }                   
                }
                else
                {
                    GameLogic.ModeManager.setModeType(EModeType.eQualifying);
                    Singleton<QualifyingDataManager>.Instance.CurClientStatus = QualifyingClientStatus.MATCHING;
                    UIManager.CreateUI(UIType.UI_Team5V5Return);
                    StopPolling();
                }
                break;
            // Room closed: the client state resets, polling stops and both matching screens close.
            case QualifyingNetConfig.QualifyingServerStatus.ROOM_CLOSE:
                Singleton<QualifyingDataManager>.Instance.CurClientStatus = QualifyingClientStatus.NONE;
                Singleton<QualifyingDataManager>.Instance.CountDownTime = 0;
                StopPolling();
                if (UIManager.GetUI(UIType.UI_QualifyingReady))
                {                   
                    UIManager.PopUI(UIType.UI_QualifyingReady);
                }

                if (UIManager.GetUI(UIType.UI_QualifyingSelect))
                {                  
                    UIManager.PopUI(UIType.UI_QualifyingSelect);
                }
                UIManager.showLoading(false);
                break;
            // Room full: polling stops and the client state resets without touching the screens.
            case QualifyingNetConfig.QualifyingServerStatus.FULL_PEOPLE:
                StopPolling();
                Singleton<QualifyingDataManager>.Instance.CurClientStatus = QualifyingClientStatus.NONE;
                Singleton<QualifyingDataManager>.Instance.CountDownTime = 0;
                UIManager.showLoading(false);
                break;
            default:
                break;
        }
    }
}
