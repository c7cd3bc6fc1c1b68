/*
 * Drives a 5V5 scoreboard widget. update5V5Online pulls the red and blue rank lists from
 * NetDataCache and sums each team's kills. It also picks each team's top killer and the local
 * player's row. The team totals are stored in TempNetData and only ever raised. The labels are
 * then filled from the local player's point of view. calculateRank5V5PositionAndData resizes the
 * background and moves rows by which teams have kills. clearLabelDifValue resets the labels and
 * tracked rows so a new round starts from zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rank5V5Manager : MonoBehaviour {

	public UILabel teamWinDifkillNum;
	public UILabel ownCharacter;
	public UILabel ownKilledNum;
	public UILabel enemyCharacter;
	public UILabel enemyKilledNum;
	public UILabel ownFistNumName;
	public UILabel ownFistNum;
	public UISprite ownFistMvp;
	public UILabel enemyFistNumName;
	public UILabel enemyFistNum;
	public UISprite enemyFistMvp;
	public UILabel myKillScoreCharacter;
	public UILabel myKilledNum;

	public GameObject line;
	public GameObject line1;
	public GameObject ownFistNumNode;
	public GameObject enemyFistNumNode;
	public GameObject meNode;

	public UISprite rank5V5bg;

	/// <summary>
	/// Row whose eid matches TempNetData.entityId; the matching list element itself is stored, not
	/// a copy of its fields.
	/// </summary>
	private ScoreData meItem = new ScoreData();

	/// <summary>
	/// Top killer per team; it starts as an empty ScoreData so the first row with more kills
	/// replaces it. It is kept across update calls until clearLabelDifValue swaps in a fresh one.
	/// </summary>
	private ScoreData redFistNumItem = new ScoreData();
	private ScoreData blueFistNumItem = new ScoreData();

	private List<ScoreData> rankRedList;
	private List<ScoreData> rankBlueList;

	private bool isHeteromorphism = false;

	private Vector3 startPos;

	void Start()
	{
		// The start position is captured before any shift, so the offset is always taken from the
		// untouched position.
		startPos = this.gameObject.transform.localPosition;
		isHeteromorphism = Singleton<AndroidNativeUtils>.Instance.isHeteromorphism();
		if(isHeteromorphism)
		{
			// When isHeteromorphism reports true, the widget moves 40 units left of its start
			// position.
			this.gameObject.transform.localPosition = new Vector3(startPos.x-40,startPos.y,startPos.z);
		}
		if (myKillScoreCharacter)
		{
			myKillScoreCharacter.text = Singleton<LanguageManager>.Instance.getLanguageByTID ("myslfy_score_tips");
		}
		if (ownCharacter)
		{
			ownCharacter.text = Singleton<LanguageManager>.Instance.getLanguageByTID ("own_team_character");
		}
		if (enemyCharacter)
		{
			enemyCharacter.text = Singleton<LanguageManager>.Instance.getLanguageByTID ("enemy_team_character");
		}
	
	}

	public void initView()
	{
		
	}

	public void removeView()
	{
		// Destroys the parent object, which also removes this component.
		Destroy(this.transform.parent.gameObject);
	}

	/// <summary>
	/// Sets each assigned label to "0" and replaces the three tracked rows with fresh ScoreData.
	/// Because of that, the next update re-chooses top killers from scratch. The TempNetData team
	/// totals are left untouched.
	/// </summary>
	public void clearLabelDifValue()
	{
		Debugger.Log("clearLabelDifValue......");
		if (ownKilledNum != null)
		{
			ownKilledNum.text = "0";
		}
		if (enemyKilledNum != null)
		{
			enemyKilledNum.text = "0";
		}
		if (ownFistNum != null)
		{
			ownFistNum.text = "0";
		}
		if (enemyFistNum != null)
		{
			enemyFistNum.text = "0";
		}
		if (myKilledNum != null)
		{
			myKilledNum.text = "0";
		}
		if (teamWinDifkillNum != null)
		{
			teamWinDifkillNum.text = "0";
		}
		meItem = new ScoreData();
		redFistNumItem = new ScoreData();
		blueFistNumItem = new ScoreData();
	}

	//5V5模式在线的时候，排行榜上红方蓝方的积分展示
	public void update5V5Online()
	{
		rankRedList = Singleton<NetDataCache>.Instance.getRank5V5RedList();
		rankBlueList = Singleton<NetDataCache>.Instance.getRank5V5BlueList();

		// Each loop sums kills and tracks the top killer with a strict comparison, so on a tie the
		// earlier row stays. Example: red kills [3, 5, 5] give a sum of 13 and pick the first
		// 5-kill row.
		if (rankRedList.Count > 0)
		{
			int redSumKill = 0;
			for (int i = 0; i < rankRedList.Count; i++)
			{
				redSumKill = redSumKill + rankRedList[i].killed;
				// If the local id appears in both lists, the blue loop runs later and its match
				// wins.
				if(rankRedList[i].eid == Singleton<TempNetData>.Instance.entityId)
				{
					meItem = rankRedList[i];
				}
				if(redFistNumItem.killed < rankRedList[i].killed)
				{
					redFistNumItem = rankRedList[i];
				}
			}
			// The stored total is only raised, never lowered. A list summing to 10 after the store
			// already holds 13 leaves 13 in place.
			if (redSumKill > Singleton<TempNetData>.Instance.redAllKills)
			{
				Singleton<TempNetData>.Instance.redAllKills = redSumKill;
			}
		}

		if (rankBlueList.Count > 0)
		{
			int blueSumKill = 0;
			for (int i = 0; i < rankBlueList.Count; i++)
			{
				blueSumKill = blueSumKill + rankBlueList[i].killed;
				if(rankBlueList[i].eid == Singleton<TempNetData>.Instance.entityId)
				{
					meItem = rankBlueList[i];
				}
				if(blueFistNumItem.killed < rankBlueList[i].killed)
				{
					blueFistNumItem = rankBlueList[i];
				}
			}
			if (blueSumKill > Singleton<TempNetData>.Instance.blueAllKills)
			{
				Singleton<TempNetData>.Instance.blueAllKills = blueSumKill;
			}
		}

		// The header label shows the local player's own team total; red or blue is decided from
		// the entity id.
		if (Utils.isBlue(Singleton<TempNetData>.Instance.entityId) && teamWinDifkillNum != null)
		{
			teamWinDifkillNum.text = Singleton<TempNetData>.Instance.blueAllKills.ToString();
		}

		if (Utils.isRed(Singleton<TempNetData>.Instance.entityId) && teamWinDifkillNum != null)
		{
			teamWinDifkillNum.text = Singleton<TempNetData>.Instance.redAllKills.ToString();
		}

		// Own and enemy labels are swapped by side: a red player sees red as own, a blue player
		// sees blue as own.
		if (Utils.isRed(Singleton<TempNetData>.Instance.entityId) && ownKilledNum != null)
		{
			ownKilledNum.text = Singleton<TempNetData>.Instance.redAllKills.ToString();
			enemyKilledNum.text = Singleton<TempNetData>.Instance.blueAllKills.ToString();
		}

		if (Utils.isBlue(Singleton<TempNetData>.Instance.entityId) && ownKilledNum != null)
		{
			ownKilledNum.text = Singleton<TempNetData>.Instance.blueAllKills.ToString();
			enemyKilledNum.text = Singleton<TempNetData>.Instance.redAllKills.ToString();
		}

		if (myKilledNum != null && meItem != null)
		{
			myKilledNum.text = meItem.killed.ToString();
		}

		// The layout step runs after the totals are stored because it branches on the TempNetData
		// totals.
		calculateRank5V5PositionAndData(redFistNumItem,blueFistNumItem);
	}

	public ScoreData MeItem
	{
		get{ return meItem; }
	}

	/// <summary>
	/// Chooses one of four layouts from the stored team totals. The panel grows from 70 to 105 to
	/// 140 units tall as top-killer rows are added. The separator line and the local player's row
	/// move down to match each height.
	/// </summary>
	public void  calculateRank5V5PositionAndData(ScoreData redFistNumItem,ScoreData blueFistNumItem)
	{
		if (line != null && ownFistNumNode != null && enemyFistNumNode != null && meNode != null && rank5V5bg != null)
		{
		    // No kills yet: both top-killer rows are hidden and the panel shrinks to 70 with the
		    // player row at -53.
		    if (Singleton<TempNetData>.Instance.blueAllKills == 0 && Singleton<TempNetData>.Instance.redAllKills == 0)
			{
				line1.SetActive(false);
				rank5V5bg.height = 70;
				line.transform.localPosition = new Vector3(line.transform.localPosition.x, -35, line.transform.localPosition.z);
				meNode.transform.localPosition = new Vector3(meNode.transform.localPosition.x, -53, meNode.transform.localPosition.z);
				if (ownFistNumNode !=null)
				{
					ownFistNumNode.SetActive(false);
				}
				if (enemyFistNumNode != null)
				{
					enemyFistNumNode.SetActive(false);
				}
			}
			else if (Singleton<TempNetData>.Instance.blueAllKills == 0 && Singleton<TempNetData>.Instance.redAllKills >0)
			{
				// Only red has kills: one row at -52 shows red's top killer. It goes in the own
				// slot for a red player and in the enemy slot otherwise.
				line1.SetActive(true);
				rank5V5bg.height = 105;
				line.transform.localPosition = new Vector3(line.transform.localPosition.x, -70, line.transform.localPosition.z);
				meNode.transform.localPosition = new Vector3(meNode.transform.localPosition.x, -88, meNode.transform.localPosition.z);
				if(Utils.isRed(Singleton<TempNetData>.Instance.entityId))
				{
					ownFistNumNode.SetActive(true);
					ownFistNumNode.transform.localPosition = new Vector3(ownFistNumNode.transform.localPosition.x, -52, ownFistNumNode.transform.localPosition.z);
					enemyFistNumNode.SetActive(false);
					setOwnItemNameKillNum(redFistNumItem);
				}
				else
				{
					enemyFistNumNode.SetActive(true);
					enemyFistNumNode.transform.localPosition = new Vector3(enemyFistNumNode.transform.localPosition.x, -52, enemyFistNumNode.transform.localPosition.z);
					ownFistNumNode.SetActive(false);
					setEnemyItemNameKillNum(redFistNumItem);
				}
				
			}
			else if (Singleton<TempNetData>.Instance.redAllKills == 0 && Singleton<TempNetData>.Instance.blueAllKills >0)
			{
				// Mirror of the red-only case with blue as the scoring team.
				line1.SetActive(true);
				rank5V5bg.height = 105;
				line.transform.localPosition = new Vector3(line.transform.localPosition.x, -70, line.transform.localPosition.z);
				meNode.transform.localPosition = new Vector3(meNode.transform.localPosition.x, -88, meNode.transform.localPosition.z);
				if(Utils.isBlue(Singleton<TempNetData>.Instance.entityId))
				{
					ownFistNumNode.SetActive(true);
					ownFistNumNode.transform.localPosition = new Vector3(ownFistNumNode.transform.localPosition.x, -52, ownFistNumNode.transform.localPosition.z);
					enemyFistNumNode.SetActive(false);
					setOwnItemNameKillNum(blueFistNumItem);
				}
				else
				{
					enemyFistNumNode.SetActive(true);
					enemyFistNumNode.transform.localPosition = new Vector3(enemyFistNumNode.transform.localPosition.x, -52, enemyFistNumNode.transform.localPosition.z);
					ownFistNumNode.SetActive(false);
					setEnemyItemNameKillNum(blueFistNumItem);
				}
			}
			else if (Singleton<TempNetData>.Instance.blueAllKills > 0 && Singleton<TempNetData>.Instance.redAllKills > 0)
			{
				// Both teams have kills: the own row sits at -52 and the enemy row at -84, and the
				// panel is 140 tall.
				line1.SetActive(true);
				rank5V5bg.height = 140;
				line.transform.localPosition = new Vector3(line.transform.localPosition.x, -102, line.transform.localPosition.z);
				meNode.transform.localPosition = new Vector3(meNode.transform.localPosition.x, -120, meNode.transform.localPosition.z);
				ownFistNumNode.SetActive(true);
				ownFistNumNode.transform.localPosition = new Vector3(ownFistNumNode.transform.localPosition.x, -52, ownFistNumNode.transform.localPosition.z);
				enemyFistNumNode.SetActive(true);
				enemyFistNumNode.transform.localPosition = new Vector3(enemyFistNumNode.transform.localPosition.x, -84, enemyFistNumNode.transform.localPosition.z);

				// Equal top-kill counts show both rows but hide both MVP icons.
				if (redFistNumItem.killed == blueFistNumItem.killed)
				{
					if (Utils.isRed(Singleton<TempNetData>.Instance.entityId))
					{
						setOwnItemNameKillNum(redFistNumItem);
						setEnemyItemNameKillNum(blueFistNumItem);
					}
					else
					{
						setOwnItemNameKillNum(blueFistNumItem);
						setEnemyItemNameKillNum(redFistNumItem);
					}

					if (ownFistMvp != null)
					{
						ownFistMvp.gameObject.SetActive(false);
					}
					if (enemyFistMvp != null)
					{
						enemyFistMvp.gameObject.SetActive(false);
					}
					
				}
				else if (Utils.isRed(Singleton<TempNetData>.Instance.entityId))
				{
					setOwnItemNameKillNum(redFistNumItem);
					setEnemyItemNameKillNum(blueFistNumItem);

					// The MVP icon goes to whichever side's top killer has more kills. For a red
					// player, red 6 against blue 4 lights the own icon.
					if (redFistNumItem.killed > blueFistNumItem.killed)
					{
						ownFistMvp.gameObject.SetActive(true);
						enemyFistMvp.gameObject.SetActive(false);
					}
					else
					{
						ownFistMvp.gameObject.SetActive(false);
						enemyFistMvp.gameObject.SetActive(true);
					}
					
				}
				else
				{
					setOwnItemNameKillNum(blueFistNumItem);
					setEnemyItemNameKillNum(redFistNumItem);

					// Same check from the blue side: the own icon lights when blue's top killer
					// has more kills than red's.
					if (redFistNumItem.killed < blueFistNumItem.killed)
					{
						ownFistMvp.gameObject.SetActive(true);
						enemyFistMvp.gameObject.SetActive(false);
					}
					else
					{
						ownFistMvp.gameObject.SetActive(false);
						enemyFistMvp.gameObject.SetActive(true);
					}
				}
			}
		}
	}

	public void setOwnItemNameKillNum(ScoreData item)
	{
		// A row with zero kills leaves the previous text in the labels.
		if (item.killed > 0)
		{
			ownFistNumName.text = item.name;
			ownFistNum.text = item.killed.ToString();
		}
	}

	public void setEnemyItemNameKillNum(ScoreData item)
	{
		if (item.killed > 0)
		{
			enemyFistNumName.text = item.name;
			enemyFistNum.text = item.killed.ToString();
		}
	}
}
