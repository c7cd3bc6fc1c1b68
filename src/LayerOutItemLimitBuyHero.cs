/*
 * Button for the limited hero purchase event, shown by the layout while the event manager reports
 * it open. While the button exists, each refresh-time event rewrites its countdown label with the
 * manager's formatted time.
 */
using System;
using UnityEngine;

public class LayerOutItemLimitBuyHero : MonoBehaviour, ILayerOutItem {
	[SerializeField]
	[Tooltip("倒计时时间")]
	private UILabel _time;

	private void Start() {
		EventDispatcher.instance.AddEventListener(EventNameList.eEventBuyHeroActivities_RefreshTime, new EventDispatcher.EventHandler(OnRefreshTime));
	}

	private void OnDestroy() {
		EventDispatcher.instance.RemoveEventListener(EventNameList.eEventBuyHeroActivities_RefreshTime, new EventDispatcher.EventHandler(OnRefreshTime));
	}

	public GameObject getGameObject() {
		return this.gameObject;
	}

	public bool IsActive() {
		return Singleton<BuyHeroActivitiesDataManager>.Instance.IsOpen;
	}

	private void OnRefreshTime(object obj) {
		_time.text = Singleton<BuyHeroActivitiesDataManager>.Instance.FormatTime();
	}
}
