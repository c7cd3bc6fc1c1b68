/*
 * Queues kill broadcasts and shows at most three rows at once, each built from a prefab, aged
 * every frame and removed after five seconds. addKillData checks whether the local player died and
 * appends entries; Update takes one queued entry per frame. When the board is full, the oldest row
 * is replaced once it has shown for a second. checkInfoPos slides rows up one slot with tweens,
 * and isMoving pauses Update until the last tween ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class KillBoardControl : MonoBehaviour {


    /// <summary>
    /// Blocks Update while rows slide; OnDestroy sets it so no further frame touches the lists.
    /// </summary>
    bool isMoving = false;
    List<KillBroadCast> killList = new List<KillBroadCast>();
    //玩家 - 被玩家杀  -  被Boss 被自然杀
    //zi_renchuangzi   zi_34  zi_longtubiaeman
    List<float> showTimeList = new List<float>();

    List<GameObject> showObj = new List<GameObject>();
    /// <summary>
    /// Four row slots 40 units apart; the fourth is only used as the start point of a row sliding
    /// into the third.
    /// </summary>
    List<Vector3> posList = new List<Vector3>();
    float canRemoveTime = 1f;
    float showMaxTime = 5f;
    int infoMaxCount = 3;

    void Start () {
        posList.Add( new Vector3 (-275, -10, 0));
        posList.Add(new Vector3(-275, -50, 0));
        posList.Add(new Vector3(-275, -90, 0));
        posList.Add(new Vector3(-275, -130, 0));
    }

    void OnDestroy()
    {
        isMoving = true;
        StopAllCoroutines();
    }

	void Update () {
        if (isMoving)
            return;

        //先删除旧的  后删除老的
        if (showTimeList.Count > 0 && showTimeList[0] > showMaxTime)
        {
            if (showTimeList.Count > 1)
            {
                removeKillInfo();
                checkInfoPos();
            }
            else
                removeKillInfo();
            return;
        }

        if (killList.Count > 0)
        {
            if(showObj.Count>=infoMaxCount)
            {
                // Full board: removing leaves two rows, the new one is placed at posList[3], and
                // checkInfoPos slides all three up so it ends at posList[2].
                if(showTimeList[0] > canRemoveTime)
                {
                    removeKillInfo();
                    addKillInfo(true);
                    checkInfoPos();
                }
            }
            else
            {
                // With room left, the new row goes straight into slot Count-1 with no tween.
                addKillInfo();
            }
        }

        for(int i=0; i<showTimeList.Count; ++i)
        {
            showTimeList[i] += Time.deltaTime;
        }
	}

    public void checkInfoPos()
    {
        isMoving = true;

        for (int i = 0; i < showObj.Count; ++i)
        {
            GameObject obj = showObj[i];

            Vector3 nowPos = obj.transform.localPosition;
            TweenPosition tween = obj.GetComponent<TweenPosition>();
            if (tween != null)
            {
                // An old tween is removed first so two tweens never drive the same row.
                DestroyObject(tween);
            }
            tween = obj.AddComponent<TweenPosition>();
            // Row i moves from slot i+1 to slot i, so posList needs one more slot than there are
            // rows; with at most three rows and four slots this holds.
            tween.from = posList[i+1];
            tween.to = posList[i];
            tween.duration = 1.0f;
            tween.ResetToBeginning();
            // Only the last row's tween clears isMoving, so Update resumes once the whole slide
            // ends.
            if (showObj.Count == i + 1)
            {
                EventDelegate.Add(tween.onFinished, delegate () {
                    isMoving = false;
                });
            }
            tween.PlayForward();
        }
    }

    public void addKillData(List<KillBroadCast> dataList)
    {
        if (dataList.Count <= 0)
            return;
        checkReport(dataList);
        killList.AddRange(dataList);
    }

    private void checkReport(List<KillBroadCast> dataList) {
        foreach (KillBroadCast info in dataList) {
            // Only the first entry whose victim is the local entity is reported; the loop stops
            // after it.
            if (Singleton<TempNetData>.Instance.entityId == info.eidDeath) {
                LorvelixUtils.reportBattleRoyaleFinish (info.type);
                break;
            }
        }
    }

    private void addKillInfo(bool afterRemove = false)
    {
        KillBroadCast info = killList[0];
        GameObject obj = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("prefab/Escape/killBoardInfo"));
        showObj.Add(obj);
        // afterRemove places the row one slot lower so the following slide moves it into place.
        int index = afterRemove ? showObj.Count : showObj.Count - 1;
        obj.transform.localPosition = posList[index];
        showTimeList.Add(0);

        UISprite jianTou = obj.transform.FindChild("jian").GetComponent<UISprite>();
        UISprite boss = obj.transform.FindChild("kulou").GetComponent<UISprite>();

        obj.transform.FindChild("Label2").GetComponent<UILabel>().text = info.nameDeath;
        // Type 1 shows the attacker's name with the arrow; other types show a cause text with the
        // skull, and unlisted types use the same text as type 5.
        if (info.type == 1)
        {
            obj.transform.FindChild("Label1").GetComponent<UILabel>().text = info.nameAtt;
            jianTou.gameObject.SetActive(true);
            boss.gameObject.SetActive(false);
        }
        else
        {
            string id = string.Empty;
            switch(info.type)
            {
                case 2:
                    id = Singleton<LanguageManager>.Instance.getLanguageByTID("broadcast_kill_dragon");
                    break;
                case 3:
                    id = Singleton<LanguageManager>.Instance.getLanguageByTID("skill_content_title_7");
                    break;
                case 4 :
                    id = "圆锯陷阱";
                    break;
                case 5:
                    id = Singleton<LanguageManager>.Instance.getLanguageByTID("broadcast_kill_poison");
                    break;
                default :
                    id = Singleton<LanguageManager>.Instance.getLanguageByTID("broadcast_kill_poison");
                    break;
            }
            obj.transform.FindChild("Label1").GetComponent<UILabel>().text = id;
            obj.transform.FindChild("Label1").GetComponent<UILabel>().color = Color.white;
            jianTou.gameObject.SetActive(false);
            boss.gameObject.SetActive(true);
        }
        // The entry leaves the queue only after its row exists.
        killList.RemoveAt(0);
    }

    private void removeKillInfo()
    {
        DestroyObject(showObj[0]);
        showObj.RemoveAt(0);
        showTimeList.RemoveAt(0);
    }
}
