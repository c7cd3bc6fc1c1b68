/*
 * Has the same eleven-field card shape as innerPushGameData, except that the red-dot flag is named
 * show_red_dot_setting_card. getJsonString encodes every field through JsonObject under its own
 * name, so the JSON key for that flag differs between the two classes.
 */
using UnityEngine;

public class innerPushSettingGameData{
	
	public int jump_type;
	public string pro_name;
	public string title;
	public string jump_url;
	public int reward_counts;
	public string show_red_dot_setting_card;
	public string pkg_name;
	public int pro_type;
	public string subtitle;
	public int pro_id;
	public string icon_image_path;
	
	
	public string getJsonString()
	{
		JsonObject  jsonObject = new JsonObject();
		
		jsonObject.encode ("jump_type", jump_type);
		jsonObject.encode ("pro_name", pro_name);
		jsonObject.encode ("title", title);
		jsonObject.encode ("jump_url", jump_url);
		jsonObject.encode ("reward_counts", reward_counts);
		jsonObject.encode ("show_red_dot_setting_card", show_red_dot_setting_card);
		jsonObject.encode ("pkg_name", pkg_name);
		jsonObject.encode ("pro_type", pro_type);
		jsonObject.encode ("subtitle", subtitle);
		jsonObject.encode ("pro_id", pro_id);
		jsonObject.encode ("icon_image_path", icon_image_path);
		
		return jsonObject.getJsonString ();
	}
}
