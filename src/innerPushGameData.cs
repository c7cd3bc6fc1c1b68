/*
 * Holds one inner-push game card as public fields. getJsonString encodes all eleven fields with
 * JsonObject.encode under keys equal to the field names and returns JsonObject's string form, so
 * any added field also needs a matching encode call.
 */
using UnityEngine;

public class innerPushGameData{

	public int jump_type;
	public string pro_name;
	public string title;
	public string jump_url;
	public int reward_counts;
	public string show_card_red_dot;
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
		jsonObject.encode ("show_card_red_dot", show_card_red_dot);
		jsonObject.encode ("pkg_name", pkg_name);
		jsonObject.encode ("pro_type", pro_type);
		jsonObject.encode ("subtitle", subtitle);
		jsonObject.encode ("pro_id", pro_id);
		jsonObject.encode ("icon_image_path", icon_image_path);
	
		return jsonObject.getJsonString ();
	}
}
