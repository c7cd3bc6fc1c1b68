/*
 * Builds and updates a square minimap overlay in the top-left corner of the UI. Awake loads the
 * minimap prefab under the UI root and finds its marker children; ShowMap then sizes the map for
 * the current mode and screen. The update methods map world X and Z to marker positions inside a
 * scale node, and the fog and safe-area markers can only shrink until ShowMap resets them.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniMapManager : Singleton<MiniMapManager>
{

	private static MiniMapManager instance;
	//小地图大小
	public int iconMapZoomFactor = 200;
	//游戏场地边长
	public float mapLength = 140.0f;

	Transform miniMapTrans;
	/// <summary>
	/// Parent of every marker; its scale follows the on-screen map size, and the position math
	/// divides by that scale.
	/// </summary>
	Transform scaleTrans;
	//我在小地图上的transform
	Transform meTrans;
	//老大在小地图上的transform
	Transform firstTrans;

	/// <summary>
	/// Its width is the on-screen map size in pixels and is used in every world-to-map conversion.
	/// </summary>
	UISprite miniMapSprite;
	//游戏界面的边长（UIRoot等比缩放为 realHeight*screenWidth/screenHeight 的世界）
	int realWidth;
	/// <summary>
	/// realWidth uses the aspect ratio of the screen size read in Awake, so a later resolution
	/// change does not update it.
	/// </summary>
	int realHeight;
	//是否显示宝箱
	private bool isShowBox = false;

	/// <summary>
	/// Five box markers, children named "1" to "5", found in Awake and indexed by
	/// UpdateBoxesPosition.
	/// </summary>
	List<Transform> boxesTrans = new List<Transform> ();

	public bool IsShowBox {
		get { return this.isShowBox;}
		set { this.isShowBox = value;}
	}

	int screenWidth;
	int screenHeight;

	/// <summary>
	/// Cleared by ShowMap; while set, the fog and safe-area radius calls only activate their
	/// markers and skip resizing.
	/// </summary>
	private bool isScale;

	public UISprite fogFlag;
	public UISprite securityAreaFlag;
	public TweenScale tweenScale;
	//上一次缩放的值
	private float lastScaleVal;
	private static object lockObj = new object ();

	void Awake ()
	{

		// The minimap exists only after Awake, because the prefab and every marker are looked up
		// here.
		miniMapTrans = NGUITools.AddChild (Singleton<GameValues>.Instance.UIRoot, Resources.Load ("prefab/UI/minimap_new") as GameObject).transform;
		miniMapSprite = miniMapTrans.GetComponent<UISprite> ();
		fogFlag = miniMapTrans.FindChild ("scale/fogFlag").GetComponent<UISprite> ();
		securityAreaFlag = miniMapTrans.FindChild ("scale/securityAreaFlag").GetComponent<UISprite> ();	
		tweenScale = fogFlag.gameObject.GetComponent<TweenScale>();
		
		scaleTrans = miniMapTrans.Find ("scale");
		meTrans = scaleTrans.Find ("me");
		firstTrans = scaleTrans.Find ("first");

		for(int i=1 ;i<6; ++i)
		{
			string boxName = i.ToString();
			boxesTrans.Add(scaleTrans.Find(boxName));
		}

		screenWidth = Screen.width;
		screenHeight = Screen.height;
		realHeight = Singleton<GameValues>.Instance.UIRoot.GetComponent<UIRoot> ().activeHeight;
		// With an active height of 720 on a 1920 by 1080 screen, this gives 720 * 1920 / 1080 =
		// 1280.
		realWidth = Mathf.CeilToInt (realHeight * screenWidth / screenHeight);
	}

	/// <summary>
	/// Only these two modes change the size, world length and sprite, and other modes keep the
	/// previous values.
	/// </summary>
	private void checkMipMapSprite(){
		switch(GameLogic.ModeManager.getModeType()){
		case EModeType.eOneUnlimitedRoomNew :
			iconMapZoomFactor = 200;
			mapLength = 140.0f;
			miniMapSprite.spriteName = "minimap";
			fogFlag.gameObject.SetActive(false);
			securityAreaFlag.gameObject.SetActive(false);
			break;
		case EModeType.eBattleRoyale :
			iconMapZoomFactor = 256;
			mapLength = 120.0f;
			miniMapSprite.spriteName = "map1";
			fogFlag.gameObject.SetActive(true);
			securityAreaFlag.gameObject.SetActive(true);
			break;
		}


	}
	
	/// <summary>
	/// 显示地图
	/// </summary>
	public void ShowMap ()
	{
		checkMipMapSprite ();
		//缩放系数改为默认
		isScale = false;
		tweenScale.enabled = false;
		// ShowMap must run before any marker update, since it sets the sizes and scales they
		// depend on.
		lastScaleVal = EscapeConfig.smokeStartRadius;
		fogFlag.transform.localScale = Vector3.one;
		securityAreaFlag.transform.localScale = Vector3.one;

		miniMapTrans.gameObject.SetActive (true);
		miniMapTrans.localScale = Vector3.one;	

		float widthFactor = screenWidth / 1280.0f;
		float heightFactor = screenHeight / 720.0f;
		// The smaller ratio keeps the square map inside the screen: for 1920 by 1080 both ratios
		// are 1.5, so a 200 map becomes 300 pixels.
		float factor = widthFactor > heightFactor ? heightFactor : widthFactor;
		
		miniMapSprite.width = (int)(iconMapZoomFactor * factor);
		miniMapSprite.height = miniMapSprite.width;
		// The scale node is scaled to the pixel width over the base size, 300 / 200 = 1.5 in that
		// example.
		scaleTrans.localScale = Vector3.one* miniMapSprite.width /iconMapZoomFactor;
		// With a UI width of 1280, a height of 720 and a 300 map, the centre is at (-490, 210),
		// which puts the map's corner on the top-left corner of the UI.
		miniMapTrans.localPosition = new Vector3 (-realWidth /2 +miniMapSprite.width/2, realHeight/2 -miniMapSprite.width/2, 0f);
	}

	public void UpdateMePositon(Transform meWorld)
	{
		if(meWorld == null)
		{
			meTrans.gameObject.SetActive(false);
			return;
		} 
		meTrans.gameObject.SetActive(true);
		// Because the node scale is about width over base size, this reduces to world position
		// times base size over map length: at 200 and 140, world x of 70 maps to 100, half the
		// map.
		meTrans.localPosition = new Vector3 (meWorld.position.x * miniMapSprite.width/ mapLength / scaleTrans.localScale.x, meWorld.position.z *miniMapSprite.width/ mapLength / scaleTrans.localScale.x, 0f);
	}

	public void UpdateFirstPositon(Transform firstWorld)
	{
		if(firstWorld == null)
		{
			firstTrans.gameObject.SetActive(false);
			return;
		} 
		firstTrans.gameObject.SetActive(true);
		firstTrans.localPosition = new Vector3 (firstWorld.position.x * miniMapSprite.width/ mapLength / scaleTrans.localScale.x, firstWorld.position.z *miniMapSprite.width/ mapLength / scaleTrans.localScale.x, 0f);
	}

    /// <summary>
    /// 箱子位置更新
    /// </summary>
	public void UpdateBoxesPosition()
	{
		// Does nothing until IsShowBox is set, so boxes stay in their last state while it is off.
		if(!isShowBox)
			return;

		Dictionary<int, GameObject> dict = FoodsManager.Instance.getChestList();
		if(dict == null)
			return;

		// All slots are hidden first, so slots left over from a larger chest count do not stay
		// visible.
		HideBoxes();

		int i = 0;
		//设置箱子位置
		foreach(KeyValuePair<int, GameObject> kvp in dict)
		{
			boxesTrans[i].gameObject.SetActive(true);
			boxesTrans[i].localPosition = new Vector3 (kvp.Value.transform.position.x * miniMapSprite.width/ mapLength / scaleTrans.localScale.x, kvp.Value.transform.position.z *miniMapSprite.width/ mapLength / scaleTrans.localScale.x, 0f);
			i ++;
		}
	}

    /// <summary>
    /// 隐藏小地图箱子
    /// </summary>
	public void HideBoxes()
	{
		for(int i=0; i<boxesTrans.Count; i++)
		{
			boxesTrans[i].gameObject.SetActive(false);
		}
	}

	public void HideMap ()
	{
		miniMapTrans.gameObject.SetActive (false);
	}

	public void hideFlag(){
		fogFlag.gameObject.SetActive(false);
		securityAreaFlag.gameObject.SetActive(false);
	}

	public void setFogRadius(float radius){
		fogFlag.gameObject.SetActive(true);
		
		if(isScale){
			return;
		}
		
		// A radius of 90 is full size: radius 45 gives 0.5, and a later radius of 60 (0.67) is
		// ignored because the marker only shrinks.
		float scale = radius / 90;
		if(fogFlag.transform.localScale.x > scale){
			fogFlag.transform.localScale = new Vector3(scale, scale, 1);	
		}
	}
	
	public void setSecurityRadius(float radius){
		securityAreaFlag.gameObject.SetActive(true);
		
		if(isScale){
			return;
		}
		
		// Uses the same 90-unit reference and shrink-only rule as the fog marker.
		float scale = radius / 90;
		if(securityAreaFlag.transform.localScale.x > scale){
			securityAreaFlag.transform.localScale = new Vector3(scale, scale, 1);	
		}
	}
}
