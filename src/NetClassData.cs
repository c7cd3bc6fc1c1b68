/*
 * Converts LitJson server messages into the game's client data objects. getHerosList is the entry
 * point for a room snapshot. It walks the "entities" object and passes heroes to getHero and, when
 * network food updates are on, food to getObj. It then reads the room header. getHero in turn
 * calls getBuffs, getBabys (which uses getPoint) and getSkill for the nested parts. While building
 * its result, getHerosList also writes the enter-room and room-create times into the shared
 * TempNetData singleton and can start the UI timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using System.Collections;
using System.Web;
/// <summary>
/// 数据转换类
/// </summary>
public class NetClassData
{

	
	/// <summary>
	/// The returned HerosList always has non-null heros, objs and room. With no "entities" key the
	/// collections stay empty, and with no "room" key the Room keeps its default field values.
	/// </summary>
	public static HerosList getHerosList(JsonData data){
		HerosList obj = new HerosList();
		Dictionary<long, SocketHeroData> heros = new Dictionary<long, SocketHeroData>();
		List<Obj> objs = new List<Obj>();
		List<Spike> spikes = new List<Spike>();
		if(data.Contains("entities")){
			JsonData entities = data["entities"];
			ICollection<string> key = entities.Keys;
			
			foreach(string eid in key){
				JsonData entityJD = entities[eid];
				//entityType entityLocation
				string[] entityLs = eid.Split('.');
				// Keys have the form type.location, so for a key like "2.17" only the part before
				// the dot, 2, is parsed and cast to EntityType.
				EntityType entityType = (EntityType)int.Parse(entityLs[0]);
				if(entityType == EntityType.E_Entity_Hero){
					SocketHeroData hero = getHero(entityJD);
					// A hero eid that appears twice makes Dictionary.Add throw, which aborts the
					// whole snapshot.
					heros.Add(hero.entityId, hero);
				}else if(entityType == EntityType.E_Entity_Food 
				         && Singleton<GameValues>.Instance.isUpdateNetFood){
					Obj o = getObj(entityJD);
					objs.Add(o);
				}
			}
		}
		obj.heros = heros;
		obj.objs = objs;
		obj.spikes = spikes;
		if(data.Contains("enterRoomTime")){
			obj.enterRoomTime = Int64.Parse(data["enterRoomTime"].ToString());
			// Copied into TempNetData so the enter time outlives this returned object.
			Singleton<TempNetData>.Instance.roomEnterTime = obj.enterRoomTime;
		}

		Room room = new Room ();
		if (data.Contains ("room")) {
			JsonData roomJd = data["room"];
			room.roomId = (int)roomJd["roomId"];
			room.state = (int)roomJd["state"];
			room.aliveNumber = (int)roomJd["aliveNumber"];
			room.level = (int)roomJd["level"];
			room.number = (int)roomJd["number"];
			room.createTime = Int64.Parse (roomJd ["createTime"].ToString ());
			Singleton <TempNetData>.Instance.roomCreateTime = room.createTime;
			// The timer starts as soon as the room header is read, and only when the mode is
			// limited and the controller exists.
			if(GameLogic.ModeManager.getModeLimited()){
				if(GameLogic.UITimeController != null)
					GameLogic.UITimeController.startTime();
			}
			
			room.beginTime = Int64.Parse (roomJd ["beginTime"].ToString ());
			room.roomMap = (int)roomJd["roomMap"];
		}
		obj.room = room;
		
		// Set on the first call and never cleared here.
		if(!Singleton<TempNetData>.Instance.isInitFood){
			Singleton<TempNetData>.Instance.isInitFood = true;
		}
		
		return obj;
	}
	
	/// <summary>
	/// Gets the hero
	/// </summary>
	/// <returns>The hero.</returns>
	/// <param name="heroJD">Hero Json data.</param>
	public static SocketHeroData getHero(JsonData heroJD){
		// eid, loc and the hattr fields hp, dhp, uid, name, lev, exp, max, move and etime are
		// required, and a missing one throws. The optional fields fight, topFight, skinId, buffs,
		// babies, skill and skillClassifies keep their defaults when absent.
		SocketHeroData data = new SocketHeroData ();
		data.entityId = Int64.Parse (heroJD["eid"].ToString ());
		JsonData attrData = heroJD["hattr"];
		data.hp = float.Parse (attrData["hp"].ToString ());

		data.blueHp = float.Parse (attrData["dhp"].ToString ());


		data.userId = int.Parse (attrData["uid"].ToString ());
		// The name arrives URL-encoded, so "a%20b" becomes "a b".
		data.nickName = HttpUtility.UrlDecode((string)attrData["name"]);
		data.level = (int)attrData["lev"];
		data.exp = float.Parse(attrData["exp"].ToString());
		data.hpMax = float.Parse (attrData["max"].ToString ());


		data.moving = (int)attrData["move"];
		data.eTime = Int64.Parse (attrData["etime"].ToString ());
		if(attrData.Contains("fight")){
			data.fightNum = int.Parse(attrData["fight"].ToString());
		}
		if(attrData.Contains("topFight")){
			data.topFightNum = int.Parse(attrData["topFight"].ToString());
		}
		if(attrData.Contains("skinId")){
			data.skinId = int.Parse(attrData["skinId"].ToString());
		}
		
		
		if(attrData.Contains("buffs")){
			data.buffs = getBuffs(attrData["buffs"]);
		}
		
		if(attrData.Contains("babies")){
			// The hero id is passed down so each baby records its owner in topEntityId.
			data.babys = getBabys(attrData["babies"], data.entityId);
		}
		
		Point point = new Point();
		// Server coordinates are scaled by 1/100, so an x of 1250 becomes 12.5.
		point.x = float.Parse(heroJD["loc"]["x"].ToString())/100f;
		point.y = float.Parse(heroJD["loc"]["y"].ToString())/100f;
		data.point = point;
		
		if(attrData.Contains("skill")){
			data.skill = getSkill (attrData["skill"]);
		}

		if (attrData.Contains("skillClassifies"))
		{
			// The dictionary is created whenever the key exists, even if nothing is added, so
			// non-null only means the key was sent.
			data.newSkilLDic = new Dictionary<int, List<int>>();

			if (attrData["skillClassifies"].IsArray)
			{
				JsonData classifiesJD = attrData["skillClassifies"] ;
				
				int classifiesCount = classifiesJD.Count;
				
				for (int i = 0; i < classifiesCount; i ++)
				{
					JsonData singleClassifiesJD = classifiesJD[i];

					int nType = (int)singleClassifiesJD["type"];

					List<int> skillLists = null;
					
					if (singleClassifiesJD.Contains("skillList"))
					{
						// The array is serialised back to JSON so JsonMapper can build the int
						// list.
						skillLists = LitJson.JsonMapper.ToObject<List<int>>(singleClassifiesJD["skillList"].ToJson());
					}

					// Types with a missing or empty list are left out, and a repeated type makes
					// Add throw.
					if (skillLists != null && skillLists.Count > 0)
					{
						data.newSkilLDic.Add(nType, skillLists);
					}
				}
			}
		}
		
		return data;
	}
	
	public static Point getPoint(JsonData pointJD, JsonData vectorJD){
		
		Point point = new Point ();
		
		// Position and velocity both use the 1/100 scale, so a vy of -300 becomes -3.
		point.x = float.Parse (pointJD ["x"].ToString ()) / 100f;
		
		point.y = float.Parse (pointJD ["y"].ToString ()) / 100f;
		
		point.vx = float.Parse (vectorJD ["vx"].ToString ()) / 100f;
		
		point.vy = float.Parse (vectorJD ["vy"].ToString ()) / 100f;
		
		return point;
	}
	
	public static Skill getSkill(JsonData skillJD){
		Skill skill = new Skill ();
		
		// Unlike loc, the skill move values are not scaled.
		skill.moveX = float.Parse (skillJD ["mx"].ToString ());
		
		skill.moveY = float.Parse (skillJD ["my"].ToString ());
		
		skill.skillTime = Int64.Parse (skillJD ["time"].ToString ());
		
		return skill;
	}
	
	public static Obj getObj(JsonData objJD){
		Obj data = new Obj ();
		
		// Here eid is cast to int, while getHero parses its eid as Int64.
		data.id = (int)objJD ["eid"];

		data.type = (int)objJD["pattr"]["type"];

		data.x = float.Parse(objJD["loc"]["x"].ToString())/100f;
		
		data.y = float.Parse(objJD["loc"]["y"].ToString())/100f;
		
		return data;
	}
	
	public static List<Baby> getBabys(JsonData babysJD, long parentId){
		
		List<Baby> datas = new List<Baby>();
		
		// Input that is not an array yields an empty list, not null.
		if (babysJD.IsArray){
			
			int count = babysJD.Count;
			for (int i = 0; i < count; i ++) {
				
				Baby data = new Baby();
				
				JsonData json = babysJD[i];
				Atk atk = new Atk ();
				
				atk.angle = float.Parse (json ["att"] ["angle"].ToString ());
				      
				atk.atkTime = Int64.Parse (json ["att"] ["time"].ToString ());
				
				data.atk = atk;
				
				data.point = getPoint (json ["loc"], json ["vector"]);
				
				data.entityId = (int)json ["eid"];
				data.topEntityId = parentId;
				// The skill id is read from the same att object as the angle and time.
				data.skillId = (int)json["att"]["sid"];
				
				datas.Add (data);
			}
		}
		
		return datas;
	}
	
	public static List<Buff> getBuffs(JsonData buffsJD){
		
		List<Buff> datas = new List<Buff>();
		
		// Input that is not an array gives an empty list.
		if (buffsJD.IsArray){
			int count = buffsJD.Count;
			for (int i = 0; i < count; i ++) {
				Buff data = new Buff();
				JsonData json = buffsJD[i];
				
				data.skillId = (int)json ["sid"];
				
				data.time = Int64.Parse (json ["time"].ToString ());
				
				datas.Add (data);
			}
		}
		
		return datas;
	}

	public static List<ToxicSmogInfo> getToxicSmogInfos(IDictionary data){
		// The result is null, not empty, when the key is missing, when the value is not an array,
		// or when the array is empty.
		List<ToxicSmogInfo> toxicSmogInfos = null;
		if(data.Contains("toxicSmog")){
			JsonData array = data ["toxicSmog"] as JsonData;
			if(array.IsArray){
				int count = array.Count;
				if(count > 0)
					toxicSmogInfos = new List<ToxicSmogInfo>();
				for(int i = 0; i < count; i ++){
					JsonData json = array[i];
					ToxicSmogInfo toxicSmogInfo = new ToxicSmogInfo();
					// The int is narrowed to a byte, so values above 255 wrap, for example 257
					// becomes 1.
					toxicSmogInfo.type = (byte)((int)json["type"]);
					toxicSmogInfo.sTime = (int)json["st"];
					toxicSmogInfo.wTime = (int)json["wt"];
					toxicSmogInfo.radius = float.Parse(json["radius"].ToString());
					toxicSmogInfos.Add(toxicSmogInfo);
				}

			}
		}
		return toxicSmogInfos;
	}
}
