/// <summary>
/// 邀请队友发送的协议
/// </summary>
using System.Collections.Generic;

public class InvitationNotice : ServerDataBaseContent {
	
	public InvitationNoticeList data;
	
}

public class InvitationNoticeList
{
	private	string m_msessage	= 	string.Empty;
	/// <summary>
	/// Filled only through the msessage setter, and starts empty.
	/// </summary>
	public  List<InvitationNoticeModel>  m_mapMsessage	=	new List<InvitationNoticeModel>();
	
    /// <summary>
    /// Write-only property. Setting it stores the string, parses it as a JSON array of
    /// InvitationNoticeModel and appends each item to m_mapMsessage. The list grows on every
    /// assignment, and a null or empty string adds nothing.
    /// </summary>
    public string msessage
	{
		set
		{
			m_msessage = value;
			
			if(!string.IsNullOrEmpty(m_msessage))
			{
				InvitationNoticeModel[] recentMateModels =	LitJson.JsonMapper.ToObject<InvitationNoticeModel[]>(m_msessage);
				
				foreach(InvitationNoticeModel invitationNoticeModel in recentMateModels)
				{
	   				m_mapMsessage.Add(invitationNoticeModel);
				}				
			}
		}
	}
}

public class InvitationNoticeModel{
    public string toUser{ get; set; }
    public int fromUser{ get; set; }
    public string fromUserName{ get; set; }
    public string fromTeamId { get; set; }
}
