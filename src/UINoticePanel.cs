/*
 * Builds a tabbed notice board from stored notice JSON and runs the reward claim flow for activity
 * notices. Start sorts the tabs, creates one tab button per distinct name, and opens the first tab
 * after a short delay. A tab's label text is the key into two dictionaries that give its content
 * type and data. Clicking a tab swaps in a text, image or activity content prefab. Award items
 * call back into this panel to claim rewards, which sends a server request; the response plays
 * fly-in and counting animations, commits the new coin or diamond totals and reports the result
 * through the stored handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
/// <summary>
/// 公告面板
/// </summary>
public class UINoticePanel : MonoBehaviour 
{
	/// <summary>
	/// Holds only the handler from the latest NoticeReceiveReward call, so ResponseReward reports
	/// to whichever caller asked last.
	/// </summary>
	public VerifyEventDelegate handler;
	/// <summary>
	/// 代理方法定义。
	/// </summary>
	public delegate void VerifyEventDelegate(int id,bool isReceive);

    /// <summary>
    /// 设置缩放组件
    /// </summary>
    public GameObject scaleContainer;
    /// <summary>
    /// Tabs组建，用于控制加载的内容显示。
    /// </summary>
    public UIScrollView tabsScroll;
    /// <summary>
    /// tab滚动区域。
    /// </summary>
    public GameObject tabsGrid;
    /// <summary>
    /// Tab预设，用于加载tab
    /// </summary>
    public GameObject tabsPrefab;
	/// <summary>
	/// 文字预设。
	/// </summary>
	public GameObject textPrefab;
	/// <summary>
	/// 图片预设
	/// </summary>
	public GameObject imgPrefab;
	/// <summary>
	/// 活动预设
	/// </summary>
	public GameObject awardPrefab;
	/// <summary>
	/// 活动子项预设
	/// </summary>
	public GameObject awardItemPrefab;
	/// <summary>
	/// 图文预设
	/// </summary>
	public GameObject tImgPrefab;
	/// <summary>
	/// 公告大标题
	/// </summary>
	public UILabel noticeTitle;
	public GameObject goldNum;
	public GameObject diamondNum;

	public GameObject animPanel;
	/// <summary>
	/// 玩家当前金币
	/// </summary>
	public UILabel goldLabel;
	/// <summary>
	/// 玩家当前钻石
	/// </summary>
	public UILabel diamondLabel;
	/// <summary>
	/// 新增金币及钻石的容器
	/// </summary>
	public GameObject coinAndDiamondObj;
	/// <summary>
	/// 增减金币与钻石的飞入目标
	/// </summary>
	public GameObject fromObj;
	/// <summary>
	/// 奖励类型（钻石或是金币）
	/// </summary>
	public int cOrD;
	public UILabel noNoticeLabel;
	public UILabel noNoticeBtnLabel;
	List<SingleNoticePanelData> singleNoticeList;
	//Tabs的Type是单个tab的Document标签
	Dictionary<string,int> tabsTypeDic = new Dictionary<string,int>();
	Dictionary<string,SingleNoticePanelData> singleNoticeDic = new Dictionary<string, SingleNoticePanelData>();
	/// <summary>
	/// currentTab is the tab last passed to SetSelect, and currentContent is the single content
	/// instance shown on the right; each is replaced on every tab switch.
	/// </summary>
	GameObject currentTab = null;
	GameObject currentContent = null;
	List<GameObject> tabList = new List<GameObject>();


	static Dictionary<string , int> ht;

    void Start()
    {
		//将预设的金币和钻石数量显示。
		goldLabel.text = UserDataManager.Instance.CoinNum.ToString();
		diamondLabel.text = UserDataManager.Instance.DiamondNum.ToString();

		NoticePanelData noticeData = JsonMapper.ToObject<NoticePanelData>(NativeDataManager.Instance.GetNoticeJsonData());
		
		//单独页签的数据集合，根据需要加载某一个页签
		singleNoticeList = noticeData.data.tabs;
		// With no tab list, the empty-state block with its localized texts is shown, and no tabs
		// or default selection are created.
		if(singleNoticeList == null)
		{
			noNoticeLabel.transform.parent.gameObject.SetActive(true);
			noNoticeLabel.text = LanguageManager.Instance.getLanguageByTID("board_nomore_tips");
			noNoticeBtnLabel.text = LanguageManager.Instance.getLanguageByTID("home");
			Debugger.LogError("公告面板列表为空");
			return;
		}
		//根据公告的priority属性对此最顶层list进行排序。
		singleNoticeList.Sort();
		//根据Tab的数量 生成预设条
		foreach (SingleNoticePanelData singleNotice in singleNoticeList)
		{
			// A tab is created only for the first entry with a given non-null name; later
			// duplicates and unnamed entries are logged and skipped, so their content is never
			// reachable.
			if(singleNotice.tabDocName != null&&!tabsTypeDic.ContainsKey(singleNotice.tabDocName))
			{
				//Document标签如果含有多个不退出的话会产生逻辑错误。
				tabsTypeDic.Add(singleNotice.tabDocName,singleNotice.tabType);
				singleNoticeDic.Add(singleNotice.tabDocName,singleNotice);
				GameObject tabsGO = NGUITools.AddChild(tabsGrid,tabsPrefab);
				tabList.Add(tabsGO);
				
				tabsGO.transform.Find("Label_Confirm").GetComponent<UILabel>().text = singleNotice.tabDocName;
				
				UIEventListener.Get(tabsGO).onClick = OnClickItem;
			}
			else
			{
				if(singleNotice.tabDocName == null)
				{
					Debugger.LogError("页签名为空");
				}
				else
				{
					Debugger.LogError("重名页签");
				}
			}

		}
		//防止外部进来的时候点击某个Prefab
		if(tabList.Count != 0)
		{
			// Opening the first tab is deferred by 0.2 seconds instead of being done directly in
			// Start.
			Invoke("OnClickItemStart",0.2f);
		}
	}

	/// <summary>
	/// 初始化Tabs下的对应内容。
	/// </summary>
	public void InitNoticeTabContent(GameObject gameObj)
	{
		//通过预设的label的text获取每一个Tab自己所表示的含义
		string sTab = gameObj.transform.Find("Label_Confirm").GetComponent<UILabel>().text;
		//获得当前内容
		int sTabType = tabsTypeDic[sTab];
		//如果点击的是当前右侧内容已经存在，则返回
		if(currentTab != null)
		{
			if(sTab == currentTab.transform.Find("Label_Confirm").GetComponent<UILabel>().text)
			{
				return;
			}	
			// Deselecting the old tab before selecting the new one matters, since SetSelect
			// overwrites currentTab on each call and the new tab must end up stored.
			SetSelect(currentTab,false);
		}
		SetSelect(gameObj,true);
		//销毁预设
		if(currentContent != null)
		{
			Destroy(currentContent);
		}

		//根据类型来设定显示哪一个预制。
		if(sTabType == 1)
		{
			currentContent = NGUITools.AddChild(scaleContainer,textPrefab);
			UINoticeTextPanel textPanel = currentContent.GetComponent<UINoticeTextPanel>();
			textPanel.textContent = singleNoticeDic[sTab].announceContent;
			textPanel.panelId = singleNoticeDic[sTab].id;
			noticeTitle.text = singleNoticeDic[sTab].subDocName;
		}
		else if(sTabType == 2)
		{
			currentContent = NGUITools.AddChild(scaleContainer,imgPrefab);
			UINoticeImgPanel imgPanel = currentContent.GetComponent<UINoticeImgPanel>();
			imgPanel.imgContent = singleNoticeDic[sTab].announceContent;
			imgPanel.panelId = singleNoticeDic[sTab].id;
			noticeTitle.text = singleNoticeDic[sTab].subDocName;

		}
		else if(sTabType == 3)
		{
			//活动类型
			currentContent = NGUITools.AddChild(scaleContainer,awardPrefab);	
			//预设实例化之后，布局还没有实例化。
			UINoticeActivePanel activePanel = currentContent.GetComponent<UINoticeActivePanel>();
			activePanel.panelId = singleNoticeDic[sTab].id;
			noticeTitle.text = singleNoticeDic[sTab].subDocName;
			//活动内容
			activePanel.activeContent = singleNoticeDic[sTab].announceActive;
			string activeIconName =string.Empty;
			// Icon value 1 maps to sprite "laba" and 2 to "lihe"; any other value leaves the
			// sprite name empty.
			if(activePanel.activeContent.icon == 1)
			{
				activeIconName = "laba";
			}
			else if(activePanel.activeContent.icon == 2)
			{
				activeIconName = "lihe";
			}
			activePanel.icon.spriteName = activeIconName;
			for(int i = 0; i < activePanel.activeContent.docNames.Count;i++)
			{
				// Only as many names as there are text labels are shown; e.g. with 3 names and 2
				// labels, the third name is dropped.
				if(i < activePanel.textList.Length)
				{
					activePanel.textList[i].text = activePanel.activeContent.docNames[i];	
					activePanel.textList[i].gameObject.SetActive(true);
				}
			}

			for(int i = 0; i < activePanel.activeContent.announceActiveTypes.Count;i++)
			{
				GameObject childAwardItem = NGUITools.AddChild(activePanel.gridObj,awardItemPrefab);
				UINoticeAwardItem noticeAwardItem = childAwardItem.GetComponent<UINoticeAwardItem>();
				// Each award item receives this panel, its activity panel, and the notice ID,
				// which gives it what it needs to start a claim through NoticeReceiveReward.
				noticeAwardItem.noticePanel = this;
				noticeAwardItem.noticeActivePanel = activePanel;
				noticeAwardItem.activeContent = activePanel.activeContent;
				noticeAwardItem.activeItemContent = activePanel.activeContent.announceActiveTypes[i];
				noticeAwardItem.panelId = singleNoticeDic[sTab].id;
				noticeAwardItem.Init();
				// Item IDs must be unique within one activity, because Dictionary.Add throws on a
				// repeated key.
				activePanel.awardItemList.Add(noticeAwardItem.activeItemContent.id,noticeAwardItem);
			}
		}
		// Every new content instance is shifted 100 local units to the right of its prefab
		// position.
		currentContent.transform.localPosition += Vector3.right*100;
		
	}

	/// <summary>
	/// Tabs的点击事件代理
	/// </summary>
	/// <param name="gameObj">Game object.</param>
	public void OnClickItem(GameObject gameObj)
	{
		InitNoticeTabContent(gameObj);
	}

	/// <summary>
	/// 进入时默认播放第一个的静态代理。
	/// </summary>
	public void OnClickItemStart()
	{
		GameObject gameObj = tabList[0];
		InitNoticeTabContent(gameObj);
	}


	/// <summary>
	/// Sets the select.
	/// </summary>
	/// <param name="gameObj">Game object.</param>
	/// <param name="isSelect">If set to <c>true</c> is select.</param>
	void SetSelect(GameObject gameObj,bool isSelect)
	{
		// The prefab must contain children "sel1" and "Label_Confirm", the latter with both a
		// TweenPosition and a UILabel; the selected tab's highlight is shown, its label tween
		// played forward and its text turned white, while a deselected tab's tween is reversed and
		// its text greyed to 0.7.
		GameObject sel = gameObj.transform.Find("sel1").gameObject;
		TweenPosition tp = gameObj.transform.Find("Label_Confirm").GetComponent<TweenPosition>();
		UILabel labelChange = gameObj.transform.Find("Label_Confirm").GetComponent<UILabel>();
		sel.SetActive(isSelect);
		if(isSelect) 
		{
			tp.PlayForward();
			labelChange.color = Color.white;
		}
		else 
		{
			tp.PlayReverse();
			labelChange.color = new Color(0.7f,0.7f,0.7f,1f);
		}
		currentTab = gameObj;


	}
	
	
	public void OnClose()
	{
		Singleton<AudioManager>.Instance.playButton();
		UIManager.PopUI();
	}
	
	/// <summary>
	/// The current panel is popped before the target is opened, and an unrecognized type string
	/// only pops it. "PWhero" marks the skin panel as super, "Diamond_1" sets isChangePanel on the
	/// diamond store, and "5v5" reuses the existing start UI if one exists.
	/// </summary>
	public static void JumpToConcretePanel(string type)
	{
		//跳转子面板的时候 关闭当前面板。
		UIManager.PopUI();

		switch(type)
		{
		case "Hero":
			UIManager.CreateUI(UIType.UI_ChooseSkinPanel);
			break;
		case "PWhero":
			UIClass ui = UIManager.CreateUI (UIType.UI_ChooseSkinPanel);
			ChooseSkinPanelManager scriptChooseHero = ui.obj.GetComponent<ChooseSkinPanelManager> ();
			scriptChooseHero.isSuper = true;
			break;
		case "5v5":
			GameObject obj = UIManager.GetUI(UIType.UI_Start);
			if(obj)
			{
				obj.GetComponent<LoginPanelManager>().OnTeam5V5Button();
			}
			break;
		case "Team":
			UIManager.CreateUI(UIType.UI_CreateTeam);
			break;
		case "FirstCharge":
			UIManager.CreateUI(UIType.UI_FirstCharge);
			break;
		case "Gold":
			UIManager.CreateUI(UIType.UI_GlodCoinStore);
			break;
		case "Diamond_1":
			UIClass ui11 = UIManager.CreateUI(UIType.UI_DiamondStore);
			StorePanelManager scriptSkin11 = ui11.obj.GetComponent<StorePanelManager>();
			scriptSkin11.isChangePanel = true;
			break;
		case "Diamond_2":
			UIManager.CreateUI (UIType.UI_DiamondStore);
			break;
		}
	}
	
	/// <summary>
	/// The counting animation runs first, and only afterwards is the amount added to
	/// UserDataManager and the label set to the exact total, so the counter's rounding never
	/// reaches stored data. A cOrD other than 1 or 2 skips straight to disabling the claim button.
	/// </summary>
	private IEnumerator StartRewardAddAnim(int addNum,int cOrD)
	{
		if (cOrD == 1) 
		{
			yield return StartCoroutine (PlayAutoNum (addNum,cOrD));
			
			UserDataManager.Instance.CoinNum += addNum;
			goldLabel.text = UserDataManager.Instance.CoinNum.ToString();
			PlayAddNumAnimation (addNum,cOrD);
		}
		else if (cOrD == 2)
		{
			yield return StartCoroutine (PlayAutoNum (addNum,cOrD));

			UserDataManager.Instance.DiamondNum += addNum;
			diamondLabel.text = UserDataManager.Instance.DiamondNum.ToString();
			
			PlayAddNumAnimation (addNum,cOrD);
		}
		fromObj.transform.GetComponent<UIButton> ().isEnabled = false;
		fromObj.transform.Find ("label").GetComponent<UILabel> ().text = LanguageManager.Instance.getLanguageByTID("card_reward_collected");
		// The claim button stays disabled with the collected text, while the reward container is
		// hidden two seconds later.
		yield return new WaitForSeconds(2.0f);
		coinAndDiamondObj.SetActive (false);
	}
	
	/// <summary>
	/// 播放飞入动画
	/// </summary>
	/// <param name="addCount">Add count.</param>
	public void PlayFlyAnim(GameObject fromObj,int addCount,int cOrD)
	{
		Transform toTF;
		string p;
		
		if(cOrD == 1)
		{
			p = "prefab/Animator/gold_ani";
			toTF = goldNum.transform.FindChild("gold_sprite");
		}
		else
		{
			p = "prefab/Animator/diamond_ani";
			toTF = diamondNum.transform.FindChild("diamond_sprite");
		}
		
		GameObject goDiamond = NGUITools.AddChild(animPanel,Resources.Load(p) as GameObject);
		
		goDiamond.transform.position = fromObj.transform.position;
		int count = 0;
		
		// At 7 or more, every child of the animation prefab flies; below that, one child per unit,
		// e.g. a reward of 3 animates 3 children. The whole instance is destroyed after two
		// seconds.
		if(addCount >= 7)
		{
			count = goDiamond.transform.childCount ;
		}
		else
		{
			count = addCount ;
		}
		GameObject child = null;
		//按加成数量设定飞入的动画的数量。
		for(int i = 0;i < count;i++)
		{
			child = goDiamond.transform.GetChild(i).gameObject;
			TweenTransform to = child.GetComponent<TweenTransform>();
			TweenAlpha ta = child.GetComponent<TweenAlpha>();
			to.to = toTF;
			child.SetActive(true);
			if(ta)
			{
				ta.ResetToBeginning();
				ta.PlayForward();
			}
		}
		
		DestroyObject(goDiamond,2.0f);
	}
	
	/// <summary>
	/// 飞入动画完成后播放的增加加数字动画
	/// </summary>
	/// <param name="addNum">Add number.</param>
	private void PlayAddNumAnimation(int addNum,int cOrD)
	{
		// cOrD 1 uses the "gold" child and 2 the "diamond" child; other values show nothing. The
		// "+N" label hides itself when its position tween finishes.
		GameObject targetObj = null;
		
		if(cOrD == 1)
		{
			targetObj = goldNum.transform.FindChild("gold").gameObject;
		}
		else if(cOrD == 2)
		{
			targetObj = diamondNum.transform.FindChild("diamond").gameObject;
		}
		
		if(targetObj != null)
		{
			UILabel ul = targetObj.transform.FindChild("Number").GetComponent<UILabel>();
			ul.text = addNum.ToString();
			targetObj.gameObject.SetActive(true);
			TweenPosition tp = targetObj.GetComponent<TweenPosition>();
			TweenAlpha ta = targetObj.GetComponent<TweenAlpha>();
			
			if(tp)
			{
				tp.ResetToBeginning();
				tp.PlayForward();
				EventDelegate.Callback callback = delegate() {
					targetObj.gameObject.SetActive(false);
				};
				EventDelegate.Add(tp.onFinished,callback);
			}
			if(ta)
			{
				ta.ResetToBeginning();
				ta.PlayForward();
			}
		}
	}

	/// <summary>
	/// 交叉表切换时的数字动画
	/// </summary>
	/// <returns>The auto number.</returns>
	/// <param name="addCount">Add count.</param>
	/// <param name="cOrD">C or d.</param>
	IEnumerator PlayAutoNum(int addCount,int cOrD)
	{
		UILabel autoLabel = null;
		int currentNum = 0;
		
		if (cOrD == 1) 
		{
			currentNum = UserDataManager.Instance.CoinNum;
			autoLabel = goldNum.transform.FindChild("gold_label").GetComponent<UILabel>();
		}
		else if (cOrD == 2)
		{
			currentNum = UserDataManager.Instance.DiamondNum;
			autoLabel = diamondNum.transform.FindChild("diamond_label").GetComponent<UILabel>();
		}
		if(autoLabel == null)
		{
			yield return 0;
		}
		int tempNum = 0;
		float timer = 1.5f;
		// runCounts is roughly the number of frames in 1.5 seconds at the current frame time. If
		// it comes out as 90 and addCount is 1000, runAdd is 1000/90 = 11; the remainder 1000 % 90
		// = 10 is added on step 89, so 90 × 11 + 10 = 1000. For addCount 50, each step adds 1 over
		// 50 steps, with no remainder.
		int runCounts = (int)(timer/Time.deltaTime);
		int runAdd;
		if(addCount <= runCounts)
		{
			runAdd = 1;
			runCounts = addCount;
		}
		else
		{
			runAdd = addCount/runCounts;
		}
		// The loop also ends once 1.5 seconds of frame time have passed, even if fewer steps ran.
		// This coroutine only changes the displayed label and leaves UserDataManager untouched.
		while(timer >= 0 && tempNum < runCounts)
		{
			yield return 0;
			tempNum++;
			currentNum += runAdd;
			autoLabel.text = currentNum.ToString();
			int yu = addCount%runCounts;
			if(yu > 0&&tempNum == runCounts - 1)
			{
				Debugger.Log("yu add : "+yu);
				currentNum += yu;
				autoLabel.text = currentNum.ToString();
			}
			timer -= Time.deltaTime;
		}
		
	}
	/// <summary>
	/// 领取奖励。
	/// </summary>
	/// <param name="actBussId">Act buss identifier.</param>
	/// <param name="labelType">Label type.</param>
	/// <param name="bussId">Buss identifier.</param>
	/// <param name="type">Type.</param>
	/// <param name="panelId">Panel identifier.</param>
	/// <param name="handler">Handler.</param>
	public void NoticeReceiveReward(int actBussId,string labelType,int bussId,int type,int panelId,VerifyEventDelegate handler = null)
	{
		// The loading indicator shown here is hidden only in ResponseReward, whatever the outcome.
		// The request carries the activity and business IDs, the label type, the type, and the tab
		// ID, along with the user, client version and device ID.
		UIManager.showLoading(true);
		this.handler = handler;
		JsonObject jsonReceiveObj = new JsonObject();
		jsonReceiveObj.encode("actBussId",actBussId);
		jsonReceiveObj.encode("userId",UserDataManager.Instance.UserId);
		jsonReceiveObj.encode("labelType",labelType);
		jsonReceiveObj.encode("bussId",bussId);
		jsonReceiveObj.encode("clientVersion",Application.version);
		jsonReceiveObj.encode("deviceId",DeviceHelper.getDeviceId());
		jsonReceiveObj.encode("type",type);
		jsonReceiveObj.encode("tabId",panelId);
		
		string urlt = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_NewNoticeReward,jsonReceiveObj,string.Empty,ResponseReward);
		Debug.Log("alex receivereward url:" + urlt);
		
	}
	
	//资源的回调处理
	/// <summary>
	/// 响应服务器的领取返回结果
	/// </summary>
	/// <param name="netData">Net data.</param>
	private void ResponseReward(NetData netData)
	{
		UIManager.showLoading(false);
		//将 Json字符串放入feed对象
		NoticePanelReceiveData feed = JsonMapper.ToObject<NoticePanelReceiveData>(netData._data);
		Debug.Log(netData._data);
		// A failed request only logs, leaving handler uncalled and no animation played.
		if(netData._isSuccess)
		{
			if(feed.code == 0)
			{
				if(feed == null)
				{
					Debug.LogError("领取奖励数据为空");
					return;
				}
				
				coinAndDiamondObj.SetActive(true);
				
				// Coin and diamond rewards are handled separately, so one response can animate
				// both, and a zero amount skips its currency.
				if(feed.data.coin != 0)
				{
					//领取奖励分别为金币的情况和钻石的情况 增加服务器数量 
					//动画1
					PlayFlyAnim(fromObj,feed.data.coin,1);
					//数字增加动画2
					StartCoroutine(StartRewardAddAnim(feed.data.coin,1));
					
				}
				
				if(feed.data.diamond != 0)
				{
					PlayFlyAnim(fromObj,feed.data.diamond,2);
					StartCoroutine(StartRewardAddAnim(feed.data.diamond,2));
				}
				if(handler != null)
				{
					handler(feed.data.actBussId, true);
				}
				
			}
			//活动已失效
			else if(feed.code == 501)
			{
				Singleton<TipsManager>.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("board_expired_tips"),new Vector3(0,Screen.height/10f*2f,0));
			}
			//奖励领取过
			else if(feed.code == 500)
			{
				if(handler != null)
				{
					// For codes 500 and 502, the message text is parsed as an integer ID and
					// passed to the handler, with true meaning already claimed and false meaning
					// not yet voted.
					handler(int.Parse(feed.message), true);	
				}
			}
			//未投票
			else if(feed.code == 502)
			{
				
				if(handler != null)
				{
					handler(int.Parse(feed.message), false);		
				}
			}
		}
		else
		{
			Debug.Log("alex Notice.isSuccess = false");
		}
	}
	

}
