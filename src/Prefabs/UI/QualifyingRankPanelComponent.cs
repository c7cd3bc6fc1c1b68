/*
 * Builds the 5v5 in-match scoreboard from the red and blue score lists cached in NetDataCache. The
 * public Refresh sums kills per team and picks the local player's team by its entity id. It stores
 * the totals, the own team list and the own kill count in TempNetData, then hands a merged list to
 * the private Refresh. That overload writes the three counters and sorts players by kills. It
 * fills every cell except the last with the top entries and uses the last cell for the local
 * player and their position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prefabs.UI
{
	public class QualifyingRankPanelComponent : MonoBehaviour {

		 /// <summary>
		 /// Last counter values written, so each label is only updated when its number changes.
		 /// </summary>
		 private struct Cache {
		     public int myNumer;
             public int ememyNumber;
             public int count;
	     }

        private ScoreData _onlineMe = new ScoreData ();

         [SerializeField]
         [Tooltip("我方杀敌数")]
         private UILabel _myNumer;

         [Tooltip("敌方杀敌数")]
         [SerializeField]
         private UILabel _ememyNumber;

         [Tooltip("总数")]
         [SerializeField]
         private UILabel _count;

         [Tooltip("玩家Icon List")]
         [SerializeField]
         private List<QualifyingRankCellComponent> _rankCellList;

        private Cache _cache;
        
        /// <summary>
        /// Set once in Start from AndroidNativeUtils; when true, two child objects are moved to
        /// fixed offsets.
        /// </summary>
        private bool isHeteromorphism;

        void Start()
        {
            isHeteromorphism = Singleton<AndroidNativeUtils>.Instance.isHeteromorphism();

            if (isHeteromorphism)
            {
                // FindChild looks up direct children by name, so Anchor1/rank6 and
                // Anchor2/teamkilling5V5_bg must exist at those exact paths under this object.
                GameObject headBottomLeft = (this.gameObject.transform.FindChild("Anchor1")).gameObject.transform.FindChild("rank6").gameObject;
                headBottomLeft.transform.localPosition = new Vector3(-40.0f, 0.0f);

                GameObject headBottomRight = (this.gameObject.transform.FindChild("Anchor2")).gameObject.transform.FindChild("teamkilling5V5_bg").gameObject;
                headBottomRight.transform.localPosition = new Vector3(40.0f, -5.0f);

            }
        }


        public ScoreData MeItem
        {
            get{
                return _onlineMe;
            }
        }
		 public void Refresh()
		 {
                List<ScoreData> redTeam =   Singleton<NetDataCache>.Instance.getRank5V5RedList();
                List<ScoreData> blueTeam =   Singleton<NetDataCache>.Instance.getRank5V5BlueList();
                // The scoreboard is only drawn when both lists together hold exactly TeamNumber*2
                // entries; otherwise it returns with no label or TempNetData change.
                if(redTeam.Count+blueTeam.Count != Qualifying.QualifyingConfig.TeamNumber*2)
                {
                    return;
                }
                int myKiiled = 0; //blueTeam
                int eneyKilled = 0;
                for(int i=0;i<redTeam.Count;i++)
                {
                    ScoreData temp = redTeam[i];
                    eneyKilled += temp.killed;
                }
                for(int i=0;i<blueTeam.Count;i++)
                {
                    ScoreData temp = blueTeam[i];
                    myKiiled += temp.killed;
                }

                // When the local entity is on red, the red totals become "my" kills and the red
                // list becomes myScoreData; otherwise blue takes that role.
                if(Utils.isRed(Singleton<TempNetData>.Instance.entityId))
                {
                    Singleton<TempNetData>.Instance.myAllKills = eneyKilled;
                    Singleton<TempNetData>.Instance.enemyAllKills = myKiiled;
                    Singleton<TempNetData>.Instance.myScoreData = redTeam;

                }
                else
                {
                    Singleton<TempNetData>.Instance.myAllKills = myKiiled;
                    Singleton<TempNetData>.Instance.enemyAllKills = eneyKilled;
                    Singleton<TempNetData>.Instance.myScoreData = blueTeam;
                }

                // Scans the own team for the local entity id to copy its kill count; if the id is
                // absent, myKill keeps its previous value.
                for(int i=0;i<Singleton<TempNetData>.Instance.myScoreData.Count;i++)
                {
                    ScoreData temp = Singleton<TempNetData>.Instance.myScoreData[i];
                    if(temp.eid == Singleton<TempNetData>.Instance.entityId)
                    {
                        Singleton<TempNetData>.Instance.myKill = temp.killed;
                    }
                }
                
                // The red list is extended in place with the blue entries and passed on as the
                // combined list to sort.
                redTeam.AddRange(blueTeam);
                Refresh(Singleton<TempNetData>.Instance.myAllKills,Singleton<TempNetData>.Instance.enemyAllKills,Singleton<QualifyingDataManager>.Instance.WinKilledNumber,redTeam);
		 }

		 private void Refresh(int myNumer,int ememyNumber,int count,List<ScoreData> allList)
		 {
                if(_cache.myNumer != myNumer)
                {
                    this._myNumer.text = myNumer.ToString();
                    _cache.myNumer = myNumer;
                }
                if(_cache.ememyNumber != ememyNumber)
                {
                    this._ememyNumber.text = ememyNumber.ToString();
                    _cache.ememyNumber = ememyNumber;
                }
                if(_cache.count != count)
                {
                    this._count.text = count.ToString();
                    _cache.count = count;
                }	
                // Sorts in place with the most kills first and ties broken by the larger eid
                // first. For example, (killed 5, eid 3) and (killed 5, eid 7) end up as eid 7,
                // then eid 3.
                allList.Sort(CompareDinosByLength);	
                // Count-1 reserves the last cell for the local player. With 11 cells and 10
                // players, cells 0 to 9 get the sorted entries in order, with no rank passed.
                for(int i=0;i<_rankCellList.Count-1;i++)
                {
                    if(i>=allList.Count)
                    {
                        break;
                    }
                    QualifyingRankCellComponent temp = _rankCellList[i];
                    ScoreData scoreTemp = allList[i];
                    temp.Refresh(scoreTemp.eid,scoreTemp.name,scoreTemp.killed);
                }
                // Finds the local player in the sorted list and shows them in the last cell with
                // rank i+1, so index 2 gives rank 3. Passing eid -1 keeps that cell's colours
                // unchanged.
                for(int i=0;i<allList.Count;i++)
                {
                    ScoreData scoreTemp = allList[i];
                    if(scoreTemp.eid == Singleton<TempNetData>.Instance.entityId)
                    {
                        _rankCellList[_rankCellList.Count-1].Refresh(-1,scoreTemp.name,scoreTemp.killed,i+1);
                        break;
                    }
                }
		 }
        
        /// <summary>
        /// Destroys the whole panel GameObject, which takes its child cells with it.
        /// </summary>
        public void removeView()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Comparison for List.Sort that compares y to x, which gives descending order on killed
        /// and then on eid.
        /// </summary>
        private static int CompareDinosByLength(ScoreData x, ScoreData y)
        {
            if (y.killed == x.killed) {
                return y.eid.CompareTo (x.eid);

            }
	         return y.killed.CompareTo(x.killed);
        }
	}
    
}
