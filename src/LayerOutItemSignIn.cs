/*
 * Sign-in button shown while the sale flag is on and the Christmas receive data and its data are
 * present.
 */
using UnityEngine;

public class LayerOutItemSignIn : MonoBehaviour, ILayerOutItem {
    public GameObject getGameObject()
    {
        return gameObject;
    }

    public bool IsActive() {
        ChristmasRecvContent christmasRecv = Singleton<UserDataManager>.Instance.ChristmasRecvData;
        bool active = Singleton<UserDataManager>.Instance.mSaleActiveOpen && christmasRecv != null && christmasRecv.data != null && christmasRecv.data != null;
        // Runs on every visibility check, even when the button ends up hidden, so each layout
        // refresh also updates the reward red dot.
        SetRedDot();
        return active;
    }

    private void SetRedDot()
    {
        transform.FindChild("sprite").gameObject.SetActive(ChristmasPanel.CheckIsHaveReward());
    }
       
}
