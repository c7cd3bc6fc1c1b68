/*
 * One recent teammate entry, parsed from the r_teams JSON string in RecentMateListData.
 */
using UnityEngine;

public class RecentMateModel {
	public int icon = 0;
	public int uid = -1;
	public string uname = string.Empty;
	public int state = -1;
}
