/*
 * Shows the first-charge button in the layout only while the user has no first charge recorded.
 */
using UnityEngine;

/// <summary>
/// 首冲按钮
/// </summary>
public class LayerOutItemFirstCharge : MonoBehaviour, ILayerOutItem {

	public GameObject getGameObject() {
		return gameObject;
	}

	public bool IsActive() {
		return !Singleton<UserDataManager>.Instance.HasFirstCharge;
	}
}
