/*
 * Drives the team-ready screen. It shows one icon per slot, toggles the start, cancel and close
 * buttons by matching state, and sends start or cancel requests through QualifyingNetManager.
 * Server replies arrive through two handlers that it subscribes in OnEnable and removes in
 * OnDisable. The polling proxy also calls RefreshPlayerIcon, SetMatching and StopCountDown
 * directly. Slot 0 holds the local player; each other slot either shows a teammate or runs a
 * search countdown.
 */
using System;using System.Collections;using System.Collections.Generic;using UnityEngine;using Prefabs.UI;
namespace Prefabs.UI
{	
	public class QualifyingReadyPanelComponent : MonoBehaviour {

         private const int ME_INDEX = 0; //自己处于自己的index

         [Tooltip("玩家Icon List")]
         [SerializeField]
         private List<QualifyingReadyPlayerIconComponent> _playerIcoList;

         [SerializeField]
         [Tooltip("开始匹配Button")]
         private GameObject _startButton;

         [Tooltip("取消匹配Button")]
         [SerializeField]
         private GameObject _cancelButton;

         [Tooltip("关闭Button")]
         [SerializeField]
         private GameObject _closeButton;

         private bool _isMatching;

         private QualifyingReadyProxy _qualifyingReadyProxy;
         /// <summary>
         /// Skin configs keyed by id, filled in Start and used to turn a teammate's skinId into a
         /// hero icon.
         /// </summary>
         private Dictionary<int, SkinItemConfig> staticHeroList = new Dictionary<int, SkinItemConfig>();

        void Start()
        {
            _qualifyingReadyProxy = new QualifyingReadyProxy();
            List<SkinItemConfig> list = Singleton<ConditionManager>.Instance.getSkinConfigItem();
            for(int i=0; i <list.Count; i++)
            {
                // Dictionary.Add throws on a repeated key, so the skin config list must not
                // contain duplicate ids.
                staticHeroList.Add(list[i].id, list[i]);
            }
        }

		 /// <summary>
		 /// Subscribing here and unsubscribing in OnDisable keeps the handlers attached only while
		 /// the panel is active, so a hidden or destroyed panel gets no replies.
		 /// </summary>
		 void OnEnable()
		 {
             QualifyingNetManager.Instance.CancelMatchTeamHandle += S2C_CancelMatchTeam;
             QualifyingNetManager.Instance.StartMatchTeamHandle += S2C_StartMatchTeam;
		 }

		 void OnDisable()
		 {
              QualifyingNetManager.Instance.CancelMatchTeamHandle -= S2C_CancelMatchTeam;
              QualifyingNetManager.Instance.StartMatchTeamHandle -= S2C_StartMatchTeam;
		 }

         void Update()
         {
            // Escape opens the same leave confirmation as the close button.
            if (Input.GetKeyDown(KeyCode.Escape)) {
                OnClickClose();
            }
         }


         //刷新玩家列表
         public void RefreshPlayerIcon(List<QualifyingNetConfig.MembersData> dataLis)
         {
                // A null list leaves every slot as it is.
                if(dataLis == null)
                {
                    return;
                }
                for(int i=0;i<_playerIcoList.Count;i++)
                {
                    QualifyingReadyPlayerIconComponent icon =_playerIcoList[i];
                    // Slots past the end of the member list switch to the search countdown;
                    // StartCountDownTime does nothing for a slot that is already counting.
                    if(i>=dataLis.Count)
                    {
                        icon.StartCountDownTime();
                    }
                    else
                    {
                        QualifyingNetConfig.MembersData data = dataLis[i];
                        // The local user's slot is drawn from local data rather than the server
                        // entry: the current skin and nickname come from UserDataManager.
                        if(data.userId == Singleton<UserDataManager>.Instance.UserId)
                        {
                            icon.RefreshShow(Utils.GetHeroIconName((int)Singleton<UserDataManager>.Instance.GetSkinResID()),Singleton<UserDataManager>.Instance.NickName);
                        }
                        else
                        {
                            SkinItemConfig sitem = null;
                            // A skinId missing from staticHeroList leaves that slot's icon and
                            // name unchanged.
                            if (staticHeroList.TryGetValue(data.skinId, out sitem))
                            {
                                icon.RefreshShow(Utils.GetHeroIconName(sitem.skinId), data.nickName);
                            }
                        }
                    }
                }
         }

        /// <summary>
        /// Writes the local player into slot 0 when at least one slot exists.
        /// </summary>
        private void RefreshSelfIcon()
        {
            if(_playerIcoList.Count>0)
            {
                _playerIcoList[0].RefreshShow(Utils.GetHeroIconName((int)Singleton<UserDataManager>.Instance.GetSkinResID()),Singleton<UserDataManager>.Instance.NickName);
            }
        }


         //取消匹配返回处理
         private void S2C_CancelMatchTeam(QualifyingNetConfig.CancelMatchTeamBase netData)
         {
             // Polling stops for every cancel reply, before the operator type is checked.
             Singleton<QualifyingPollingStatusProxy>.Instance.StopPolling();
             // EXIST, sent from the close confirmation, closes this UI. CANCEL, sent by the cancel
             // button, returns the panel to idle and blanks slots 1 onward with hero icon 0 and no
             // name, keeping slot 0 for the local player.
             if(netData.data.operatorType == (int)QualifyingNetConfig.QualifyingOperatorType.EXIST)
             {
                  UIManager.PopUI();
             }
             else if(netData.data.operatorType == (int)QualifyingNetConfig.QualifyingOperatorType.CANCEL)
             {
                  SetMatching(false);
                  for(int i=1;i<_playerIcoList.Count;i++)
                  {
                      _playerIcoList[i].RefreshShow(Utils.GetHeroIconName(0),string.Empty);
                  }
             }
         }

         //设置匹配状态
         public void SetMatching(bool isMatching)
         {
             // Returns early when the state is unchanged, so the polling proxy can call this on
             // every reply without toggling buttons or countdowns again.
             if(_isMatching == isMatching)
             {
                 return;
             }

             _isMatching = isMatching;
             // Start and close show only while idle; cancel shows only while matching.
             _startButton.SetActive(!isMatching);
             _closeButton.SetActive(!isMatching);
             _cancelButton.SetActive(isMatching);
             
             // Leaving the matching state stops the search countdown on every slot except slot 0.
             if(!isMatching)
             {
                 for(int i=1;i<_playerIcoList.Count;i++)
                 {
                     _playerIcoList[i].StopCountDownTime();
                 }
             }
         }
    
         public void StopCountDown()
         {
             for(int i=1;i<_playerIcoList.Count;i++)
             {
                 _playerIcoList[i].StopCountDownTime();
             }
         }

         //成队状态返回处理
         private void S2C_StartMatchTeam(QualifyingNetConfig.StartMatchTeamBase netData)
         {
             // Countdowns stop first, then polling starts, then the panel enters the matching
             // state.
             StopCountDown();
             Singleton<QualifyingPollingStatusProxy>.Instance.StartPolling();
             SetMatching(true);
         }

         #region ICon事件
         
         public void OnClickClose()
         {
             UIClass UI = UIManager.CreateUI(UIType.UI_TeamSelectTips);
             TeamTipsSelected teamTips = UI.obj.GetComponent<TeamTipsSelected>();
             teamTips.setTips(2);

             teamTips.setButtonCallback((mode,button)=>{
                 // The cancel button only closes the tip. Any other button asks the server to
                 // leave with EXIST, and that reply closes this panel in S2C_CancelMatchTeam.
                 if(button == (int)TipsClickIndex.CLICK_CANCEL)
                 {
                     return;
                 }
                 QualifyingNetManager.Instance.C2S_CancelMatchTeam(QualifyingNetConfig.QualifyingOperatorType.EXIST);
                 
             });
         }

         //点击开始匹配
         public void OnClickStart()
         {
             // Only sends the request; the buttons and polling change when the reply reaches
             // S2C_StartMatchTeam.
             QualifyingNetManager.Instance.C2S_StartMatchTeam();
         }

         //点击取消匹配
         public void OnClickCancel()
         {
             // Only sends the request; the CANCEL reply is handled in S2C_CancelMatchTeam.
             QualifyingNetManager.Instance.C2S_CancelMatchTeam(QualifyingNetConfig.QualifyingOperatorType.CANCEL);
         }
         
         public void OnClickRewardInfo()
         {
             UIManager.CreateUI(UIType.UI_QualifyingRewardInfo);
         }
         #endregion
         
	}
    
}
