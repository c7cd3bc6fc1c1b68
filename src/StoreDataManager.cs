/*
 * Loads store item lists from tab-separated text assets under Resources: diamond items from a CN
 * or default file chosen by channel, and gold items from one file. Each loader skips the header
 * row, blank lines and rows with an empty first column, parses fixed column positions into a new
 * data object and returns only rows marked to show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DiamondItemData
{
    public string id;
    public int type;
    public int isShow;
    public int cardType;
    public int tag;
    public int count;
    public int weekCardcount;

    
    public string picId;
    public string price;
    public string zhekou;
    public string description;
}

public class GlodItemData
{
    public string id;
    public int isShow;
    public int tag;
    public int count;

    public string picId;
    public int consumeDiamond;
    public string zhekou;
    public string description;
}

public class StoreDataManager : Singleton<StoreDataManager>
{
    /// <summary>
    /// Diamond columns: id, description, count, weekCardcount, tag, price, zhekou, type, picId,
    /// cardType, isShow. price and zhekou stay strings. Any nonzero isShow keeps the row, so 2
    /// counts as shown here.
    /// </summary>
    public List<DiamondItemData> getDiamondDataList()
    {
        List<DiamondItemData> m_datalist = new List<DiamondItemData>();
		string csv;

		if (UmengUtils.m_channel == ChannelType.CN) 
		{
			csv = "CSV/store_diamond_cn";
		}
		else 
		{
			csv = "CSV/store_diamond";
		}

		TextAsset binAsset = (TextAsset)Resources.Load(csv);
        string title = string.Empty;

        string str = binAsset.text;
        string[] arr = str.Split('\n');
        // Starts at 1 to skip the header. Lines are split on '\n' only, and int.Parse accepts a
        // trailing '\r' on the last column as trailing whitespace.
        for (int i = 1; i < arr.Length; i++)
        {
            //按行读取，每行数据按\t隔开。 
            if (arr[i] == string.Empty)
                continue;
            string[] s = arr[i].Split('\t');
            if (s[0] == string.Empty)
                continue;

            DiamondItemData data = new DiamondItemData();
            data.id = s[0];
            data.description = s[1];
            data.count = int.Parse(s[2]);
            data.weekCardcount = int.Parse(s[3]);
            data.tag = int.Parse(s[4]);
            data.price = (s[5]);
            data.zhekou = (s[6]);
            data.type = int.Parse(s[7]);
			data.picId = s[8];
			data.cardType = int.Parse(s[9]);
			data.isShow = int.Parse(s[10]);

            if (data.isShow != 0)
            {
                m_datalist.Add(data);
            }
        }

        return m_datalist;
    }

    public List<GlodItemData> getGlodDataList()
    {
        List<GlodItemData> m_datalist = new List<GlodItemData>();

        TextAsset binAsset = (TextAsset)Resources.Load("CSV/store_glod");
        string title = string.Empty;

        string str = binAsset.text;
        string[] arr = str.Split('\n');
        for (int i = 1; i < arr.Length; i++)
        {
            //按行读取，每行数据按\t隔开。 
            if (arr[i] == string.Empty)
                continue;
            string[] s = arr[i].Split('\t');
            if (s[0] == string.Empty)
                continue;

            GlodItemData data = new GlodItemData();
            data.id = s[0];
            data.description = s[1];
            data.count = int.Parse(s[2]);
            data.tag = int.Parse(s[3]);
            data.consumeDiamond = int.Parse(s[4]);
            data.zhekou = (s[5]);
			data.picId = s[6];
			data.isShow = int.Parse(s[7]);

            // Gold rows are kept only when isShow is exactly 1, so a value of 2 hides a row here
            // although the diamond loader would show it.
            if (data.isShow == 1)
            {
                m_datalist.Add(data);
            }
        }

        return m_datalist;
    }
}
