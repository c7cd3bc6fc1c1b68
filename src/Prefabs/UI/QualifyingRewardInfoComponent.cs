/*
 * Fills a scroll list with one cell per qualifying reward tier from UserDataManager when the panel
 * starts. Each cell is a prefab instance under the grid and gets a QualifyingItem to draw its
 * tier. Each cell is also linked to the scroll view, so dragging a cell scrolls the list.
 */
using System;using System.Collections.Generic;using UnityEngine;
namespace Prefabs.UI
{
	
	public class QualifyingRewardInfoComponent : MonoBehaviour {

		 [SerializeField]
         [Tooltip("根节点")]
         private GameObject _grid;


         [SerializeField]
         [Tooltip("Cell")]
         private GameObject _cellPrefab;
         
         [SerializeField]
         [Tooltip("ScrollView")]
         private UIScrollView _scrollView;

         void Start()
         {
             List<QualifyingRewardCfg> list = Singleton<UserDataManager>.Instance.mQualifyingRewardCfgList;
             // A null or empty reward list leaves the grid empty.
             if (list != null)
             {
                 if (list != null && list.Count > 0)
                 {
                     for (int i = 0; i < list.Count; i++)
                     {
                         GameObject refObj = NGUITools.AddChild(_grid, _cellPrefab);
                         if(refObj != null)
                         {
                             QualifyingItem item = refObj.AddComponent<QualifyingItem>();
                              // List index i maps to Segment i+1, so the first tier gets segment
                              // 1's icon; the list order must follow the segment order.
                              item.SetData(list[i],
                                  Qualifying.QualifyingConfig.GetSegmentIconName((Qualifying.Segment)(i + 1)));
                         }

                         // Each cell's UIDragScrollView must point at this scroll view for drags
                         // on the cell to scroll the list.
                         UIDragScrollView drag = refObj.GetComponent<UIDragScrollView>();
                         drag.scrollView = _scrollView;
                     }
                 }
             }
         }

        public void OnClickClose()
        {
            UIManager.PopUI();
        }
	}
    
}
