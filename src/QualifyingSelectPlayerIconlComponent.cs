/*
 * Shows one matched player's slot with a portrait, a name and an isMe variant, caching the last
 * values so sprites, labels and active states are touched only when they change.
 */
using UnityEngine;

public class QualifyingSelectPlayerIconlComponent : MonoBehaviour
{
    struct CacheData
    {
        public string icon;
        public string name;
        public bool isMe;
    }

    [SerializeField]
    [Tooltip("玩家Icon")]
    private UISprite _icon;

    [SerializeField]
    [Tooltip("自己Icon")]
    private UISprite _isMeIcon;

    [Tooltip("自己标记")]
    [SerializeField]
    private GameObject _isMeMark;

    [Tooltip("玩家名字")]
    [SerializeField]
    private UILabel _name;

    private CacheData _cacheData;

    // Use this for initialization
    void Start()
    {

    }

    public void RefreshShow(string icon, string name, bool isMe = false)
    {
        // The isMe variant draws its portrait on a separate sprite.
        UISprite iconTmpe = isMe ? _isMeIcon : _icon;
        // Active states switch only when isMe changes; the cache starts with isMe false, so a
        // first non-me call keeps both objects' active states as set in the scene.
        if (_cacheData.isMe != isMe)
        {
            _icon.gameObject.SetActive(!isMe);
            _isMeIcon.gameObject.SetActive(isMe);
        }
        // A change of isMe also reassigns the sprite, since the newly shown sprite may still hold
        // an old icon.
        if(_cacheData.icon != icon || _cacheData.isMe != isMe)
        {
            iconTmpe.spriteName = icon;
        }
        if(_cacheData.name != name)
        {
            _name.text = name;
        }
        _cacheData.icon = icon;
        _cacheData.name = name;
        _cacheData.isMe = isMe;
    }
}
