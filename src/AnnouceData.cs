using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 公告文本对象
/// </summary>
public class Text {
	public int id;
    public string content;
    //type 目前是1，0为不显示
    //与原始模板样式相同
    public int button = 1;//1，显示，0不显示按钮
    public string btnText;
    public int btnType;
    public int btnReceiveType;
    public int btnReceive;
    public string btnUrl;
    public string btnPageId;
}

/// <summary>
/// 公告结构体文本对象
/// </summary>
public class TIText : System.IComparable<TIText>
{
    public string subject;
	public string content;
    public int sort;

	/// <summary>
	/// A null entry sorts before every real one; otherwise entries are ordered by ascending sort.
	/// </summary>
	public int CompareTo(TIText other){
		if (other == null) {
			return 1;
		}
		return this.sort.CompareTo(other.sort);
	}
}

/// <summary>
/// 公告图片对象
/// </summary>
public class Img {
	public int id;
	public string imgId;
    //type 目前是1，0为不显示
    //与原始模板样式相同
    public int button = 1;//1，显示，0不显示按钮
    public string btnText;
    public int btnType;
    public int btnReceiveType;
    public int btnReceive;
    public string btnUrl;
    public string btnPageId;
}

/// <summary>
/// 公告多图对象
/// </summary>
public class MiniImg
{
    //以列表形式提供
    public string imgId;
    public int label = 1;//目前只能为1，不使用
    public string labelText;
}

/// <summary>
/// 公告多图合集对象
/// </summary>
public class MultiImage : System.IComparable<MultiImage>
{
    public List<MiniImg> imgList;
    public int sort;
    //type 目前是1，0为不显示
    //与原始模板样式相同
    public int button;//1，显示，0不显示按钮
    public int btnType;
    public int btnReceiveType;
    public int btnReceive;
    public string btnUrl;
    public int btnPageId;
    public string labelText;

    public int CompareTo(MultiImage other)
    {
        if (other == null)
        {
            return 1;
        }
        return this.sort.CompareTo(other.sort);
    }
}


/// <summary>
/// 公告结构体文本图片结合对象
/// </summary>
/// <remarks>用于文本图片混合结构</remarks>
public class TextAndImg
{
    public List<TIText> contentList;
    public List<MultiImage> imgList;
    public int icon;

	/// <summary>
	/// Both lists must be non-null or List.Sort here throws.
	/// </summary>
	public void Sort()
	{
		contentList.Sort ();
		imgList.Sort ();
	}
}

/// <summary>
/// 公告单元内容对象
/// </summary>
public class AnnounceContent
{
    public int id;
    public string subjectDocName;
    //单元标题
    public int button;
    //单元是否有buton，1 可选择 2 不做任何选择
    public string btnDocName;
    //单元按钮说明,动态文本id
    public int contentType;
    //单元内容类型， 1 纯图片， 2 纯文字， 3，图文结合
    public int btnType;			//按钮操作对象，0 无 ，1 网址,2 二维码
    public string btnUrl;			//网址链接
    public string btnPageId;
    public int btnReceive;			//奖励物品key 未处理
    public int btnReceiveType;		//奖励物品类型 未处理

	//type为3 时候的图文结合
    public string imgId;
}

//个人活动类(执行该活动的UI对象，未必可以点击，因活动未必为了执行而执行，如分享活动，简单说就是该结构存在即可显示)
//现在给出计划的还有物品的奖励兑换活动
public class AnnounceActiveType
{
    public int id;
//分类的活动id,当前的id 并不是领取结果的结果id
	public List<int> rewardTypes;
    public List<int> rewardNums;
//点击按钮的显示文本
//按钮文本id， 按钮文本放在这里是为了使用同一个按钮，与同意得通用接口,一般是与某个start=start活动startdate=date相关的按钮文本
//储存的是同文本ui的第几个doc值
	public string btnDocName;
//按钮的不同类型
//一般是服务器验证类activelib= 1的这个是由服务器验证的，当前用户是否还在可领取范围，1客户端领取向服务器验证，2
	public int btnReceiveType; 
}



//个人活动结构体
public class AnnounceActive
{
	public int id;
    //公告的id	UI通用的界面结构中
//全文专属信息可以置于同文本里面的第一个文本doc定义处
	public int icon; //对应头像ID
//id 和templete 对应下面的一个活动信息号
//本公告的tab是默认显示在banner上的，因此需要使用banner的样式
	public List<string> docNames;

	//成员活动显示列表：领取并显示的文字活动,返回的是物品的结果，根据物品的结果进行展示的
	//返回情况： 1、时间验证：用户在周期内，或者周期前，用户首次登入，用户本周期内没有领取过,策划方案中规定的是分享活动
	//UI显示中首先是活动是正常的 显示为可领取，并出现按钮让用户进行点击
	//策划方案中是规定分享了，则显示为已经把物品领走了，需要禁止用户表单点击

	//返回情况： 2、时间验证：用户在周期内的，没有在同模板中领取过
	//ui显示中，显示为可领取状态，并尝试按钮让用户进行点击

	//返回情况： 3、时间验证: 用户本周期内已领取或者领取了 根据策划方案：显示为不可领取，并且禁止选择。
	//返回情况： 4、时间验证: 用户本周期的公告本身已经表单过期： 公告显示为不可领取，并且禁止选择

	//由于该信息存在过期问题，需要客户端对该数据id进行条件检测
	public List<AnnounceActiveType> announceActiveTypes;
	
}

/// <summary>
/// Tabs are ordered by sort, not by id.
/// </summary>
public class SingleNoticePanelData : System.IComparable<SingleNoticePanelData> {
	//tab的排序
	public int id;
	public int sort;
	public string tabDocName;
	public int tabType;
	public string subDocName;
	//公告内容
	public AnnounceContent announceContent;
	//活动内容
	public AnnounceActive announceActive;
	
	
	public int CompareTo(SingleNoticePanelData other){
		if (other == null) {
			return 1;
		}
		return this.sort.CompareTo(other.sort);
	}
}

//自定义公告结构体类
public class NoticeData{
	public string version;
	public List<SingleNoticePanelData> tabs;
	
	
	/// <summary>
	/// tabs must not be null before Sort is called.
	/// </summary>
	public void Sort()
	{
		tabs.Sort ();
	}
}

//自定义公告
public class NoticePanelData : ServerDataBaseContent
{
	public NoticeData data;
};

public class NoticeReceiveData
{
	public int coin;
	public int diamond;
	public int actBussId;
	public int tabId;
};

public class NoticePanelReceiveData : ServerDataBaseContent
{
	public NoticeReceiveData data;
};
