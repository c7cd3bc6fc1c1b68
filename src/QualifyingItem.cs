/*
 * Draws one reward tier row made of the child slots item0 to item4. Awake finds the slots and the
 * label under item0. SetData then puts the tier image on slot 0, fills slots 1 to 4 with the
 * tier's rewards and hides the slots that have no reward.
 */
using System.Collections.Generic;
using UnityEngine;

public class QualifyingItem : MonoBehaviour
{
        private UISprite mIcon;
        private UILabel mIconLabel;
        private List<Transform> mItemList = new List<Transform>();

        static private Dictionary<string, int> kSkinIndex;

        void Awake()
        {
            Transform t = transform.Find("item0");
            if(t != null)
            {
                mIcon = t.GetComponent<UISprite>();
                this.mIconLabel = t.GetComponentInChildren<UILabel>();
            }

            // A missing child is stored as null so that list index i always stands for child item
            // i; SetData skips null slots.
            for (int i = 0; i < 5; i++)
            {
                t = transform.Find("item" + i);
                mItemList.Add(t);
            }
        }

        public void SetData(QualifyingRewardCfg data, string image)
        {
            for (int i = 0; i < 5; i++)
            {
                if(mItemList[i] == null)
                {
                    continue;
                }

                if (i == 0)
                {
                    var image1 = mItemList[i].GetComponent<UISprite>();
                    image1.spriteName = image;
                    continue;
                } else {
                    // Slot i shows rewards[i-1] only when there are at least i rewards. With 2
                    // rewards, slots 1 and 2 are shown and slots 3 and 4 are hidden.
                    if (data!=null && data.rewards != null && data.rewards.Count >= i)
                    {
                        this.mItemList[i].gameObject.SetActive(true);
                        // Each reward slot needs children named item, hero and Label.
                        var icon = this.mItemList[i].FindChild("item").GetComponent<UISprite>();
                        var hero = this.mItemList[i].FindChild("hero").GetComponent<UISprite>();
                        var text = this.mItemList[i].FindChild("Label").GetComponent<UILabel>();
                        var itemData = data.rewards[i - 1];
                        // The item0 label shows the tier's minScore, and every shown reward slot
                        // writes the same value.
                        this.mIconLabel.text = data.minScore.ToString();

                        string Label = string.Empty;
                        string sprite = string.Empty;
                        // Type 1 uses the gold sprite with coinNum, type 2 the diamond sprite with
                        // diamondNum, and types 3 and 4 a char_ sprite built from skinIds with a
                        // count of 1. Any other type leaves the label and sprite empty and hides
                        // both images.
                        switch (itemData.type)
                        {
                            case "1":
                                sprite = "gold";
                                Label = itemData.coinNum;
                                break;
                            case "2":
                                sprite = "diamond";
                                Label = itemData.diamondNum;
                                break;
                            case "3":
                            case "4":
                                sprite = "char_" + itemData.skinIds;
                                Label = "1";
                                break;
                        }
                        text.text = Label;
                        // Currency types show the item image and skin types show the hero image;
                        // only the shown image receives the sprite name.
                        icon.gameObject.SetActive(itemData.type == "1" || itemData.type == "2");
                        hero.gameObject.SetActive(itemData.type == "3" || itemData.type == "4");
                        if(itemData.type == "3" || itemData.type == "4"){
                            hero.spriteName = sprite;
                        } else {
                            icon.spriteName = sprite;
                        }

                    }
                    else
                    {
                        this.mItemList[i].gameObject.SetActive(false);
                    }
                }
            }
        }
}
