/*
 * Applies server data to the local player's object. check caches the HPController, SkillController
 * and PlayerEvent on the same object, and must run before init. init applies the spawn snapshot
 * and, in team modes, attaches the team marker once; onPlayerUpdate then applies each later
 * snapshot. The current level is mirrored into TempNetData.playerLevel and compared with the
 * learned skills for the slot-machine check.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
public class PlayerMove : MonoBehaviour
{
	private HPController _playerHpController;
	private SkillController _playerSkillCtrl;
	public PlayerEvent _playerEvent;
	public int _playerLevel;
	public List<int> _playSkillList;

	public GameObject teamObj = null;
	public bool isBlue;
	public void check()
	{
		checkTarget();
	}
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	public void init(SocketHeroData hero)
	{
		_playerSkillCtrl.checkNewSkill (hero.newSkilLDic);
		_playerEvent.initHP(hero.hp, hero.hpMax);
		_playerEvent.SetBlueHp(hero.blueHp);
		LevelManager.Instance.updateExp(hero.level, hero.exp);
		_playerLevel = hero.level;
		TempNetData.Instance.playerLevel = _playerLevel;
		updateBuffs(hero.buffs);
		updateBabys(hero.babys);
		_playerEvent.updateNailAndBubble();
		_playerEvent.updateWudi(hero.eTime);

		if (null == teamObj) {
			if (GameLogic.ModeManager.getModeType () == EModeType.e5V5Limited || GameLogic.ModeManager.getModeType () == EModeType.eQualifying) {
				// The team side comes from the local entity id in TempNetData, not from hero.
				isBlue = Utils.isBlue (TempNetData.Instance.entityId);
				GameObject duiwuObj = (GameObject)Instantiate(Resources.Load ("player/duiwu"));
				duiwuObj.transform.parent = this.GetComponent<PlayerEvent>().m_bodyctrl.EffectMask.transform;
				duiwuObj.transform.localScale = Vector3.one;
				duiwuObj.transform.localPosition = Vector3.zero;
				duiwuObj.transform.localRotation = Quaternion.identity;
				duiwuObj.transform.Find ("duiwu_blue").gameObject.SetActive (isBlue);
				duiwuObj.transform.Find ("duiwu_red").gameObject.SetActive (!isBlue);	
				teamObj = duiwuObj;
			}
		}
	}

	public bool getIsShowSlotMachine(){
		// True while the level exceeds the number of learned skills: level 4 with 3 learned gives
		// true, and with 4 learned gives false.
		return _playerLevel > _playerSkillCtrl.m_learnSkillList.Count;
	}
	public void onPlayerUpdate(SocketHeroData enemyMoveData)
	{

		LevelManager.Instance.updateExp (enemyMoveData.level, enemyMoveData.exp);
		_playerLevel = enemyMoveData.level;
		TempNetData.Instance.playerLevel = _playerLevel;
		updateBuffs (enemyMoveData.buffs);
		updateBabys(enemyMoveData.babys);
		_playerEvent.updateNailAndBubble();
		_playerEvent.updateWudi(enemyMoveData.eTime);

		// HP is applied after buffs and babies. Unlike init, skills are not rechecked here.
		_playerHpController.setHP(enemyMoveData.hp);
		_playerHpController.SetBlueHP(enemyMoveData.blueHp);

		// The HP bar color is reapplied on every update, chosen by team side in team modes.
		if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited || GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
		{
			if(isBlue){
				_playerHpController.setColor(new Color(104f/255f, 219f/255f, 17f/255f));
			}else{
				_playerHpController.setColor(new Color(247f/255f, 50f/255f, 12f/255f));
			}
		}
		else {
			
			_playerHpController.setColor(new Color(247f / 255f, 50f / 255f, 12f / 255f));
		}
	}
	
	public void updateBuffs(List<Buff> buffs)
	{
		if (buffs != null && buffs.Count > 0) {
			int length = buffs.Count;
			
			 
			for(int i =0;i<length;i++){
				Buff obj = buffs[i];
				ESkillType type = (ESkillType)obj.skillId;
				// Only bodyguard and shield buffs are acted on; other ids are ignored.
				switch(type)
				{
				case ESkillType.Get_Bodyguard:
				case ESkillType.Get_Bodyguard1:
				case ESkillType.Get_Bodyguard33:
					_playerEvent.getShuriken(obj.time);
					break;
				case ESkillType.Get_Shield:
				case ESkillType.Get_Shield1:
					_playerEvent.getShield(obj.time);
					break;
				}
			}		
		}
	}
	
	
	public void updateBabys(List<Baby> babys)
	{
		if (babys != null && babys.Count > 0) {
			int length = babys.Count;
			for(int i=0;i<length;i++){
				Baby baby = babys[i];

				// The local player's babies get checkBaby only, with no updateBaby call.
				Singleton<BabyManager>.Instance.checkBaby(baby.entityId, baby.skillId, baby.topEntityId, baby.point.x, baby.point.y);
			}
		}
	}
	public float getPlayerMaxHP()
	{
		
		return _playerHpController.getMaxHP();
	}
	
	public float getPlayerHP()
	{
		return _playerHpController.getHP();
	}
	
	public bool getIsMoving()
	{
		
		return _playerEvent.isMoving;
	}
	
	private void checkTarget()
	{
		_playerHpController = GetComponent<HPController>();
		_playerSkillCtrl = GetComponent<SkillController>();
		_playerEvent = GetComponent<PlayerEvent>();
	}
	
	public void playDead()
	{
		_playerEvent.playFellGround();
	}
}
