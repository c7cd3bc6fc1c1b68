/*
 * Holds one skill icon slot: the skill id it represents and a sprite setter that does nothing when
 * no icon is assigned.
 */
using UnityEngine;

public class QualifyingSkillIconComponent : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Icon")]
    private UISprite _icon;

    public int SkillID { get; set; }

    public QualifyingSkillIconComponent()
    {
        SkillID = 0;
    }

    public void SetIcon(string spriteName)
    {
        if (_icon != null)
        {
            _icon.spriteName = spriteName;
        }
    }
}
