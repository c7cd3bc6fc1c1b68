/*
 * Keeps one HP bar per game object in m_List. Each bar is created on first show from the
 * "prefab/UI/blood" resource under the UI root's "HpSliderPanel", and the manager forwards value,
 * colour, blue bar and wifi calls to it. HideHpSlider and _Hide destroy the bar and drop its
 * entry, while HideHp and ShowHp only toggle its active state and keep the entry. ReuseLine takes
 * a texture widget from m_DeactiveLines when it has any and otherwise builds one the same way as
 * CreateLine.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 血条管理类
/// </summary>
public class HpSliderManager
{
    /// <summary>
    /// 全局唯一单例对象
    /// </summary>
	static volatile HpSliderManager ms_Instance = null;


    /// <summary>
    /// 显示血条的字典列表
    /// 对于已死亡的单位
    /// 血条隐藏但是并不消除
    /// </summary>
    protected Dictionary<GameObject, HpSlider> m_List = new Dictionary<GameObject, HpSlider>();

    /// <summary>
    /// 血条线未激活的对象列表
    /// </summary>
    protected List<UITexture> m_DeactiveLines = new List<UITexture>();

    
    private HpSliderManager()
    {

    }


    /// <summary>
    /// 获取全局变量，单例类的对象
    /// </summary>
    /// <returns></returns>
    public static HpSliderManager Instance
    {
        get
        {
            if (ms_Instance == null)
            {
                ms_Instance = new HpSliderManager();
            }
            return ms_Instance;
        }
    }

    /// <summary>
    /// The node is first added under UIRoot and then reparented to HpSliderPanel. It is registered
    /// in m_List before Init runs, replacing any entry already held for obj.
    /// </summary>
    protected HpSlider InitHpSlider(GameObject obj, float valuePerCell, float originMaxValue, float originScale)
    {
        GameObject hpSliderNode = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("prefab/UI/blood") as GameObject);
        HpSlider hp = hpSliderNode.GetComponent<HpSlider>();

        hp.transform.parent = Singleton<GameValues>.Instance.UIRoot.transform.FindChild("HpSliderPanel");
        m_List[obj] = hp;
        hp.Init(obj, valuePerCell, originMaxValue, originScale);

        return hp;
    }

    /// <summary>
    /// 显示对象的血条
    /// </summary>
    /// <param name="obj"></param>
    public void ShowHpSlider(GameObject obj, float valuePerCell, float originMaxValue, float originScale, float curValue, float maxValue, float offsetY, string name, Color c)
    {

        HpSlider hp;

        // Only the first call for an object creates the bar, so valuePerCell, originMaxValue and
        // originScale take effect only then. Later calls just update value, offset, name and
        // colour.
        if (!m_List.TryGetValue(obj, out hp))
        {
           hp = InitHpSlider(obj, valuePerCell, originMaxValue, originScale);
        }

        hp.ShowSlider(obj, curValue, maxValue, offsetY, name);
        hp.SetColor(c);
    }
    public void ShowBlueHPSlide(GameObject obj, float currentBlueHP, Color c)
    {
        // The indexer throws KeyNotFoundException if ShowHpSlider has not yet created a bar for
        // obj.
        HpSlider hp = m_List[obj];
        hp.ShowBlueSlider(obj, currentBlueHP);
        hp.SetBlueColor(c);
    }

    public void HideHpSlider(GameObject obj)
    {

        if (m_List.ContainsKey(obj))
        {
            HpSlider hp = m_List[obj];
            // Unity's bool conversion is false for a destroyed component, so the entry is removed
            // even when its widget is already gone.
            if (hp)
            {
                GameObject.Destroy(hp.gameObject);
            }

            m_List.Remove(obj);
        }
    }

    public void _Hide(HpSlider hpSlider)
    {
        foreach (var kv in m_List)
        {
            if (kv.Value == hpSlider)
            {
                GameObject.Destroy(kv.Value.gameObject);
                // Returning straight after Remove matters, because continuing the foreach over a
                // changed dictionary would throw on the next step.
                m_List.Remove(kv.Key);
                return;
            }
        }
        // Reached only when hpSlider is not a value in m_List.
        Debugger.Assert(false);
    }

    /// <summary>
    /// 重用一条血条线
    /// </summary>
    /// <param name="parent"></param>
    /// <returns></returns>
    public UITexture ReuseLine(GameObject parent)
    {
        if (m_DeactiveLines.Count > 0)
        {
            // Takes the first pooled widget and moves it under the new parent.
            UITexture t = m_DeactiveLines[0];
            m_DeactiveLines.RemoveAt(0);
            t.transform.parent = parent.transform;
            return t;
        }

        // Built at the highest possible depth and sized to the texture's pixel width and height.
        UITexture l = NGUITools.AddWidget<UITexture>(parent,int.MaxValue);
        Texture tex = Resources.Load<Texture>("player/texture/blackline");
        l.mainTexture = tex;
        l.width = l.mainTexture.width;
        l.height = l.mainTexture.height;

        return l;
    }

    public UITexture CreateLine(GameObject parent)
    {
        UITexture l = NGUITools.AddWidget<UITexture>(parent,int.MaxValue);
        Texture tex = Resources.Load<Texture>("player/texture/blackline");
        l.mainTexture = tex;
        l.width = l.mainTexture.width;
        l.height = l.mainTexture.height;

        return l;
    }

    public void SetColor(GameObject obj, Color c)
    {
        if (m_List.ContainsKey(obj))
        {
            HpSlider hp = m_List[obj];
            hp.SetColor(c);
        }
    }

    public void ShowWifi(GameObject obj, bool show)
    {
        // Asserts that the bar exists and then indexes anyway, so a missing entry still throws.
        Debugger.Assert(m_List.ContainsKey(obj));
        HpSlider hp = m_List[obj];
        hp.showWifi(show);
    }

    public void HideHp(GameObject obj)
    {
        // Only deactivates the bar; the entry stays so ShowHp can bring it back.
        if (m_List.ContainsKey(obj))
        {
            HpSlider hp = m_List[obj];
            if (hp)
            {
                hp.gameObject.SetActive(false);
            }
        }
    }
    public void ShowHp(GameObject obj)
    {
        if (m_List.ContainsKey(obj))
        {
            HpSlider hp = m_List[obj];
            if (hp)
            {
                hp.gameObject.SetActive(true);
            }
        }
    }
}
