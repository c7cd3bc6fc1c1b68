/*
 * Displays one player's hero icon sprite, name and kill count on the qualifying result screen.
 */
using UnityEngine;

public class QualifyingOverPlayerIconComponent : MonoBehaviour
{
    [Tooltip("Icon")]
    [SerializeField]
    private UISprite _icon;

    [Tooltip("自己标记")]
    [SerializeField]
    private UISprite _meMaker;

    [Tooltip("杀敌数")]
    [SerializeField]
    private UILabel _killedNumber;

    [Tooltip("名字")]
    [SerializeField]
    private UILabel _name;

    #region 流程
    /// <summary>
    /// 刷新
    /// </summary>
    public void Refresh(string icon, string name, int killedNumber)
    {
        _icon.spriteName = icon;
        _name.text = name;
        _killedNumber.text = killedNumber.ToString();
    }
    #endregion
}
