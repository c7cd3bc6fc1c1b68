/*
 * Builds the "more games" list panel from a JSON array returned by
 * DeviceHelper.getFamilyGamesData. Start parses the array into _familyGameData, then creates one
 * prefab row per entry under the grid and fills in its labels, icon, red dot and buttons. Each row
 * is named by its list index, and the click handlers read that name back to pick the entry they
 * pass to DeviceHelper.clickFamilyGames. When the application regains focus, the data is re-read
 * and the old rows are destroyed. The rows are then rebuilt one frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class MoreGamePanelManager : MonoBehaviour 
{
	public UIButton closeBtn;
	public UILabel titleLabel;
	public UIGrid grid;

	private List<GameObject> itemList = new List<GameObject>();
	/// <summary>
	/// A row's name is its index into this list, so the list order must match the order in which
	/// rows are built from it.
	/// </summary>
	private List<innerPushGameData> _familyGameData = new List<innerPushGameData>();
		
	void Start ()
	{
		// initData must run first, because refreshScrollView builds nothing while this list is
		// empty.
		initData();
		initUI();
	}
	
	void initData () 
	{
		Debugger.Log("innerPush FamilyGamesData 1 ");
		string gameData = DeviceHelper.getFamilyGamesData();
		
		JsonData jsonObject = JsonMapper.ToObject(gameData);
		// A JSON value that is not an array leaves the list empty, so the panel shows no rows.
		if( jsonObject.IsArray ) 
		{
			for(int i=0;i < jsonObject.Count;i++) 
			{
				Debugger.Log("log :" + jsonObject[i].ToJson());
				// Each element is serialized back to text and mapped onto innerPushGameData. Null
				// results are skipped, so indexes follow the kept entries rather than the raw
				// array.
				innerPushGameData item = JsonMapper.ToObject<innerPushGameData>(jsonObject[i].ToJson());
				if( item != null )
				{
					_familyGameData.Add(item);
				}
			}
		}
		Debugger.Log("innerPush FamilyGamesData 2 ");
	}

	void initUI()
	{
		titleLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("more_games");
		Debugger.Log("innerPush initUI 1");
		refreshScrollView();
		Debugger.Log("innerPush initUI 2");
	}

	private void refreshScrollView()
	{
		Debugger.Log("innerPush initScrollView 1");
		if (grid == null || _familyGameData.Count == 0) 
		{
			return;
		}
		Debugger.Log("innerPush initScrollView 2");
		
		for(int i=0;i < _familyGameData.Count;i++) 
		{
			innerPushGameData innerData = _familyGameData[i];
			GameObject childItem = NGUITools.AddChild(grid.gameObject, Resources.Load("prefab/UI/game") as GameObject);
			itemList.Add(childItem);
			// openFamilyGamesClick and downloadFamilyGamesClick use this name to find the entry,
			// since a button's parent is this row.
			childItem.name = i.ToString();

			UIButton downloadBtn = null;
			UIButton openBtn = null;
			UILabel name = null;
			UILabel subName = null;
			UILabel downloadLabel = null;
			UILabel openLabel = null;
			UITexture imgTexture = null;
			GameObject redDot = null;

			if (childItem.transform.FindChild("download"))
			{
				downloadBtn = childItem.transform.FindChild("download").GetComponent<UIButton>();
			}
			if (childItem.transform.FindChild("open"))
			{
				openBtn = childItem.transform.FindChild("open").GetComponent<UIButton>();
			}
			if (childItem.transform.FindChild("Label"))
			{
				name = childItem.transform.FindChild("Label").GetComponent<UILabel>();
			}
			if (childItem.transform.FindChild("Label2"))
			{
				subName = childItem.transform.FindChild("Label2").GetComponent<UILabel>();
			}
			if (downloadBtn && downloadBtn.transform.FindChild("Label"))
			{
				downloadLabel = downloadBtn.transform.FindChild("Label").GetComponent<UILabel>();
			}
			if (openBtn && openBtn.transform.FindChild("Label"))
			{
				openLabel = openBtn.transform.FindChild("Label").GetComponent<UILabel>();
			}
			if (childItem.transform.FindChild("icon"))
			{
				imgTexture = childItem.transform.FindChild("icon").GetComponent<UITexture>();
			}
			if (childItem.transform.FindChild("redot"))
			{
				redDot = childItem.transform.FindChild("redot").gameObject;
			}
			Debugger.Log("innerPush image :" + innerData.icon_image_path);
			StartCoroutine(initItemImage(imgTexture, innerData.icon_image_path));

			Debugger.Log("----------- " + innerData.title);
			name.text = innerData.title;
			subName.text = innerData.subtitle;
			downloadLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("download");
			openLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("open");
			// Both handlers send the entry's JSON to DeviceHelper.clickFamilyGames, so either
			// button starts the same native call.
			UIEventListener.Get(downloadBtn.gameObject).onClick = openFamilyGamesClick;
			UIEventListener.Get(openBtn.gameObject).onClick = downloadFamilyGamesClick;

			// show_card_red_dot is a numeric string: "1" shows the dot and any other number hides
			// it. A non-numeric value makes int.Parse throw.
			int showRedDot = int.Parse(innerData.show_card_red_dot);
			if( showRedDot == 1 )
			{
				redDot.SetActive(true);
			}
			else
			{
				redDot.SetActive(false);
			}
			// The entry counts as installed when either the package-name check or the full-JSON
			// check succeeds, and then only the open button is shown.
			if( DeviceHelper.isAppExsit(innerData.pkg_name) || DeviceHelper.isApplicationExsit(innerData.getJsonString()) )
			{
				downloadBtn.gameObject.SetActive(false);
				openBtn.gameObject.SetActive(true);
			}
			else
			{
				downloadBtn.gameObject.SetActive(true);
				openBtn.gameObject.SetActive(false);
			}
		}
	}

	IEnumerator initItemImage(UITexture uiTexture, string path)
	{
		WWW www = new WWW("file://" + path);
		yield return www;
		if(www != null && string.IsNullOrEmpty(www.error)) 
		{
			uiTexture.mainTexture = www.texture;
		}
	}
	
	void openFamilyGamesClick(GameObject obj) 
	{
		Debugger.Log("innerPush openFamilyGamesClick");
		// The index comes from the row name set in refreshScrollView. The bound check covers a
		// list reloaded with fewer entries after the rows were built.
		int index = int.Parse(obj.transform.parent.name);
		if( index < _familyGameData.Count )
		{
			string jsonStr = _familyGameData[index].getJsonString();	
			DeviceHelper.clickFamilyGames(jsonStr);
		}
	}
	
	void downloadFamilyGamesClick(GameObject obj) 
	{
		Debugger.Log("innerPush downloadFamilyGamesClick");
		int index = int.Parse(obj.transform.parent.name);
		if( index < _familyGameData.Count )
		{
			string jsonStr = _familyGameData[index].getJsonString();	
			DeviceHelper.clickFamilyGames(jsonStr);
		}
	}

	public void closeWindow()
	{
		Debugger.Log("innerPush closeWindow");
		// The start screen's LoginPanelManager, if present, refreshes its inner-push UI before
		// this panel is popped.
		GameObject netWindow = UIManager.GetUI(UIType.UI_Start);
		if(netWindow)
		{
			LoginPanelManager manager = netWindow.GetComponent<LoginPanelManager>();
			if(manager)
			{
				manager.refreshInnerPushUI();
			}
		}
		UIManager.PopUI();
	}
	
	void OnApplicationFocus(bool isFocus)
	{
		// Regaining focus, for example after returning from another app, re-reads the data so the
		// red dots and open/download buttons are rebuilt.
		if( isFocus ) 
		{
			Debugger.Log("focus is true");
			refreshReddot();
		} 
		else 
		{
			Debugger.Log("focus is false");
		}				
	}

	void refreshReddot()
	{
		_familyGameData.Clear();

		string gameData = DeviceHelper.getFamilyGamesData();
		JsonData jsonObject = JsonMapper.ToObject(gameData);
		if( jsonObject.IsArray ) 
		{
			for(int i=0;i < jsonObject.Count;i++) 
			{
				Debugger.Log("log :" + jsonObject[i].ToJson());
				innerPushGameData item = JsonMapper.ToObject<innerPushGameData>(jsonObject[i].ToJson());
				if( item != null )
				{
					_familyGameData.Add(item);
				}
			}
		}
		if (grid) 
		{
			// Rows are found by their index names "0", "1" and so on. Destroy is deferred to the
			// end of the frame, so childCount stays the same during this loop.
			for (int j = 0; j < grid.transform.childCount; j++) 
			{
				Destroy (grid.transform.FindChild (j.ToString ()).gameObject);
			}	
			StartCoroutine(refreshUIScrollView());
		}
	}
	
	IEnumerator refreshUIScrollView()
	{
		// Waiting one frame lets the destroyed rows disappear before new rows with the same names
		// are added.
		yield return new WaitForSeconds(0);
		refreshScrollView ();
		UIScrollView tmpScrollView = grid.transform.parent.GetComponent<UIScrollView> ();
		// After the rebuild, the scroll view's scroll state, position and clip offset are set to
		// fixed values, and the grid lays out the new rows at once.
		tmpScrollView.ResetPosition();
		tmpScrollView.SetDragAmount(1f,0f,true);
		tmpScrollView.transform.localPosition = new Vector3(0f,-50f,0f);
		tmpScrollView.transform.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
		grid.repositionNow = true;
		grid.Reposition ();
	}

}
