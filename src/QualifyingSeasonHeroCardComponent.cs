/*
 * Fills a reward hero card with a portrait sprite, name, hit points and skill icon sprites. The
 * card's icon slots are matched to skillList by index, and slots beyond the list are hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class QualifyingSeasonHeroCardComponent : MonoBehaviour
{
    [Tooltip("名字")]
    [SerializeField]
    private UILabel _name;

    [Tooltip("血量")]
    [SerializeField]
    private UILabel _hp;

    [Tooltip("英雄图片")]
    [SerializeField]
    private UISprite _heroImage;

    [Tooltip("技能列表")]
    [SerializeField]
    private List<UISprite> _skillIconList;

    // Use this for initialization
    void Start()
    {

    }

    public void Refresh(string icon, string name, List<string> skillList, int hp)
    {
        _heroImage.spriteName = icon;
        _name.text = name;
        _hp.text = hp.ToString();
        for(int i = 0; i < _skillIconList.Count; i++)
        {
            UISprite spriteTmpe = _skillIconList[i];
            // E.g. three slots and two skills: slots 0 and 1 get sprites and slot 2 is
            // deactivated; no slot is reactivated here.
            if(i >= skillList.Count)
            {
                spriteTmpe.gameObject.SetActive(false);
            }
            else
            {
                spriteTmpe.spriteName = skillList[i];
            }
        }
    }

    
}
