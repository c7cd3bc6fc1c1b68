/*
 * Lays out a row of top buttons: each listed button that carries an ILayerOutItem is asked whether
 * it is active, and active ones take the next X slot while the rest are hidden. The layout is
 * built once in Start and rebuilt on first-charge, hero-event-over and Christmas events, whose
 * listeners are removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginTopButtonLayoutLogic : MonoBehaviour {

	/// <summary>
	/// x坐标列表
	/// </summary>
	[SerializeField]
	[Tooltip("X坐标顺序")]
	private List<int> _posXList;


	[Tooltip("按钮列表 布局优先按列表顺序")]
	[SerializeField]
	private List<GameObject> _buttonList;

	private List<ILayerOutItem> _layerOutItemList = new List<ILayerOutItem>();

	private void Start() {
		EventDispatcher.instance.AddEventListener(EventNameList.eEventUpdateFirstChargeState, _RefreshLayout);
		EventDispatcher.instance.AddEventListener(EventNameList.eEventBuyHeroActivities_Over, _RefreshLayout);
        EventDispatcher.instance.AddEventListener(EventNameList.eEventChristmasUpdate, _RefreshLayout);
		for (int i = 0; i < _buttonList.Count; ++i) {
			ILayerOutItem layerOutItem = _buttonList[i].GetComponent<ILayerOutItem>();
			if (layerOutItem != null) {
                // On channel 8 the button whose object is named register gets another sprite.
                if (NetForNotice.Instance.GetChannel() == 8 && layerOutItem.getGameObject().name == "register")
                {
                    _buttonList[i].GetComponent<UISprite>().spriteName = "btn_main_sign_nhw";
                }
				_layerOutItemList.Add(layerOutItem);
			}
		}

        RefreshLayout();
	}

	private void OnDestroy() {
		EventDispatcher.instance.RemoveEventListener(EventNameList.eEventUpdateFirstChargeState, _RefreshLayout);
		EventDispatcher.instance.RemoveEventListener(EventNameList.eEventBuyHeroActivities_Over, _RefreshLayout);
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventChristmasUpdate, _RefreshLayout);
	}

	private void _RefreshLayout(object obj) {
		RefreshLayout();
	}

	private void RefreshLayout() {
		int currPosIndex = 0;
		for (int i = 0; i < _layerOutItemList.Count; ++i) {

			ILayerOutItem layerOutItem = _layerOutItemList[i];
			GameObject go = layerOutItem.getGameObject();
			if (go == null) continue;
			// This compares the item index, not the slot index, with the X list, so items past its
			// length keep their current state and position.
			if (i >= _posXList.Count) break;
			if (layerOutItem.IsActive()) {
				Vector3 pos = go.transform.localPosition;
				// Hidden items use no slot: with X values 10, 20, 30 and the second item inactive,
				// the first and third items get 10 and 20.
				pos.x = _posXList[currPosIndex];
				go.transform.localPosition = pos;
				go.SetActive(true);
				++currPosIndex;
			} else {
				go.SetActive(false);
			}
		}
	}
}
