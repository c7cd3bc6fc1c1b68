/*
 * Shows a return-to-game prompt with localized text. Outside qualifying mode, it clears the stored
 * 5V5 start time when opened and sends a back-in-game event through UmengUtils. The button click
 * branches on the mode. In qualifying mode it pops the UI unless the client status is GAMING, then
 * always starts status polling. In other modes it requests a reconnection while the game state is
 * in-game, and otherwise pops the UI and sends a return-game request.
 */
using UnityEngine;

public class ReturnGamePanelManager : MonoBehaviour
{
	public UILabel labelInfo;
    public UILabel labelBtn;
    public UIButton btnReturn;

    // Use this for initialization
    void Start()
    {
        initUI();
    }

    private void initUI()
    {
        if (GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
        {
        }
        else
        {
            Singleton<NativeDataManager>.Instance.set5V5StartGameTime(0);
            UmengUtils.m_builder.SendMessageByID(GAEventType.BACK_IN_GAME_5v5);
        }

        labelInfo.text = Singleton<LanguageManager>.Instance.getLanguageByTID("exit_relink");
        labelBtn.text = Singleton<LanguageManager>.Instance.getLanguageByTID("back_game_tips");
    }

    public void onReturnBtnClick()
    {
        if (GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
        {
            if (Singleton<QualifyingDataManager>.Instance.CurClientStatus != Qualifying.QualifyingClientStatus.GAMING)
            {
                UIManager.PopUI();
            }
				
            Singleton<QualifyingPollingStatusProxy>.Instance.StartPolling();
        }
        else 
        {
            if (Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game)
            {
                Singleton<Team5v5Manager>.Instance.reconnectionRequest();
            }
            else
            {
                UIManager.PopUI();
                Singleton<Team5v5Manager>.Instance.returnGameRequest();
            }
        }
    }
}
