using UnityEngine;

/// <summary>
/// One cell of the skill slot machine. It shows the icon of its skill and, when moved, spins down
/// its reel and raises eEventMoveEnd once it has stopped.
/// </summary>
public class Tile : MonoBehaviour
{
    public SlotMachine slotMachine;
    /// <summary>
    /// Row within the reel after InitArena; SlotMachine sets it to the reel number before MoveTo.
    /// </summary>
    public int idx;

    private int tileType;

    // Rows travelled before the cell stops, so the reel is seen turning.
    private const int spinRows = 9;
    private const float spinTime = 1.5f;
    // Reels stop one after another, matching SlotMachine.CalcWaitTime.
    private const float reelDelay = 0.15f;

    public void SetTileType(int type)
    {
        tileType = type;
        SkillData data;
        UISprite icon = GetComponentInChildren<UISprite>();
        if (icon != null && Singleton<SkillManager>.Instance.m_SkillList.TryGetValue(type, out data))
        {
            icon.spriteName = data.icon;
        }
    }

    public int GetTileType()
    {
        return tileType;
    }

    /// <summary>
    /// index is the place in SlotMachine.items (reel * 3 + row); the cell ends at its row.
    /// </summary>
    public void MoveTo(int index)
    {
        int row = index % 3;
        Vector3 target = new Vector3(0, SlotMachine.PerHeight * 2 - row * SlotMachine.PerHeight, 0f);

        TweenPosition tween = GetComponent<TweenPosition>();
        if (tween == null)
        {
            tween = gameObject.AddComponent<TweenPosition>();
        }
        tween.onFinished.Clear();
        tween.from = target + new Vector3(0, SlotMachine.PerHeight * spinRows, 0f);
        tween.to = target;
        tween.duration = spinTime;
        tween.delay = idx * reelDelay;
        EventDelegate.Add(tween.onFinished, onMoveEnd);
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    private void onMoveEnd()
    {
        EventDispatcher.instance.InvokeEvent(EventNameList.eEventMoveEnd, this);
    }
}
