/*
 * Notice tab, receive-button and activity-icon kinds, each numbered from 1.
 */
using LitJson;
using UnityEngine;

public enum eNoticeTabType
{
    TabText = 1,
    TabImg = 2,
    TabActive = 3
}

public enum eNoticeBtnReceiveType
{
    ReceiveGold = 1,
    ReceiveDiamond = 2,
}

public enum eNoticeActiveIconType
{
    ActiveHorn = 1,
    ActiveGiftBox = 2,
}
