/// <summary>
/// Share content kinds start at 0 for none; the ShareType targets take explicit values 0 through 9.
/// </summary>
public enum SHARE_CONTENT_TYPE
{
    SHARE_CONTENT_TYPE_NONE = 0,
    SHARE_CONTENT_TYPE_SCORE = 1,
    SHARE_CONTENT_TYPE_RANK = 2,
}

public enum ShareType
{
    SHARE_MESSAGER = 0,
    SHARE_FACEBOOK = 1,
    SHARE_TWITTER = 2,
    SHARE_WECHAT = 3,
    SHARE_QQ = 4,
    SHARE_SYSTEM = 5,
    SHARE_SINA_WEIBO = 6,
    SHARE_WECHAT_TIMELINE = 7,
    SHARE_QZONE = 8,
    SHARE_INSTAGRAM = 9,
}
