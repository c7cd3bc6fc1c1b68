/*
 * Draws one player slot on the ready panel: either a hero icon with a name, or a search state
 * whose seconds label counts down from 10 and wraps. The countdown runs through Unity's
 * InvokeRepeating on a method named by string, and RefreshShow, StopCountDownTime and Start all
 * end it. While isMatching is set, a running countdown cannot be restarted.
 */
using System;using System.Collections;using System.Collections.Generic;using UnityEngine;
namespace Prefabs.UI
{	
	public class QualifyingReadyPlayerIconComponent : MonoBehaviour {

         private const int COUNT_DOWN_TIME = 10;
         /// <summary>
         /// Must equal the RefresTime method name exactly, because Invoke resolves the method by
         /// this string at run time.
         /// </summary>
         private const string REFRES_TIME_INVOKE_NAME = "RefresTime";
         private struct CacheData{
            public string icon;
            public string name;
         }

         [Tooltip("玩家Icon")]
         [SerializeField]
         private UISprite _icon;

         [SerializeField]
         [Tooltip("是自己标识")]
         private UISprite _isMe;

         [Tooltip("玩家名字")]
         [SerializeField]
         private UILabel _name;

         [Tooltip("搜索节点")]
         [SerializeField]
         private GameObject _searchNode;

         [Tooltip("搜索时间")]
         [SerializeField]
         private UILabel _searchTime;

         private int _curTime;

         private CacheData _cacheData;

         private bool isMatching;

         /// <summary>
         /// StopCountDownTime runs first and sets both cache fields to null, so the comparisons
         /// that follow always see a change and both values are written on each call.
         /// </summary>
         public void RefreshShow(string icon,string name)
         {
             StopCountDownTime();

             if(_cacheData.icon != icon)
             {
                 _icon.spriteName = icon;
             }
             
             if(_cacheData.name != name)
             {
                 _name.text = name;
             }

             // Reactivates the name label in case it was hidden.
             if(!_name.gameObject.activeInHierarchy)
             {
                 _name.gameObject.SetActive(true);
             }

             _cacheData.icon = icon;
             _cacheData.name = name;
         }
         

         public void StartCountDownTime()
         {
             if(isMatching)
             {
                 return;
             }
             isMatching = true;
             // Cancels any pending tick before scheduling, so only one repeating call is running.
             CancelInvoke(REFRES_TIME_INVOKE_NAME);
             if(_searchNode != null)
             {
                 _searchNode.SetActive(true);
             }
             _curTime = COUNT_DOWN_TIME;
             RefreshTimeLabel();
             _icon.spriteName = Utils.GetHeroIconName(0);
             _name.text = string.Empty;
             // The first tick comes after 1 second, then one every second.
             InvokeRepeating(REFRES_TIME_INVOKE_NAME,1f,1f);
         }

         public void StopCountDownTime()
         {
             isMatching = false;
             CancelInvoke(REFRES_TIME_INVOKE_NAME);
             if(_searchNode != null)
             {
                 _searchNode.SetActive(false);
             }
             _cacheData.icon = null;
             _cacheData.name = null;
         }

		 /// <summary>
		 /// Starts in the non-searching state with the search node hidden.
		 /// </summary>
		 void Start () {
             StopCountDownTime();
		 }

         private void RefresTime()
         {
             // Counts 10, 9, ..., 0 and then wraps back to 10, so the label repeats an 11-step
             // cycle.
             _curTime--;
             if(_curTime <0)
             {
                 _curTime = COUNT_DOWN_TIME;
             }
             RefreshTimeLabel();
         }
         
         private void RefreshTimeLabel()
         {
             if(_searchTime != null)
             {
                 _searchTime.text = _curTime.ToString();
             }
         }
         
	}
    
}
