/*
 * Builds a share image for the results screen and passes its path to ShareHelper for the chosen
 * platform. The caller sets ShareContentType before a button is pressed, and for rank sharing also
 * calls setRankAndKill. The score type builds its image from the final score and a beat ratio
 * looked up in GameValues.m_beatList; the rank type uses the stored rank and kills. Unsupported
 * platforms fall back to the system share, an empty path stops the share with a log line, and
 * tapping the panel itself pops it once.
 */
using UnityEngine;
using System.Collections.Generic;

/*!
 * \class UISharePanel
 *
 * \brief 结算界面分享面板
 */
public class UISharePanel : MonoBehaviour
{
    /// <summary>
    /// Starts at the enum's default value. Only the score and rank types produce an image; any
    /// other value makes mergeShareImg return empty.
    /// </summary>
    private SHARE_CONTENT_TYPE m_emShareContentType = new SHARE_CONTENT_TYPE();

    private int m_nRank;
    private int m_nKills = 0;

    public SHARE_CONTENT_TYPE ShareContentType
    {
        set
        {
            m_emShareContentType = value;
        }
    }


    /// <summary>
    /// Stops a second PopUI when the panel is tapped again before it closes.
    /// </summary>
    private bool m_bCloseFlag = false;

    /// <summary>
    /// 设置排行和击杀数
    /// </summary>
    /// <param name="nRank"></param>
    /// <param name="nKills"></param>
    public void setRankAndKill(int nRank, int nKills)
    {
        m_nKills = nKills;
        m_nRank = nRank;
    }

    void Start()
    {
        

        UIEventListener.Get(gameObject).onClick = onClickOtherArea;
    }

    public void onClickOtherArea(GameObject obj)
    {
        if (m_bCloseFlag)
        {
            return;
        }
        m_bCloseFlag = true;
        UIManager.PopUI();
    }

    /// <summary>
    /// 合并排行榜得分图片
    /// </summary>
    /// <returns></returns>
    private string mergeRankImg()
    {


        string strRankImg = Singleton<MerageImage>.Instance.merageRank(m_nRank, m_nKills);

        return strRankImg;
    }

    /// <summary>
    /// 合并得分图片
    /// </summary>
    /// <returns></returns>
    private string mergeScoreImg()
    {


        int nScore = Singleton<UserDataManager>.Instance.getFinalScore();
        
        // Used when no band matches, for example when the score is below the first entry or the
        // list is empty.
        string strRate = "1%";

        List<BeatData> beatList = Singleton<GameValues>.Instance.m_beatList;
        // Expects entries in ascending score order. Entry i matches scores from its own score up
        // to the next entry's score, inclusive at both ends, and the last entry matches anything
        // at or above its score. With scores 0, 1000 and 5000, a score of 3000 takes the second
        // ratio, while exactly 1000 takes the first because the lower band is checked first.
        for (int i = 0; i < beatList.Count; i++)
        {
            if (i == beatList.Count - 1)
            {
                if (nScore >= beatList[i].score)
                {
                    strRate = beatList[i].ratio;
                    break;
                }
            }
            else
            {
                if (nScore >= beatList[i].score && nScore <= beatList[i + 1].score)
                {
                    strRate = beatList[i].ratio;
                    break;
                }
            }
        }

        // Only the text before the first '%' is parsed and then truncated, so "90.5%" gives 90. A
        // ratio with no '%' leaves the value at 1.
        int nPersent = 1;
        string[] singleString = strRate.Split('%');
        if (singleString.Length > 1)
        {
            float fPersent = float.Parse(singleString[0]);
            nPersent = (int)fPersent;
        }

        string strScoreImg = Singleton<MerageImage>.Instance.merageScore(nScore, nPersent);

        return strScoreImg;
    }

    /// <summary>
    /// 合成分享内容图片
    /// </summary>
    /// <returns></returns>
    private string mergeShareImg()
    {
        // Returns empty for any content type other than score and rank.
        if (m_emShareContentType == SHARE_CONTENT_TYPE.SHARE_CONTENT_TYPE_SCORE)
        {
            return mergeScoreImg();
        }
        else if (m_emShareContentType == SHARE_CONTENT_TYPE.SHARE_CONTENT_TYPE_RANK)
        {
            return mergeRankImg();
        }
        return string.Empty;
    }

    public void onClickQQBtn()
    {
        // The QZone button also checks QQ support. When the platform is unsupported, the share
        // goes to onClickSystemBtn instead.
        if (!ShareHelper.isSupportShareType(ShareType.SHARE_QQ))
        {
            onClickSystemBtn();
            return;
        }
        string strImgPath = mergeShareImg();
        // An empty path means no image was produced, so nothing is shared.
        if (strImgPath == string.Empty)
        {
            if (Debugger.ifLog)
            {
                Debugger.Log("zhongqiu : 生成图片失败");
            }
            return;
        }
        ShareHelper.shareImg(ShareType.SHARE_QQ, strImgPath, string.Empty);
    }
    
    public void onClickQZoneBtn()
    {
        if (!ShareHelper.isSupportShareType(ShareType.SHARE_QQ))
        {
            onClickSystemBtn();
            return;
        }
        string strImgPath = mergeShareImg();
        if (strImgPath == string.Empty)
        {
            if (Debugger.ifLog)
            {
                Debugger.Log("zhongqiu : 生成图片失败");
            }
            return;
        }
        ShareHelper.shareImg(ShareType.SHARE_QZONE, strImgPath, string.Empty);
    }
    
    public void onClickWechatBtn()
    {
        if (!ShareHelper.isSupportShareType(ShareType.SHARE_WECHAT))
        {
            onClickSystemBtn();
            return;
        }
        string strImgPath = mergeShareImg();
        if (strImgPath == string.Empty)
        {
            if (Debugger.ifLog)
            {
                Debugger.Log("zhongqiu : 生成图片失败");
            }
            return;
        }
        ShareHelper.shareImg(ShareType.SHARE_WECHAT, strImgPath, string.Empty);
    }

    public void onClickTimeLineBtn()
    {
        // The timeline share is gated on WeChat support and falls back to the system share the
        // same way.
        if (!ShareHelper.isSupportShareType(ShareType.SHARE_WECHAT))
        {
            onClickSystemBtn();
            return;
        }
        string strImgPath = mergeShareImg();
        if (strImgPath == string.Empty)
        {
            if (Debugger.ifLog)
            {
                Debugger.Log("zhongqiu : 生成图片失败");
            }
            return;
        }
        ShareHelper.shareImg(ShareType.SHARE_WECHAT_TIMELINE, strImgPath, string.Empty);
    }

    public void onClickSystemBtn()
    {
        // Every unsupported platform above falls back to this method, which has no support check
        // of its own.
        string strImgPath = mergeShareImg();
        if (strImgPath == string.Empty)
        {
            if (Debugger.ifLog)
            {
                Debugger.Log("zhongqiu : 生成图片失败");
            }
            return;
        }
        ShareHelper.shareImg(ShareType.SHARE_SYSTEM, strImgPath, string.Empty);
    }
}
