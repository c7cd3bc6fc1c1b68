/*
 * Shows a skill pickup's icon: setSkillID reads the icon name from SkillManager's list, loads
 * skill/ plus that name from Resources and sets it as the skillplane material's main texture.
 */
using UnityEngine;
public class MonsterSkillController : MonoBehaviour
{
	[Header("技能ID")]
	[SerializeField]
	private int skillid;

	private Material mMaterialInstance;

	public void setSkillID(int _skillid)
	{
		this.skillid = _skillid;

		string iconstr = Singleton<SkillManager>.Instance.m_SkillList[this.skillid].icon;
		Texture iconTexture =  Resources.Load("skill/" + iconstr)as Texture;

		MeshRenderer skillplaneRenderer =transform.Find("skillplane").GetComponent<MeshRenderer>();
		if (skillplaneRenderer != null) {
			Material sharedMaterial = skillplaneRenderer.sharedMaterial;
			
			Material material = skillplaneRenderer.material;
			
			// Reading material gives this renderer its own copy, which is kept so OnDestroy can
			// destroy it.
			if (sharedMaterial != material) {
				mMaterialInstance = material;
			}
			material.SetTexture("_MainTex", iconTexture);
		}
	}
	public int getSkillID()
	{
		return this.skillid;
	}
	private void OnDestroy()
	{
		if (mMaterialInstance != null) {
			Destroy(mMaterialInstance);
		}

	}
}
