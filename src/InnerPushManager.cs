/*
 * Decides whether the result screen shows an inner-push game card. Two counters, game overs and
 * cards shown, live in NativeDataManager: each property get reloads the stored value and each set
 * writes it back, so the counts survive between sessions. isCanShowResultInnerPush counts the game
 * over, flips a coin, then applies fixed overrides on the third and fourth game before resetting.
 */
using UnityEngine;

public class InnerPushManager : Singleton<InnerPushManager> {

	//游戏结束次数
	private int _gameOverCount;
	private int gameOverCount
	{
		get{
			_gameOverCount = Singleton<NativeDataManager>.Instance.getInnerPushGameOverCount();
			return _gameOverCount;
		}
		set{
			_gameOverCount = value;
			Singleton<NativeDataManager>.Instance.setInnerPushGameOverCount(_gameOverCount);
		}
	}

	//结算界面游戏卡片展示次数
	private int _innerPushResultShowCount;
	private int innerPushShowCount
	{
		get{
			_innerPushResultShowCount = Singleton<NativeDataManager>.Instance.getInnerPushResultShowCount();
			return _innerPushResultShowCount;
		}
		set{
			_innerPushResultShowCount = value;
			Singleton<NativeDataManager>.Instance.setInnerPushResultShowCount(_innerPushResultShowCount);
		}
	}

	public bool isCanShowResultInnerPush()
	{
		bool isShowGameCard = false;
		if (!DeviceHelper.canShowResultInnerCard())
		{
			return isShowGameCard;
		}

		++gameOverCount;

		float rand = Random.Range (0.0f, 1.0f);
		Debugger.Log("rand :"+rand);
		if (rand > 0.5f)
		{
			isShowGameCard = true;
		}

		// Starting from zero counts, each cycle of four passing calls shows exactly two cards. For
		// example, coin results no, no give a forced show on game 3 (count 1) and another on game
		// 4 (count 2), while yes, yes suppress both games 3 and 4.
		if (gameOverCount == 3 && innerPushShowCount == 0 && !isShowGameCard)
		{
			isShowGameCard = true;
		}
		else if ( gameOverCount == 3 && innerPushShowCount == 2 && isShowGameCard)
		{
			isShowGameCard = false;
		}
		else if ( gameOverCount == 4 && innerPushShowCount < 2 && !isShowGameCard)
		{
			isShowGameCard = true;
		}
		else if (gameOverCount == 4 && innerPushShowCount == 2 && isShowGameCard)
		{
			isShowGameCard = false;
		}

		if (isShowGameCard)
		{
			++innerPushShowCount;
		}

		if (gameOverCount == 4)
		{
			gameOverCount = 0;

			innerPushShowCount = 0;
		}
		return isShowGameCard;
	}
	
}
