/*
 * Shows a localized tip on start; the button click, only offline and in game, closes the top UI
 * and plays the player's fall-to-ground event when a PlayerEvent exists.
 */
using UnityEngine;

public class GuideEndControl : MonoBehaviour {

    public UILabel tips;
	// Use this for initialization
	void Start () {
        tips.text = Singleton<LanguageManager>.Instance.getLanguageByTID("guide_reach_level_10");
	}

    public void OnClickButton()
    {
        if(!Singleton<GameValues>.Instance.OnNet && Singleton<TempNetData>.Instance.isInGame)
        {
            UIManager.PopUI();

            PlayerEvent pEvent = Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>();
            if (pEvent)
            {
                pEvent.playFellGround();
            }
        }
    }
}
