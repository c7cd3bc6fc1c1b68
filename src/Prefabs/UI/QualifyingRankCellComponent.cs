/*
 * Shows one row of the 5v5 ranking (name, kill count and an optional rank) in three labels, and
 * colours the row by team. The rank panel calls Refresh once per row. A private struct keeps the
 * last values written, so a label is only rewritten when its value changes.
 */
using System;using System.Collections.Generic;using UnityEngine;
namespace Prefabs.UI
{	
	public class QualifyingRankCellComponent : MonoBehaviour {

       /// <summary>
       /// Last values pushed to the labels. The struct starts zeroed, so name begins as null and
       /// rank and killedNumber begin as 0.
       /// </summary>
       private struct Cache {
		    public string name;
            public int  killedNumber;
            public int rank;
            public long eid;
	    }

        public enum Type {
            None = -1,
            MyTeam = 0,
            EnemyTem = 1,
            MySelf = 2
        }

         [SerializeField]
         [Tooltip("排名")]
         private UILabel _rank;

         [Tooltip("名字")]
         [SerializeField]
         private UILabel _name;

         [SerializeField]
         [Tooltip("杀敌数")]
         private UILabel _killedNumber;

         private Cache cache;

         private Color BlueColor = new Color (100f/255f,172f/255f,243f/255f,255f/255f);

         private Color RedColor = new Color (255f/255f,93f/255f,74f/255f,255f/255f);

		 /// <summary>
		 /// Rank defaults to -1, and only a positive rank writes the rank label, so callers that
		 /// leave it out keep that label as it was. An eid below 0 skips the colour step, which is
		 /// how the panel's own-player row keeps its colours.
		 /// </summary>
		 public void Refresh(long eid,string name,int killedNumber,int rank = -1)
		 {
                if(cache.name != name )
                {
                    this._name.text = name;
                    cache.name = name;
                }
                if(cache.rank != rank )
                {
                    if (rank > 0) {
                        this._rank.text = rank.ToString();
                    }
                    cache.rank = rank;
                }
                if(cache.killedNumber != killedNumber)
                {
                    this._killedNumber.text = killedNumber.ToString();
                    cache.killedNumber = killedNumber;
                }
                if(eid >= 0 && cache.eid != eid)
                {
                    // Utils.isBlue decides the team: a blue id gets BlueColor on all three labels,
                    // and any other id gets RedColor.
                    if(Utils.isBlue(eid))
                    {
                        _rank.color = BlueColor;
                        _killedNumber.color = BlueColor;
                        _name.color = BlueColor;
                    }
                    else
                    {
                        _rank.color = RedColor;
                        _killedNumber.color = RedColor;
                        _name.color = RedColor;
                    }
                }
		 }
	
		 
	}
    
}
