/*
 * Holds one activity's award items keyed by id and reports the panel view in Start. ShowButton
 * passes the claim state on to the item with that id, and throws KeyNotFoundException if no item
 * was added under it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UINoticeActivePanel : MonoBehaviour
{
    public GameObject gridObj;
    public UISprite icon;
    public UILabel[] textList;
    public AnnounceActive activeContent;
    public int panelId;

    public Dictionary<int, UINoticeAwardItem> awardItemList = new Dictionary<int, UINoticeAwardItem>();

    // Use this for initialization
    void Start()
    {
        LorvelixUtils.ReportNoticePanel(1, panelId, 0);
    }

    public void ShowButton(int id, bool isReceive)
    {
        awardItemList[id].ShowButton(isReceive);
    }
}
