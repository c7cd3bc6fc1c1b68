/*
 * Plain data holder for one skin: ids, name, hp, skill ids string, descriptions, price, unlock
 * conditions and display fields.
 */
using UnityEngine;

public class SkinItemConfig {
	public int id;

	public string name;

	public string skinId;

	public int hp;

	public string skillIds;

	public string skinDes;

	public string skinDescn;

	public int buy;

	public int skinPrice;

	public string unlockConditions;

	public int skinType;

	public int skinIndex;

	public int skinNew;

	public string deathshow;

	public float bloodposition;

	public SkinItemConfig()
	{
	}
}
