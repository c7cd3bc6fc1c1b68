/*
 * Runs a three-column skill picker. Spin checks that the player is alive, shows the skill panel
 * and question-mark covers, and restarts a coroutine that builds the tiles once, asks the skill
 * controller for new values and rolls the tiles. InitArena creates three line objects 150 units
 * apart, each holding three tiles stacked PerHeight apart, and stores them line by line in a
 * nine-slot array. After a fixed wait, FindMatch hands the third tile of each line to SkillManager
 * as a choice. canChooseSkill and the skill buttons stay off from the start of a roll until
 * FindMatch ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SlotMachine : MonoBehaviour
{

    //制作的物品效果存放GameObject
    public GameObject cellItemPrefab;
    /// <summary>
    /// One transform per column, created by InitArena.
    /// </summary>
    Transform[] lines;
    public Tile[] items;

    [SerializeField]
    [Header("问号")]
    List<GameObject> unknown;

    public Vector3 cellSize = new Vector3(1.6f, 1.4f, 1.0f);
    int totalLine = 3;
    /// <summary>
    /// When true, DoSpin returns at once; Spin itself ignores it.
    /// </summary>
    public bool isAuto;//表示跑多次了   
    bool isInit;// 表示之前没有生成tile
    /// <summary>
    /// Counted by onMoveEnd and reset at each roll.
    /// </summary>
    int move9End;//表示动画结束的数量

    //动画参考参数 
    //单个skill高度
    public static float PerHeight = 104;
    //九宫位置
    public static int POS = 150;

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// 产生item
    /// </summary>
    private void InitArena()
    {
        // isInit is set only at the end, so a return from the player checks leaves it false and
        // the next call builds again.
        if (isInit)
        {
            return;
        }
        EventDispatcher.instance.AddEventListener(EventNameList.eEventMoveEnd, onMoveEnd);
        // Removes all earlier children before the lines are rebuilt.
        NGUITools.DestroyChildren(transform);
        items = new Tile[9];
        lines = new Transform[totalLine];

        for (int lineIndex = 0; lineIndex < totalLine; lineIndex++)
        {
            // 创建虚基类
            GameObject lineBase = new GameObject
            {
                name = "Base" + (lineIndex + 1).ToString("000")
            };
            lineBase.transform.parent = this.transform;
            lineBase.transform.localScale = Vector3.one;
            lineBase.transform.localPosition = Vector3.zero;

            // 创建竖排机器的第一个item
            GameObject lineObj = new GameObject();
            lineObj.transform.parent = lineBase.transform;
            Transform line = lineObj.transform;
            lines[lineIndex] = line;
            line.parent = lineBase.transform;
            float cellScale = 1f;
            int pos = (int)((float)POS * cellScale);
            line.localPosition = new Vector3(-pos + lineIndex * pos, 0, 0);
            line.localScale = Vector3.one;
            lineObj.name = "Line" + (lineIndex + 1).ToString("000");

            for (int i = 0; i < 3; i++)
            {
                // 创建item
                GameObject cell = Instantiate(cellItemPrefab);
                cell.name = "Tile" + (i + 1).ToString("000");
                Transform cellT = cell.transform;
                Tile it = cell.GetComponent<Tile>();
                it.slotMachine = this;
                //如果清理不掉玩家物体
                if( GameValues.Instance.player == null)
                {
                    Singleton<SkillManager>.Instance.SkillObject.SetActive(false);
                    Singleton<GuideManager>.Instance.removeChooseSkillLabel();
                    return;
                }
                if (GameValues.Instance.player.GetComponent<PlayerEvent>().getIsDead())
                {
                    Singleton<SkillManager>.Instance.SkillObject.SetActive(false);
                    Singleton<GuideManager>.Instance.removeChooseSkillLabel();
                    return;   // 玩家已经死了就不生成技能了
                }
                // Every tile starts as type 1 until DoRollIEnum assigns its real type.
                int randomType = 1;
                it.SetTileType(randomType);
                items[lineIndex * 3 + i] = it;
                it.idx = i;
                cellT.parent = line;
                // Tiles 0, 1 and 2 sit at y = 208, 104 and 0 with PerHeight 104.
                cellT.localPosition = new Vector3(0, PerHeight * 2 - i * PerHeight, 0f) * cellScale;
                cellT.localScale = Vector3.one;
                cellT.localRotation = Quaternion.identity;
            }
        }

        isInit = true;
    }
    /// <summary>
    /// 选择是否是自动
    /// </summary>
    public void DoSpin()
    {

        // 多人游戏结束后，还有玩家不想跳过，但是还要让等待页面显示：启用自动
        if (isAuto)
        {
            return;
        }
        this.Spin();
    }
    /// <summary>
    /// 检查无误后就会运行滚动
    /// </summary>
    public void Spin()
    {
        // 玩家没有死掉的时候，显示技能按钮
        //单机游戏
        if (GameValues.Instance.player == null || GameValues.Instance.player.GetComponent<PlayerEvent>().getIsDead())
        {
            return;
        }

        if (Singleton<SkillManager>.Instance.SkillObject != null)
        {
            Singleton<SkillManager>.Instance.SkillObject.SetActive(true);
        }
        for (int i = 0; i < unknown.Count; i++)
        {
            unknown[i].SetActive(true);
        }

        // Started by name so that StopCoroutine by name can cancel a spin already in progress.
        StopCoroutine("SpinIEnum");
        StartCoroutine("SpinIEnum");
    }
    private IEnumerator SpinIEnum()
    {
        yield return null;
        move9End = 0;
        // Stops every coroutine on this component, including a previous roll and the cover
        // sequence.
        reset();
        //开始跑格子时小心不能选技能
        GameValues.Instance.canChooseSkill = false;
        if(GameValues.Instance.m_skillController!=null)
        {
            // Called before the roll, whose tiles then take their types from random(index).
            GameValues.Instance.m_skillController.random9();
        }

        // On the first choice the guide label is shown, except online when getIsWudi is false for
        // the player.
        if (Singleton<SkillManager>.Instance.isFirstChoose)
        {
            //多人在别人文本容器中，并且不需要大概是OnLine才能多人参入
            bool show = true;
            if (GameValues.Instance.player != null)
            {
                //多人在别人的文本上在线才加文本
                if (GameValues.Instance.OnNet) 
                {
                    if(!GameValues.Instance.player.GetComponent<PlayerEvent>().getIsWudi())
                    {
                        show = false;
                    }
                }
            }
            if(show)
            {
                Singleton<GuideManager>.Instance.addChooseSkillLabel();    
            }

        }
        //tiles产生
        InitArena();
        //开始技能格子转动
        DoRoll();
        // Buttons stay disabled until FindMatch re-enables them.
        Singleton<SkillManager>.Instance.setButtonEnable(false);
    }
    /// <summary>
    /// 让格子转动
    /// </summary>
    private void DoRoll()
    {
        // Coroutines cannot start on an inactive object, so the roll is skipped while it is
        // inactive.
        if (gameObject.activeSelf)
        {
            StopCoroutine("DoRollIEnum");
            StartCoroutine("DoRollIEnum");
        }
    }

    /// <summary>
    /// 开始技能操作协程
    /// </summary>
    /// <returns></returns>
    private IEnumerator DoRollIEnum()
    {
        // Tweens from an earlier roll are stopped and tiles snapped back before new moves start.
        ResetSkillItemsPosition();

        yield return null;

        int index = 0;
        for (int i = 0; i < items.Length; ++i,++index)
        {
            Tile item = items[i];
            if (item != null)
            {
                item.SetTileType(GameValues.Instance.m_skillController.random(index));
                // idx becomes the line number (i / 3), replacing the position within the line set
                // by InitArena.
                item.idx = i / 3;
                item.MoveTo(i);
            }
        } 

        // 开始失去三个未知。
        StopCoroutine("missUnknown");
        StartCoroutine("missUnknown"); 

        // Waits 1.8 seconds, longer than the 0.6 seconds the covers take to disappear.
        yield return new WaitForSeconds(CalcWaitTime());

        FindMatch();
    }

    IEnumerator missUnknown()
    {
        // Hides the covers at 0.2, 0.4 and 0.6 seconds, so unknown needs at least three entries.
        yield return new WaitForSeconds(0.2f);
        unknown[0].SetActive(false);
        yield return new WaitForSeconds(0.2f);
        unknown[1].SetActive(false);
        yield return new WaitForSeconds(0.2f);
        unknown[2].SetActive(false);
    }

    private void onMoveEnd(object data)
    {
        // Triggered by each eMoveEnd event; reaching 9 runs nothing.
        move9End++;

        if (move9End == 9)
        {
        }
    }


    private IEnumerator DelayAction(float dTime, Action callback)
    {
        yield return new WaitForSeconds(dTime);
        callback();
    }

    private IEnumerator RepeatAction(float dTime, int count, Action callback1, Action callback2, Action callback3)
    {
        // With count 3 the calls run callback1, callback1, callback2, callback3, with dTime
        // between the recursive steps.
        if (count > 1)
            callback1();
        else
            callback3();

        if (--count > 0)
        {
            if (count == 1)
                callback2();

            yield return new WaitForSeconds(dTime);
            StartCoroutine(RepeatAction(dTime, count, callback1, callback2, callback3));
        }
    }

    private void FindMatch()
    {
        try
        {
            int idx = 0;

            var skillIndex = new List<int>();

            for (var i = 0; i < items.Length; i++)
            {
                // With three lines, i % 3 == 2 picks indices 2, 5 and 8, the last tile of each
                // line, as choices 0, 1 and 2.
                if (i % totalLine == totalLine - 1)
                {
                    Tile t = items[i];
                    skillIndex.Add(t.GetTileType());
                    Singleton<SkillManager>.Instance.addSkillObject(idx, t.gameObject);
                    idx++;
                }
            }

            for (var i = 0; i < skillIndex.Count; i++)//把技能存储
            {
                Singleton<SkillManager>.Instance.addSkill(i, skillIndex[i]);
            }

        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        finally
        {
            // Runs even after a caught exception, so choosing and buttons are always re-enabled.
            GameValues.Instance.canChooseSkill = true;
            Singleton<SkillManager>.Instance.setButtonEnable(true);
        }
    }

    public void reset()
    {
        StopAllCoroutines();
    }

    private void ResetSkillItemsPosition()
    {
        float cellScale = 1f;
        for (int lineIndex = 0; lineIndex < totalLine; lineIndex++)
        {
            for (int i = 0; i < 3; i++)
            {
                Tile item = items[lineIndex * 3 + i];
                if (item != null)
                {
                    TweenPosition o = item.GetComponent<TweenPosition>();

                    if (o != null)
                    {
                        // Clearing callbacks and disabling the tween stops an in-flight move
                        // before the position is reset.
                        o.onFinished.Clear();
                        o.enabled = false;
                    }

                    item.transform.localPosition = new Vector3(0, PerHeight * 2 - i * PerHeight, 0f) * cellScale;
                }
            }
        }
    }

    private float CalcWaitTime()
    {
        float extra_time = 1.5f;
        // (3 - 1) * 0.15 + 1.5 gives 1.8 seconds.
        float waitTime = (totalLine - 1) * 0.15f + extra_time;
        return waitTime;
    }


}
