/*
 * Holds one skill's type, stat multipliers, four generic values, icon and level. An instance is
 * built either from the constructor's defaults or by copying a SkillData2 through create.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillData
{
	public ESkillType type;
	public int ContentID;
	public float ModiHit;
	public float ModiDefence;
	public float ModiSpeed;
	public float ModiDistance;
	public float ModiArrowSpeed;
	public float ModiHitInter;
	public float ModiHP;
	public float rate;
	public int maxLevel;
	public float value1;
	public float value2;
	public float value3;
	public float value4;
	public float repel;
	public float arrowScale;
	public string icon;
	public List<int> skillList = new List<int>();
	public int level;
	public string path;

	/// <summary>
	/// The Modi multipliers other than ModiHP, plus rate, repel and arrowScale, start at 1. ModiHP,
	/// value1 to value4, maxLevel and ContentID start at 0, and level starts at 1.
	/// </summary>
	public SkillData ()
	{
		level = 1;
		value1 = 0;
		value2 = 0;
		value3 = 0;
		value4 = 0;
		ModiArrowSpeed = 1;
		ModiDefence = 1;
		ModiDistance = 1;
		ModiHit = 1;
		ModiHitInter = 1;
		ModiHP = 0;
		ModiSpeed = 1;
		rate = 1;
		maxLevel = 0;
		repel = 1;
		arrowScale = 1;
		path = string.Empty;
		ContentID = 0;
	}

	/// <summary>
	/// Copies each field from SkillData2, casting the numeric ones to float and type to ESkillType.
	/// skillList is not copied, so it stays the empty list from its field initializer.
	/// </summary>
	public static SkillData create (SkillData2 _data)
	{
		return new SkillData ()
		{
			type = (ESkillType)_data.type,
			ContentID  = _data.ContentID,
			ModiHit = (float)_data.ModiHit,
			ModiDefence = (float)_data.ModiDefence,
			ModiSpeed = (float)_data.ModiSpeed,
			ModiDistance = (float)_data.ModiDistance,
			ModiArrowSpeed = (float)_data.ModiArrowSpeed,
			ModiHitInter = (float)_data.ModiHitInter,
			ModiHP = (float)_data.ModiHP,
			rate = (float)_data.rate,
			maxLevel = _data.maxLevel,
			value1 = (float)_data.value1,
			value2 = (float)_data.value2,
			value3 = (float)_data.value3,
			value4 = (float)_data.value4,
			repel = (float)_data.repel,
			arrowScale = (float)_data.arrowScale,
			icon = _data.icon,
			level = _data.level,
			path = _data.path
		};
	}
}
