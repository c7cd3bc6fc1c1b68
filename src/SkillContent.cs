/*
 * Plain data holder for a skill's id, name, content, tips and path.
 */
using UnityEngine;

public class SkillContent
{
	public int id;
	public string name;
	public string content;
	public string tips;
	public string path;

	public SkillContent ()
	{
	}
}
