/*
 * Recent teammate list response. The server sends the teammates as a JSON string in r_teams, and
 * its setter parses that string into RecentMateModel objects.
 */
using System.Collections.Generic;

/// <summary>
/// 请求队友列表，返回最近玩过的队友的列表
/// </summary>
public class SyncRecentMateList : ServerDataBaseContent {
    public RecentMateListData data;
}

public class RecentMateListData
{
	/// <summary>
    /// 最近玩过的队友列表
	/// </summary>
	private string m_r_teams = string.Empty;
	public List<RecentMateModel> m_mapMembers = new List<RecentMateModel>();
	
	/// <summary>
	/// Each assignment appends to m_mapMembers without clearing it first. Null or empty input, or a
	/// null parse result, adds nothing.
	/// </summary>
	public string r_teams
	{
		set
		{
			m_r_teams = value;
			
			if(!string.IsNullOrEmpty(m_r_teams))
			{
				RecentMateModel[] recentMateModels = LitJson.JsonMapper.ToObject<RecentMateModel[]>(m_r_teams);
				
				if(recentMateModels != null)
				{
					foreach(RecentMateModel recentMateModel in recentMateModels)
					{
						m_mapMembers.Add(recentMateModel);
					}				
				}
			}
		}
	}
}
