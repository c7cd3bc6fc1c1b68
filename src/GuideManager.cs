/*
 * Runs the first-game tutorial as a chain of stages over one shared GuideUI scene. beginGuide
 * starts it and guide1 spawns the player, an experience pickup and a distant AI. The public
 * eatExp, guide3 and shootOver calls advance it, and eatExp and shootOver schedule the next stage
 * by Invoke. The label and hand fields hold the current prompt objects and are replaced at each
 * stage, while guideStep records progress for other code to read. overGuide tears the scene down
 * and starts a normal match, online or offline.
 */
using UnityEngine;

/// <summary>
/// Tutorial stage: None outside the tutorial; StepFirst to StepThird are set in order by guide1,
/// eatExp and overGuide, StepFourth by the guide's skill pick (SkillManager), and leaving the game-over
/// panel from it goes back to None. Disable is never assigned.
/// </summary>
public enum eGuideStep
{
	Disable = -1,
	None = 0,
	StepFirst = 1,
	StepSecond = 2,
	StepThird = 3,
	StepFourth = 4,
}

public class GuideManager : Singleton<GuideManager> {

	/// <summary>
	/// Each stage destroys the old label before creating a new one, so only one label is alive at a
	/// time; npc holds the opponent spawned in guide2.
	/// </summary>
	GameObject label, npc, hand;
	public eGuideStep guideStep;

	/*检测无敌状态*/
	public bool wudi;

	public void onStart()
	{
	}

	/// <summary>
	/// Find runs twice, and both calls need label3 to be a direct child of UIRoot.
	/// </summary>
	public void addChooseSkillLabel()
	{
		Singleton<GameValues>.Instance.UIRoot.transform.Find ("label3").gameObject.SetActive(true);
		Singleton<GameValues>.Instance.UIRoot.transform.Find ("label3").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("chooseskill");
	}

	public GameObject removeChooseSkillLabel()
	{
		GameObject node = Singleton<GameValues>.Instance.UIRoot.transform.Find ("label3").gameObject;
		node.SetActive(false);
		return node;
	}

	/// <summary>
	/// Returns false and changes nothing unless UserDataManager reports a first game; otherwise it
	/// forces offline mode, swaps the normal UI for GuideUI, runs the first stage and returns true.
	/// </summary>
	public bool beginGuide()
	{
		if(!Singleton<UserDataManager> .Instance.getIsFirstGame())
		{
			return false;
		}
		// overGuide later restores OnNet from NativeDataManager.getOnline.
		Singleton<GameValues>.Instance.OnNet = false;
		Singleton<GameValues>.Instance.GameUI.SetActive(false);
		Singleton<GameValues>.Instance.GuideUI.SetActive(true);
		Singleton<GameValues>.Instance.UIRoot.SetActive (false);
		guide1 ();
		return true;
	}

	void guide1()
	{
		// StepFirst stays set until eatExp moves it to StepSecond.
		guideStep = eGuideStep.StepFirst;
		Singleton<GameValues>.Instance.moveJoy.SetActive(true);
		Singleton<GameValues>.Instance.arrowJoy.SetActive(false);
      
        Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().enabled = true;
		// Unity's bool check skips Destroy when there is no previous player; the pooled copy below
		// then replaces the reference in GameValues.
		if(Singleton<GameValues>.Instance.player)
		{
			Destroy(Singleton<GameValues>.Instance.player);
		}

		GameObject player = Singleton<ObjectPool>.Instance.GetObjectByName("player/player0");

		int skinId = 1;
		GameObject body = Singleton<ObjectPool>.Instance.GetObjectByName("player/skin/pp"+skinId);

		body.transform.parent = player.transform;
		body.transform.localPosition = new Vector3(0, -0.49f, 0.0f);
		
		body.transform.name = "pp";
		
		PlayerEvent playerEvent = player.GetComponent<PlayerEvent>();
		playerEvent.initBody();
		playerEvent.playerType = EPlayerType.ePlayer;
		playerEvent.setName(Singleton<TempNetData>.Instance.nickName);
		playerEvent.skinId = skinId;


		//check equipment
		player.GetComponent<CheckController>().check();

		// Parenting to GuideUI lets overGuide's DestroyChildren remove this player along with the
		// rest of the guide scene.
		player.transform.parent = Singleton<GameValues>.Instance.GuideUI.transform;
		player.transform.localPosition = new Vector3(-3, 1.0f, 0.0f);
		Singleton<GameValues>.Instance.player = player;

		GameObject exp = Singleton<ObjectPool>.Instance.GetObjectByType(ESkillType.Exp);
		exp.transform.parent = Singleton<GameValues>.Instance.GuideUI.transform;
		exp.transform.localRotation = Quaternion.Euler(0.0f, 0, 0.0f);
		exp.transform.localPosition = new Vector3(3.0f, 0.75f, 0.0f);

		label = Instantiate(Resources.Load("prefab/Guide/label1"), Vector3.zero, Quaternion.identity) as GameObject;
		label.transform.parent = Singleton<GameValues>.Instance.GuideUI.transform;
		label.transform.localPosition = new Vector3(0, 0.0f, 3.7f);
		label.transform.localRotation = Quaternion.Euler (60.0f, 0, 0);
		label.GetComponent<TextMesh>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("guide_eatexp");

		hand = Instantiate(Resources.Load("prefab/Guide/guide1"), Vector3.zero, Quaternion.identity) as GameObject;
		hand.transform.parent = Singleton<GameValues>.Instance.GuideUI.transform;
		hand.transform.localPosition = new Vector3(-1, 0.0f, -3.84f);
		hand.transform.localRotation = Quaternion.Euler (60.0f, 0, 0);
		hand.GetComponent<TextMesh>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("guide_usemove");

		createTestPlayer ();
	}

	/// <summary>
	/// createTestPlayer fills testArrow with the ArrowEvent of an AI named test, placed at x 300,
	/// far from the player at x -3 and the pickup at x 3. guide2 calls createArrows(true) on it, so
	/// guide1 must run before guide2.
	/// </summary>
	ArrowEvent testArrow;
	void createTestPlayer()
	{
		GameObject player = Singleton<ObjectPool>.Instance.GetObjectByName("player/player0");
		
		int skinId = 1;
		GameObject body = Singleton<ObjectPool>.Instance.GetObjectByName("player/skin/pp"+skinId);
		
		body.transform.parent = player.transform;
		body.transform.localPosition = new Vector3(0, -0.49f, 0.0f);
		
		body.transform.name = "pp";
		
		PlayerEvent playerEvent = player.GetComponent<PlayerEvent>();
		playerEvent.initBody();
		playerEvent.playerType = EPlayerType.eAI;
		playerEvent.skinId = skinId;

		playerEvent.setName("test");

		//check equipment
		player.GetComponent<CheckController>().check();

		player.transform.parent = Singleton<GameValues>.Instance.GuideUI.transform;
		player.transform.localPosition = new Vector3(300, 1.0f, 0.0f);

		testArrow = player.GetComponent<ArrowEvent>();
	}

	public void eatExp()
	{
		// Reports guide progress 1; guide3 and overGuide report 2 and 3, each with 0 as the second
		// argument.
		LorvelixUtils.reportNewUserGuide (1, 0);

		guideStep = eGuideStep.StepSecond;
		// label is still the label1 instance from guide1; its gou child stays visible through the
		// 0.8 second wait until guide2 destroys the label.
		label.transform.Find("gou").gameObject.SetActive(true);
		Destroy(hand);
		// Invoke finds guide2 by its string name, so renaming guide2 breaks this call without a
		// compile error.
		Invoke("guide2", 0.8f);
	}

	/// <summary>
	/// Switches to the aim joystick, pulls the player back to x -3 while keeping its height, and
	/// spawns a skin 19 opponent with a random name at x 3. It registers that opponent with
	/// AIManager, then calls createArrows(true) on the test AI.
	/// </summary>
	void guide2()
	{
		Singleton<GameValues>.Instance.moveJoy.SetActive(false);
		Singleton<GameValues>.Instance.arrowJoy.SetActive(true);
		Destroy(label);
		Singleton<GameValues>.Instance.player.transform.localPosition = new Vector3(-3, Singleton<GameValues>.Instance.player.transform.localPosition.y, 0.0f);
		Singleton<GameValues>.Instance.arrowJoy.GetComponent<EasyJoystick>().enabled = true;
		GameObject player = Singleton<ObjectPool>.Instance.GetObjectByName("player/player0");
		
		int skinId = 19;
		GameObject body = Singleton<ObjectPool>.Instance.GetObjectByName("player/skin/pp"+skinId);
		
		body.transform.parent = player.transform;
		body.transform.localPosition = new Vector3(0, -0.49f, 0.0f);
		
		body.transform.name = "pp";
		
		PlayerEvent playerEvent = player.transform.GetComponent<PlayerEvent>();
		playerEvent.initBody();
		playerEvent.playerType = EPlayerType.eAI;
		playerEvent.skinId = skinId;
		playerEvent.setName(Singleton<GameValues>.Instance.getRandomName());
		
		//check equipment
		player.GetComponent<CheckController>().check();

		player.transform.parent = Singleton<GameValues>.Instance.GuideUI.transform;
		player.transform.localPosition = new Vector3(3.0f, 1.0f, 0.0f);
		player.transform.GetComponent<HPController>().guideHP();

		player.AddComponent<GuideController>();

		npc = player;

		Singleton<AIManager>.Instance.m_AIList.Add(npc);

		label = Instantiate(Resources.Load("prefab/Guide/label2"), Vector3.zero, Quaternion.identity) as GameObject;
		label.transform.parent = Singleton<GameValues>.Instance.GuideUI.transform;
		label.transform.localPosition = new Vector3(0, 0.0f, 4.4f);
		label.transform.localRotation = Quaternion.Euler (60.0f, 0, 0);
		label.GetComponent<TextMesh>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("guide_shoot");
		
		hand = Instantiate(Resources.Load("prefab/Guide/guide2"), Vector3.zero, Quaternion.identity) as GameObject;
		hand.transform.parent = Singleton<GameValues>.Instance.GuideUI.transform;
		hand.transform.localPosition = new Vector3(2.4f, 1.0f, -1.5f);
		hand.transform.localRotation = Quaternion.Euler (60.0f, 0, 0);
		hand.GetComponent<TextMesh>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("guide_arrow");

		testArrow.createArrows (true);
	}

	public void missHand()
	{
		Destroy (hand);
	}

	/// <summary>
	/// Leaves guideStep at StepSecond, which GuideTransfer requires before it reacts. It restores
	/// the move joystick, shows guideTransfer and creates a label1 prompt whose gou child shootOver
	/// later turns on.
	/// </summary>
	public void guide3()
	{
		LorvelixUtils.reportNewUserGuide (2, 0);

		Destroy(label);

		Singleton<GameValues>.Instance.moveJoy.SetActive(true);
		Singleton<GameValues>.Instance.arrowJoy.SetActive(false);
		Singleton<GameValues>.Instance.guideTransfer.SetActive (true);
		
		label = Instantiate(Resources.Load("prefab/Guide/label1"), Vector3.zero, Quaternion.identity) as GameObject;
		label.transform.parent = Singleton<GameValues>.Instance.GuideUI.transform;
		label.transform.localPosition = new Vector3(0, 0.0f, 3.7f);
		label.transform.localRotation = Quaternion.Euler (60.0f, 0, 0);
		label.GetComponent<TextMesh>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("guide_movedoor");
		
		hand = Instantiate(Resources.Load("prefab/Guide/guide1"), Vector3.zero, Quaternion.identity) as GameObject;
		hand.transform.parent = Singleton<GameValues>.Instance.GuideUI.transform;
		hand.transform.localPosition = new Vector3(-1, 0.0f, -3.84f);
		hand.transform.localRotation = Quaternion.Euler (60.0f, 0, 0);
		hand.GetComponent<TextMesh>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("guide_usemove_2");

		if(Singleton<GameValues>.Instance.guidWall != null)
		{
			Singleton<GameValues>.Instance.guidWall.SetActive (false);
		}

	}

	/// <summary>
	/// Expects label to be the label1 instance from guide3. overGuide runs by name after 1.5
	/// seconds, so renaming it breaks this Invoke silently.
	/// </summary>
	public void shootOver()
	{
		label.transform.Find("gou").gameObject.SetActive(true);
		Invoke("overGuide", 1.5f);
	}

	void overGuide()
	{
		Vector3 pos = Singleton<GameValues>.Instance.camera.transform.localPosition;
		pos.x = 0;
		Singleton<GameValues>.Instance.camera.transform.localPosition =  pos;

		LorvelixUtils.reportNewUserGuide (3, 0);

		guideStep = eGuideStep.StepThird;
		Singleton<GameValues>.Instance.moveJoy.gameObject.SetActive(true);
		// Destroys everything parented under GuideUI before GuideUI itself is hidden: the guide
		// player, pickup, test AI, npc and prompts.
		NGUITools.DestroyChildren(Singleton<GameValues>.Instance.GuideUI.transform);
		Singleton<GameValues>.Instance.GuideUI.SetActive(false);
		Singleton<GameValues>.Instance.UIRoot.SetActive (true);
		// This undoes the false forced in beginGuide, so the match start below follows the stored
		// online flag.
		Singleton<GameValues>.Instance.OnNet = Singleton<NativeDataManager>.Instance.getOnline ();
		Singleton<UserDataManager>.Instance.setIsFirstGame();
		
		//检测账号
		if (DeviceHelper.isNetworkReady ())
		{
			Singleton<UserDataManager>.Instance.checkAccountSync(null);
		}
		
		//发送注册协议
		if(Singleton<GameValues>.Instance.OnNet)
		{
			Singleton<BattleStartNet>.Instance.requestRegister(Singleton<TempNetData>.Instance.nickName);
		}
		else
		{
			Singleton<MapRandomer>.Instance.randomMapId();
			Singleton<GameValues>.Instance.playAgain();
			Singleton<MapRandomer>.Instance.randomMap();
		}
	}
}
