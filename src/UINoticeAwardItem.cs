/*
 * One reward row in an activity notice. Init fills the reward slots with amounts and gold or
 * diamond icons and localizes both buttons. Start asks for the current claim state by calling
 * noticePanel.NoticeReceiveReward with mode 2, and wires the claim button to call it with mode 1.
 * Both calls pass noticeActivePanel.ShowButton as the result callback, which looks up an item in
 * awardItemList by id. noticePanel, noticeActivePanel, activeContent and activeItemContent must
 * all be set before Start.
 */
using UnityEngine;

public class UINoticeAwardItem : MonoBehaviour
{
    public UISprite[] itemSpriteList;
    public UILabel[] itemNumList;
    public UILabel btnLabel;
    public UILabel haveReceiveBtnLabel;
    public GameObject receiveBtnObj;
    public GameObject haveReceiveBtnObj;
    [HideInInspector]
    public UINoticePanel noticePanel;
    [HideInInspector]
    public UINoticeActivePanel noticeActivePanel;
    public AnnounceActive activeContent;
    public AnnounceActiveType activeItemContent;
    [HideInInspector]
    public int panelId;

    public void Init()
    {
        for (int i = 0; i < activeItemContent.rewardTypes.Count; i++)
        {
            // A slot is filled only when index i fits every array and list. For example, four
            // reward types with three sprites leaves the fourth reward unshown.
            if (i < itemNumList.Length && i < itemSpriteList.Length && i < activeItemContent.rewardNums.Count)
            {
                itemNumList[i].text = activeItemContent.rewardNums[i].ToString();
                string spName = string.Empty;

                // Type 1 shows gold and type 2 shows diamond. Any other type gets an empty sprite
                // name, but its slot is still turned on.
                if (activeItemContent.rewardTypes[i] == 1)
                {
                    spName = "gold";
                }
                else if (activeItemContent.rewardTypes[i] == 2)
                {
                    spName = "diamond";
                }

                itemSpriteList[i].spriteName = spName;
                itemSpriteList[i].gameObject.SetActive(true);
            }
        }
        btnLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("firstpay_get_reward");
        haveReceiveBtnLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("card_reward_collected");
    }

    // Use this for initialization
    void Start()
    {
        noticePanel.NoticeReceiveReward(activeItemContent.id, "3", activeContent.id, 2, panelId, noticeActivePanel.ShowButton);

        UIEventListener.Get(receiveBtnObj).onClick = (GameObject gameObj) =>
        {
            // Before sending the claim, the clicked object and the row's btnReceiveType are stored
            // on noticePanel.
            noticePanel.fromObj = gameObj;
            noticePanel.cOrD = activeItemContent.btnReceiveType;
            noticePanel.NoticeReceiveReward(activeItemContent.id, "3", activeContent.id, 1, panelId, noticeActivePanel.ShowButton);
        };
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Exactly one of the two buttons is active afterwards: the claimed button when isReceive is
    /// true, otherwise the claim button.
    /// </summary>
    public void ShowButton(bool isReceive)
    {
        if (isReceive)
        {
            receiveBtnObj.SetActive(false);
            haveReceiveBtnObj.SetActive(true);
        }
        else
        {
            receiveBtnObj.SetActive(true);
            haveReceiveBtnObj.SetActive(false);
        }
    }
}
