/*
 * Drives a remote hero or monster from server updates. onNetUpdate turns each received point and
 * timestamp into a queued WayPoint plus a speed. Each frame, while the hero is alive, Update walks
 * that queue, covering speed times elapsed milliseconds of distance across as many waypoints as it
 * reaches. The same update applies HP, skills, buffs, babies and attack triggers to the sibling
 * components cached by check, which must run before init or any update. OnDisable resets the
 * movement state, so the first update after re-enabling places the object directly at the new
 * point.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class WayPoint {
	public Vector3 position;
}
public class EnemyMove : MonoBehaviour
{
	public long entityId;
	public double lastSkillTime;
	
	/// <summary>
	/// 脚本
	/// </summary>
	SkillController skillController;
	ArrowEvent arrowEvent;
	HPController hpController;
	EDirectionState direction;
	
	/// <summary>
	/// 以前的位置
	/// </summary>
	public Vector3 lastPos;
	
	Animator animator;

	public PlayerEvent playerEvent;
	
	protected float m_fSpeed = 0;
	/// <summary>
	/// -1 means no update received yet; onNetUpdate then places the object directly instead of
	/// queuing movement.
	/// </summary>
	private long m_lLastTimestamp = -1;
	/// <summary>
	/// Points still to reach, consumed from the front by Update.
	/// </summary>
	protected List<WayPoint> m_WayPoints = new List<WayPoint>();

	public GameObject teamObj = null;
	public bool isBlue;

	/// <summary>
	/// Holds the last received point, with y fixed at 1. onNetUpdate compares against it to detect
	/// an unchanged position.
	/// </summary>
	Vector3 tempVec = new Vector3(0,1f,0);
	public void check(){
		onCheckTarget ();
		this.lastPos = transform.position;
		// Requires a child named pp that carries an Animator.
		animator = transform.Find ("pp").GetComponent<Animator> ();
	}
	
	void Start(){
		if (null == teamObj) {
			if (GameLogic.ModeManager.getModeType () == EModeType.e5V5Limited || GameLogic.ModeManager.getModeType () == EModeType.eQualifying) {
				// In these team modes the team marker is created once, with the blue or red child
				// shown according to Utils.isBlue for this entity.
				isBlue = Utils.isBlue (entityId);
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

	public void init(SocketHeroData hero){
		hpController.setMaxHP (hero.hpMax);
	}
	
	// Update is called once per frame
	void Update () {
		if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited || GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
		{
			// The HP bar color is set every frame: one color for the blue side in team modes,
			// another in every other case.
			if(isBlue){
				hpController.setColor(new Color(104f/255f, 219f/255f, 17f/255f));
			}else{
				hpController.setColor(new Color(247f/255f, 50f/255f, 12f/255f));
			}
		}
		else {
			hpController.setColor(new Color(247f / 255f, 50f / 255f, 12f / 255f));
		}

		if (!this.playerEvent.getIsDead()) {
			// Speed is distance per millisecond, so the frame budget multiplies it by elapsed
			// milliseconds. For example, speed 0.005 at deltaTime 0.02 gives a budget of 0.1
			// units.
			float fFrameMoveLen = m_fSpeed * Time.deltaTime*1000;
			while(true){
				// No more points
				if (m_WayPoints.Count == 0)
					break;

				// Move towards the first point
				Vector3 vecMove = m_WayPoints[0].position - transform.position;
				float fMoveLen = vecMove.magnitude;
				// Have we reached?
				if (fMoveLen <= fFrameMoveLen) {
					// Set correct position
					transform.position = m_WayPoints[0].position;
					fFrameMoveLen -= fMoveLen;

					// Remove this waypoint
					m_WayPoints.RemoveAt(0);
				} else {
					
					// Translate towards next waypoint
					transform.position += vecMove.normalized * fFrameMoveLen;
					
					// This is the last movement,so its finish the loop.
					break;
				}
				
				// We have finished when this frame movement is done or 
				// no waypoints any more
				if (fFrameMoveLen <= 0.0f || m_WayPoints.Count == 0) {
					// Done movement
					m_fSpeed = 0.0f;
					
					// Break loop
					break;
				}
			}
		}
		
	}

	public void setSpeed (float speed){
		m_fSpeed = speed;
	}
	public float getSpeed (){
		return m_fSpeed;
	}
	
	public void addWayPoint (WayPoint wayPoint){
		m_WayPoints.Add (wayPoint);
	}
	
	/// <summary>
	/// Runs when EnemyManager hides the enemy. Clearing here makes the next onNetUpdate treat its
	/// data as a first update.
	/// </summary>
	void OnDisable(){
		m_lLastTimestamp = -1;
		m_WayPoints.Clear();
		m_fSpeed =0;
	}
	 
	public void onNetUpdate(SocketHeroData moveData){

		if (m_lLastTimestamp < 0) {				
			
			m_lLastTimestamp = moveData.timestamp;

			tempVec.x = moveData.point.x;
			tempVec.z = moveData.point.y;
			transform.position = tempVec;

			WayPoint wayPoint = new WayPoint ();
			wayPoint.position = tempVec;
			addWayPoint (wayPoint);
		} else {
			// An unchanged point only refreshes the timestamp and queues nothing.
			if(tempVec.x == moveData.point.x && tempVec.z == moveData.point.y){				
				m_lLastTimestamp = moveData.timestamp;
			}else if (moveData.timestamp - m_lLastTimestamp < 0) {
				Debugger.Assert(false);
			} else if (moveData.timestamp - m_lLastTimestamp == 0) {
				tempVec.x = moveData.point.x;
				tempVec.z = moveData.point.y;
				WayPoint wayPoint = new WayPoint ();
				wayPoint.position = tempVec;
				addWayPoint (wayPoint);
				setSpeed (PlayerEvent.BaseMoveSpeed / 1000f);
			} else {			
				tempVec.x = moveData.point.x;
				tempVec.z = moveData.point.y;
				WayPoint wayPoint = new WayPoint ();
				wayPoint.position = tempVec;
				addWayPoint (wayPoint);
				Vector3 moveVector = new Vector3 (moveData.point.x - transform.position.x, 0, moveData.point.y - transform.position.z);
				// Distance from the current position divided by elapsed timestamp, so 3 units over
				// 1500 gives 0.002. This value is used only above twice the base speed; otherwise
				// base speed applies.
				float speed = (moveVector / (moveData.timestamp - m_lLastTimestamp)).magnitude;
				if (speed > PlayerEvent.BaseMoveSpeed / 1000f * 2) {
					setSpeed (speed);
				} else {
					setSpeed (PlayerEvent.BaseMoveSpeed / 1000f);
				}
				
			}
			m_lLastTimestamp = moveData.timestamp;
		}

		if (playerEvent == null) {
			return;
		}

		// Dead heroes skip movement flags, skills and effects, but the HP values below are still
		// applied.
		if (moveData.hp > 0) {
			// 走动设置
			playerEvent.setIsMoving (moveData.moving==1?true:false);
			// 方向设置
			if(moveData.skill !=null){
				arrowEvent.changeArrowAngle (moveData.skill.moveX ,moveData.skill.moveY);
			}
			/// 技能方法
			/// 检测时间 ，如果 技能时间改变。就攻击
			if (moveData.skill != null && moveData.skill.skillTime != 0 && this.lastSkillTime != moveData.skill.skillTime) {
				arrowEvent.onNetAttack ();
				lastSkillTime = moveData.skill.skillTime;
			}

			onCheckSkill (moveData.newSkilLDic);
			playerEvent.setName(moveData.nickName);
			hpController.setMaxHP(moveData.hpMax);
			hpController.UpdateHP();
			this.updateBuffs(moveData.buffs);
			this.updateBabys(moveData.babys);
			playerEvent.updateNailAndBubble();
			playerEvent.updateWudi(moveData.eTime);
			skillController.updateLevel(moveData.level);
		}
		hpController.setHP (moveData.hp);
		hpController.SetBlueHP(moveData.blueHp);
	}
	
	public void onCheckSkill(Dictionary< int, List<int> > skillDic)
	{
		if (skillDic != null && skillDic.Count > 0) {
			// When isMonsterHaveRebuild returns true for this dictionary, checkNewSkill is not
			// called.
			if (skillController.isMonsterHaveRebuild (skillDic)) {
				return;
			}
			skillController.checkNewSkill (skillDic);
		}
	}
	
	public void onCheckTarget(){
		skillController = transform.GetComponent<SkillController> ();
		arrowEvent = transform.GetComponent<ArrowEvent>();
		hpController = transform.GetComponent<HPController>();
		playerEvent = transform.GetComponent<PlayerEvent> ();
	}
	
	public void updateBuffs(List<Buff> buffs)
	{
		if (buffs != null && buffs.Count > 0) {
			int length = buffs.Count;
			
			for(int i =0;i<length;i++){
				Buff obj = buffs[i];
				ESkillType type = (ESkillType)obj.skillId;
				// Only bodyguard and shield buff types are acted on; other skill ids are ignored.
				switch(type)
				{
				case ESkillType.Get_Bodyguard:
				case ESkillType.Get_Bodyguard1:
				case ESkillType.Get_Bodyguard33:
					playerEvent.getShuriken(obj.time);
					break;
				case ESkillType.Get_Shield:
				case ESkillType.Get_Shield1:
					playerEvent.getShield(obj.time);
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
				// checkBaby runs before updateBaby, which addresses the baby by the id that
				// Utils.getBabyId builds from its entity and owner ids.
				Singleton<BabyManager>.Instance.checkBaby(baby.entityId, baby.skillId, baby.topEntityId, baby.point.x, baby.point.y);
				Singleton<BabyManager>.Instance.updateBaby(Utils.getBabyId(baby.entityId, baby.topEntityId), baby.point.x, baby.point.y, baby.point.vx, baby.point.vy, baby.atk.atkTime, baby.atk.angle);
			}
		}
	}
}
