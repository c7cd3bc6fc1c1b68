/*
 * Keeps the map's pickups (experience, HP, their second variants, skill objects and chests) as
 * pooled GameObjects, in one id-keyed dictionary for each numeric type 1–6. In networked play,
 * createObjects seeds the objects from a server list and remembers that list. onUpdateObjs then
 * diffs each new list against the previous one by id and type: it moves or reactivates known
 * objects, creates unknown ones and destroys those that disappeared. In local play, initFoods
 * scatters fixed numbers of experience and HP pickups on tiles from TileMapManager, kept in plain
 * lists, and removeFood(type, obj) moves an eaten pickup to a new tile instead of destroying it.
 * onStart must run before getRandomAI, because it sets the random range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FoodsManager : Singleton<FoodsManager> {
	/// <summary>
	/// The server list from the previous call; onUpdateObjs compares against it to find entries
	/// that vanished, and while it is null no removals are detected.
	/// </summary>
	List<Obj> _LastObjs;
	
	public float bgSize = 20f;
	
	/// <summary>
	/// Set only in onStart; until then both are 0, so getRandomAI returns x and z of 0.
	/// </summary>
	float randomMin;
	float randomMax;
	
	float currentTime = 0;
	float updateTime = 10f;
	
	/// <summary>
	/// Filled in Awake so that index = type - 1 for types 1–6; getListByType and getListByTag rely
	/// on that order. m_chestCountList is not in it, so neither lookup ever returns the count
	/// labels.
	/// </summary>
	List<Dictionary<int, GameObject>> m_FoodList = new List<Dictionary<int, GameObject>>();
	Dictionary<int, GameObject> m_expList = new Dictionary<int, GameObject>();
	Dictionary<int, GameObject> m_hpList = new Dictionary<int, GameObject>();
	Dictionary<int, GameObject> m_exp2List = new Dictionary<int, GameObject>();
	Dictionary<int, GameObject> m_hp2List = new Dictionary<int, GameObject>();
	Dictionary<int, GameObject> m_skillList = new Dictionary<int, GameObject>();
	Dictionary<int, GameObject> m_chestList = new Dictionary<int, GameObject>();
	/// <summary>
	/// Cache of chest count labels found in the scene under "map/eatTime" + id, so GameObject.Find
	/// runs only once per chest id.
	/// </summary>
	Dictionary<int, GameObject> m_chestCountList = new Dictionary<int, GameObject>();

	/// <summary>
	/// Local-mode pickups, tracked by reference only because they have no server id.
	/// </summary>
	List<GameObject> m_pExpList= new List<GameObject>();
	List<GameObject> m_pHPList= new List<GameObject>();
    
    //多少经验
    int ExpNumber = 140;
    
    //多少红心
    int HPNumber = 30;
    
	/// <summary>
	/// Value given to each local pickup by initFoods through FoodsController.setValue.
	/// </summary>
	public static float Exp = 1f;
	public static float Hp = 20f;
    
    /// <summary>
    /// Used both as the margin kept from the map edge in onStart and as the spawn height of local
    /// pickups.
    /// </summary>
    float crevice = 0.5f;
    
	/// <summary>
	/// Shared scratch position: y stays 0.51, while x and z are overwritten for each object; the
	/// server's y coordinate becomes world z.
	/// </summary>
	Vector3 tempVec = new Vector3(0, 0.51f, 0);
	Vector3 rotateVec = new Vector3(0, 0, 0);
	
	bool isInitFoods = false;
	
	/// <summary>
	/// The Add order fixes each dictionary's index in m_FoodList, so it must match the cases in
	/// getListByType and getListByTag.
	/// </summary>
	void Awake () {
		m_FoodList.Add(m_expList );
		m_FoodList.Add(m_hpList);
		m_FoodList.Add(m_exp2List);
		m_FoodList.Add(m_hp2List);
		m_FoodList.Add(m_skillList);
		m_FoodList.Add(m_chestList);

	}
	
	/**
	 * 开始游戏
	 */
	public void onStart () {
		/** 设置经验球随机区域的最大值和最小值 **/
		randomMin = -bgSize / 2 + crevice;
		// With bgSize 20 and crevice 0.5 the range is -9.5 to 9.5.
		randomMax = bgSize / 2 - crevice;
	}

	/**
	 * initObjects
	 **/
	public void createObjects (List<Obj> objs) {
		// Stores the caller's list reference, which becomes the baseline for the next onUpdateObjs
		// diff.
		_LastObjs = objs;
		for (int i = 0, t = objs.Count; i < t; i++) {
			createObjects(objs[i]);
		}
	}
	
	/// <summary>
	/// Dispatches on obj.type; a type outside 1–6 creates nothing. Each created object is placed at
	/// (obj.x, 0.51, obj.y) and stored under obj.id, replacing any dictionary entry with that id.
	/// </summary>
	public void createObjects(Obj obj) {
		int type = obj.type;
		tempVec.x = obj.x;
		tempVec.z = obj.y;
		
		if (type == 1) {
			GameObject go = createExp(obj.id);
			go.transform.position = tempVec;
			m_expList[obj.id] = go;
		}else if (type == 2) {
			GameObject go = createHP(obj.id);
			go.transform.position = tempVec;
			m_hpList[obj.id] = go;
		}else if (type == 3) {
			GameObject go = createExp2(obj.id);
			go.transform.position = tempVec;
			m_exp2List[obj.id] = go;
		}else if (type == 4) {
			GameObject go = createHP2(obj.id);
			go.transform.position = tempVec;
			m_hp2List[obj.id] = go;
		}else if (type == 5) {
			// A skill object is created only when SkillManager knows its skillId; otherwise
			// nothing is stored, so the next update tries to create it again.
			if (!Singleton<SkillManager>.Instance.m_SkillList.ContainsKey(obj.skillId)) {
				//此处无skill，检查服务端代码错误
				return;
			}
			
			GameObject go = createSkill(obj);
			go.transform.position = tempVec;
			m_skillList[obj.id] = go;
		}else if (type == 6) {
            // A count of 0 means the chest itself is present, so the chest object is created and
            // its count label hidden. A nonzero count creates no chest object and shows the count
            // on the label instead.
            if (obj.count == 0) {
				GameObject go = createChest(obj.id);
				go.transform.position = tempVec;
                m_chestList[obj.id] = go;
				
				//for update chest
				if (!m_chestCountList.ContainsKey(obj.id)) {
					GameObject chestText = GameObject.Find("map/eatTime" + obj.id);
					if (chestText != null) {
						m_chestCountList[obj.id] = chestText;					
					}
				}
				if (m_chestCountList.ContainsKey(obj.id)) {
					m_chestCountList[obj.id].SetActive(false);	
				}
			}
			else {
				if (!m_chestCountList.ContainsKey(obj.id)) {
					GameObject chestText = GameObject.Find("map/eatTime" + obj.id);
					if (chestText != null) {
						m_chestCountList[obj.id] = chestText;					
					}
				}
			
				if (m_chestCountList.ContainsKey(obj.id)) {
					m_chestCountList[obj.id].SetActive(true);	
					// The label must have a child named "text" carrying a TextMesh.
					TextMesh txt = m_chestCountList[obj.id].transform.Find("text").GetComponent<TextMesh>();
					txt.text = obj.count.ToString();
				}
			}
		}
	}
	
	/**
	 * 为AI生成随机位置
	 */
	public Vector3 getRandomAI () {
		float randomX = UnityEngine.Random.Range(randomMin, randomMax);//获取随机值
		float randomZ = UnityEngine.Random.Range(randomMin, randomMax);//获取随机值
		// Height is fixed at 1, not the 0.51 used for pickups.
		Vector3 v3 = new Vector3(randomX, 1, randomZ);
		return v3;
	}
	
	/**
	 * 一次性更新食物列表，对服务器数据进行校正 
	 */
	public void onUpdateObjs (List<Obj> objs) {
		// Only in this online mode are the minimap chest markers refreshed on each update.
		if (Singleton<GameValues>.Instance.OnNet && GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedRoomNew) {
			Singleton<MiniMapManager>.Instance.UpdateBoxesPosition();
		}
		
		List<int> removes = new List<int>();
		List<int> removeTypes = new List<int>();
        
		// Quadratic scan: an old entry counts as still present only when a new entry has both the
		// same id and the same type. The same id arriving with a different type is therefore
		// removed under its old type and created under its new one.
		int objLenth = objs.Count;
		if (_LastObjs != null) {
			int _objLenth = _LastObjs.Count;
			for (int i = 0; i < _objLenth; i++) {
				bool isContain = false;
				for (int j = 0; j < objLenth; j++) {
					if (_LastObjs[i].id == objs[j].id && _LastObjs[i].type == objs[j].type) {
						isContain = true;
						break;
					}
				}
				if (!isContain) {
					removes.Add(_LastObjs[i].id);
					removeTypes.Add(_LastObjs[i].type);
				}
			}
		}
		
		// Replaced before the update loop, so the next call diffs against this list.
		_LastObjs = objs;
		for (int i = 0; i < objLenth; i++) {
			Obj obj = objs[i];
			int key = obj.id;
            int type = obj.type;
            var list = getListByType(type);
			if (list != null && list.ContainsKey(key)) {
				GameObject go = list[key];
				// A destroyed Unity object tests false here. Its stale entry is dropped and the
				// object is not recreated until a later update, because the else branch that
				// creates it is not taken.
				if (go) {
                    go.SetActive(true);
                    tempVec.x = obj.x;
                    tempVec.z = obj.y;
                    go.transform.position = tempVec;

					if (obj.type == 5) {
						go.GetComponent<MonsterSkillController>().setSkillID(obj.skillId);
					} 
					
					if (type == 6) {
						// A chest that now has a count loses its chest object. removeFood also
						// drops it from m_chestList, using the object's name as the key and its
						// tag to pick the dictionary.
						if (obj.count != 0) {
							if (m_chestList.ContainsKey(obj.id)) {
								removeFood(m_chestList[obj.id]);
							}
							
							if (!m_chestCountList.ContainsKey(obj.id)) {
							GameObject chestText = GameObject.Find("map/eatTime" + obj.id);
								if (chestText != null) {
									m_chestCountList[obj.id] = chestText;					
								}
							}
							if (m_chestCountList.ContainsKey(obj.id)) {
								m_chestCountList[obj.id].SetActive(true);	
								TextMesh txt = m_chestCountList[obj.id].transform.Find("text").GetComponent<TextMesh>();
								txt.text = obj.count.ToString();
							}
						}
					}
				} else {
					list.Remove(key);
					
				}
			} else {
				// Ids not yet tracked for their type are created from scratch.
				createObjects(obj);
			}
		}
		
		//Destroy objects out of this area.
		for (int i = 0, t = removes.Count; i < t; i++) {
			int removeKey = removes[i];
			int removeType = removeTypes[i];
			var list = getListByType(removeType);
            if (list != null && list.ContainsKey(removeKey)) {
				GameObject.Destroy(list[removeKey]);
				list.Remove(removeKey);
			}
		}
        
    }
	
	/** 创建多出的)经验 */
	GameObject createExp (int name) {
		// Named by the server id so removeFood(GameObject) can parse the name back into the
		// dictionary key.
		GameObject go = Singleton<ObjectPool>.Instance.GetObjectByType(ESkillType.Exp);
		go.transform.parent = Singleton<GameValues>.Instance.ExpObjects.transform;
		go.name = name.ToString();
		go.transform.localRotation = Quaternion.Euler(rotateVec);
        Transform bs = go.transform.Find("baoshi");
        // The "baoshi" child, when present, gets a fixed tilt regardless of the parent's rotation.
        if (bs != null) bs.localRotation = Quaternion.Euler(new Vector3(5, 0, 0));
        return go;
	}
    GameObject createChest(int name) {

        GameObject go = Singleton<ObjectPool>.Instance.GetObjectByType(ESkillType.ChestObj);
        go.transform.parent = Singleton<GameValues>.Instance.ChestObjs.transform;
        go.name = name.ToString();
        go.transform.localRotation = Quaternion.Euler(rotateVec);
        return go;
    }
    
    /** 创建多出的)HP */
	GameObject createHP (int name) {
		GameObject go = Singleton<ObjectPool>.Instance.GetObjectByType(ESkillType.HP);
		go.transform.parent = Singleton<GameValues>.Instance.HPObjects.transform;
		go.name = name.ToString();
		go.transform.localRotation = Quaternion.Euler(rotateVec);
        Transform xin = go.transform.Find("xin");
        // The "xin" child, when present, is turned to a fixed angle.
        if (xin != null) xin.localRotation = Quaternion.Euler(new Vector3(-20, 180, 0));
        return go;
	}
	
	GameObject createExp2 (int name) {
		GameObject go = Singleton<ObjectPool>.Instance.GetObjectByType(ESkillType.Exp2);
		go.transform.parent = Singleton<GameValues>.Instance.ExpObjects.transform;
		go.name = name.ToString();
		go.transform.localRotation = Quaternion.Euler(rotateVec);
        Transform bs = go.transform.Find("baoshi");
        if (bs != null) bs.localRotation = Quaternion.Euler(new Vector3(5, 0, 0));

		return go;
	}
	
	GameObject createHP2 (int name) {
		GameObject go = Singleton<ObjectPool>.Instance.GetObjectByType(ESkillType.HP2);
		go.transform.parent = Singleton<GameValues>.Instance.HPObjects.transform;
		go.name = name.ToString();
		go.transform.localRotation = Quaternion.Euler(rotateVec);
        Transform xin = go.transform.Find("xin");
        if (xin != null) xin.localRotation = Quaternion.Euler(new Vector3(-20, 180, 0));

		return go;
	}
	
	GameObject createSkill(Obj obj) {
		GameObject go = Singleton<ObjectPool>.Instance.GetObjectByType(ESkillType.SkillObj);
		go.name = obj.id.ToString();
		go.transform.parent = Singleton<GameValues>.Instance.SkillObjectParent.transform;
		// Skill objects sit at y 0 rather than tempVec's 0.51 until the caller overwrites the
		// position.
		go.transform.position = new Vector3(obj.x, 0, obj.y);
		go.transform.localScale = Vector3.one;
		go.transform.localRotation = Quaternion.identity;
		
		go.GetComponent<MonsterSkillController>().setSkillID(obj.skillId);

		return go;
    }

    /** 单机模式，所有东西本地生成，不需要创建多出的 */
    GameObject createExp(float _exp, Vector3 position, bool isDeadExp = false) {

        GameObject go = Singleton<ObjectPool>.Instance.GetObjectByType(ESkillType.Exp);
        go.transform.parent = Singleton<GameValues>.Instance.ExpObjects.transform;
        go.transform.name = position.x.ToString() + "," + position.z;
        go.transform.position = position;
        go.transform.localRotation = Quaternion.Euler(rotateVec);
        Transform bs = go.transform.Find("baoshi");
        if (bs != null) bs.localRotation = Quaternion.Euler(new Vector3(5, 0, 0));
        
        go.GetComponent<FoodsController>().setValue(_exp);
        go.GetComponent<FoodsController>().setDeadExp(isDeadExp);
        
        m_pExpList.Add(go);
        return go;
    }

    /** 单机模式，所有东西本地生成，不需要创建多出的 */
    void createHP(float _hp, Vector3 position) {
		// Unlike the local experience spawner, this returns without creating anything when online.
		if (Singleton<GameValues>.Instance.OnNet) {
			return;
		}
		GameObject go = Singleton<ObjectPool>.Instance.GetObjectByType(ESkillType.HP);
        go.transform.parent = Singleton<GameValues>.Instance.HPObjects.transform;
        go.transform.name = position.x.ToString() + "," + position.z;
        go.transform.position = position;
        go.transform.localRotation = Quaternion.Euler(rotateVec);
        Transform xin = go.transform.Find("xin");
        if (xin != null) xin.localRotation = Quaternion.Euler(new Vector3(-20, 180, 0));

        go.GetComponent<FoodsController>().setValue(_hp);
        m_pHPList.Add(go);
    }
    

    /** 万一死前地上满了 */
    public void removeFood (GameObject obj) {
        // Int32.Parse throws on a name that is not an integer, so this expects objects named by
        // server id. A tag outside the six known ones skips the dictionary and only destroys the
        // object.
        var key = Int32.Parse(obj.name);
        string tag = obj.transform.tag;
        var list = getListByTag(tag);
        if (list != null && list.ContainsKey(key)) {
	        list.Remove(key);
        }
        GameObject.Destroy(obj);
    }
	
	public void reset() {
		// Destroys every child under the four parent objects and clears all tracking, local lists
		// and label cache included.
		NGUITools.DestroyChildren(Singleton<GameValues>.Instance.ExpObjects.transform);
		NGUITools.DestroyChildren(Singleton<GameValues>.Instance.HPObjects.transform);
		NGUITools.DestroyChildren(Singleton<GameValues>.Instance.SkillObjectParent.transform);
		NGUITools.DestroyChildren(Singleton<GameValues>.Instance.ChestObjs.transform);
		m_hpList.Clear();
		m_hp2List.Clear();
		m_expList.Clear();
		m_exp2List.Clear();
		m_skillList.Clear();
		m_pExpList.Clear();
		m_pHPList.Clear();
		m_chestList.Clear();
		m_chestCountList.Clear();
    }
    
    /**服务端通知玩家吃掉供客户端从新初始化食物*/
    public void removeFood(EFoodType type, GameObject obj) {
		if (obj == null) {
			return;
		}
		
		// Dead-player drops are one-off and are destroyed. Regular local pickups are kept and
		// recycled below.
		if (obj.GetComponent<FoodsController>().getIsDeadExp()) {
			GameObject.Destroy(obj);
			return;
		}

        // Frees the old tile first, then asks for a random tile and moves the pickup there,
        // keeping its height. The out value is used only for the new name.
        Singleton<TileMapManager>.Instance.removeXY(obj.transform.position.x, obj.transform.position.z);
        Vector2 _droplocation = new Vector2();
        Vector2 location = Singleton<TileMapManager>.Instance.randomXY(ref _droplocation);
		obj.transform.position = new Vector3(location.x, obj.transform.position.y, location.y);
        obj.transform.name = _droplocation.x.ToString() + "," + _droplocation.y ;
		BoxCollider bc = obj.GetComponent<BoxCollider>();
		if (bc) {
			// Re-enables the collider so the moved pickup can be picked up again.
			bc.enabled = true;
		}

    }
	
	//初始化食物,原来在gamemanager中的方法已经废弃不用，现在要加全局gamemanager只初始化一次就需要加下面的方法。
	public void initFoods() {
		// Destroys existing chests and any local pickups still alive, clears their tracking, then
		// spawns 140 experience and 30 HP pickups at random tiles, each at height crevice.
		isInitFoods = true;
		foreach (KeyValuePair<int, GameObject> kvp in m_chestList) {
			GameObject obj = kvp.Value;
			GameObject.Destroy(obj);
		}
		for (int i = 0; i < m_pExpList.Count; i++) {
			if (m_pExpList[i] != null) {
				GameObject.Destroy(m_pExpList[i]);
			}
		}
		for (int i = 0; i < m_pHPList.Count; i++) {
			if (m_pHPList[i] != null) {
				GameObject.Destroy(m_pHPList[i]);
			}
		}

		m_pExpList.Clear();
		m_pHPList.Clear();
		m_chestList.Clear();
		m_chestCountList.Clear();
		
		for (int i = 0; i < ExpNumber; i++) {
			Vector2 _droplocation = new Vector2();
			Vector2 location = Singleton<TileMapManager>.Instance.randomXY(ref _droplocation);

			Vector3 v = new Vector3(location.x, this.crevice, location.y);
			createExp(Exp, v);
		}
		
		for (int i = 0; i < HPNumber; i++) {
			Vector2 _droplocation = new Vector2();
		    Vector2 location = Singleton<TileMapManager>.Instance.randomXY(ref _droplocation);
			Vector3 v = new Vector3(location.x, this.crevice, location.y);
			// createHP spawns nothing when online, so in that case only experience pickups appear.
			createHP(Hp,v);
		}
	}

    /** 玩家死后（精力球，实际上是在附近，制造动画效果，再销毁） */
    public void createDeadExp(float allExp, Vector3 position) {
        // Splits allExp into 10 equal pickups, for example 50 into ten of 5. Each pickup starts at
        // the death position with its collider off, tweens over 0.3 s to a random point within ±2
        // on x and z, and is collidable again when the tween finishes.
        int totalCount = 10;
        float distance = 2;//距离
        for (int i = 0; i < totalCount; i++) {
            Vector3 ver3 = new Vector3(position.x + UnityEngine.Random.Range(-distance, distance), position.y, position.z + UnityEngine.Random.Range(-distance, distance));
            GameObject go = createExp(allExp / totalCount, position, true);

            BoxCollider bc = go.GetComponent<BoxCollider>();
            if (bc) {
                bc.enabled = false;
            }
			TweenPosition tw = go.AddComponent<TweenPosition>();
			tw.from = position;
			tw.to = ver3;
			tw.duration = 0.3f;
			tw.delay = 0;
			tw.PlayForward();
			EventDelegate.Add(tw.onFinished, () => {
                if (bc != null) bc.enabled = true;
            });
        }
    }
    
    /// <summary>
    /// Maps server types 1–6 to m_FoodList indices 0–5; any other value returns null, which every
    /// caller checks.
    /// </summary>
    Dictionary<int, GameObject> getListByType(int foodType) {
        Dictionary<int, GameObject> list = null;
        switch (foodType) {
            case 1:
                list = m_FoodList[0];
                break;
            case 2:
                list = m_FoodList[1];
                break;
            case 3:
                list = m_FoodList[2];
                break;
            case 4:
                list = m_FoodList[3];
                break;
            case 5:
                list = m_FoodList[4];
                break;
            case 6:
                list = m_FoodList[5];
                break;
        }
        return list;
    }
    
    /// <summary>
    /// Same mapping, keyed by Unity tag instead of type; an unknown tag returns null.
    /// </summary>
    Dictionary<int, GameObject> getListByTag(string tagName) {
        Dictionary<int, GameObject> list = null;
        switch (tagName) {
            case "Exp":
                list = m_FoodList[0];
                break;
            case "HP":
                list = m_FoodList[1];
                break;
            case "Exp2":
                list = m_FoodList[2];
                break;
            case "HP2":
                list = m_FoodList[3];
                break;
            case "Skill":
                list = m_FoodList[4];
                break;
            case "CHEST":
                list = m_FoodList[5];
                break;
        }
        return list;
    }
	
	/// <summary>
	/// Returns the live dictionary, so callers see later changes and can alter it.
	/// </summary>
	public Dictionary<int, GameObject> getChestList() {
		return m_chestList;
	}
	
}
