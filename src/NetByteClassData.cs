/*
 * Parses a binary game-state packet into a HerosList. getHerosListNew reads a status code and two
 * timestamps, then loops over two-byte tags and hands each tagged record to a reader. Every reader
 * takes the buffer and a shared read position by ref and moves that position past the bytes it
 * consumed. Hero records can carry their own tagged sections for buffs, babys, skill and a skill
 * dictionary. Multi-byte values are read with BitConverter in machine byte order, and many
 * coordinates are signed 16-bit hundredths. Name decoding reuses the static LocalBuffer and the
 * TempNetData singleton's tempNameBuffer on every call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using System.Web;
/// <summary>
/// 数据转换类
/// </summary>
public class NetByteClassData
{
	
	
	/// <summary>
	/// Scratch space for getNickName. It is cleared and refilled on every call, so the returned
	/// array is only valid until the next call, and at most 101 name bytes are copied.
	/// </summary>
	static byte[] LocalBuffer = new byte[101];
	
	/// <summary>
	/// Bytes 0 and 1 are skipped and parsing starts at offset 2. skipIdx returns the offset where
	/// parsing stopped, and length is the exclusive bound of the record loop.
	/// </summary>
	public static HerosList getHerosListNew(byte[] buffer, int length, ref int skipIdx){
		int idx = 2;
		skipIdx = idx;
		
		HerosList obj = new HerosList();
		Dictionary<long, SocketHeroData> heros = new Dictionary<long, SocketHeroData>();
		List<Obj> objs = new List<Obj>();
		List<Spike> spikes = new List<Spike>();
		List<CircularSaw> saws = new List<CircularSaw>();
		List<ToxicSmog> toxicSmogs = new List<ToxicSmog>();
		List<KillBroadCast> broadCasts = new List<KillBroadCast>();
		Room room = new Room();
		CodeData code = new CodeData ();
		// Status code byte at offset 2. The body is parsed only when the code is 0; any other code
		// returns empty collections with only codeData set.
		int cache = buffer[idx];
		idx++;
		code.code = cache;
		
		if(cache == 0){
			// The server time at offsets 3 to 10 is also kept in the TempNetData singleton.
			// upTimestamp follows at offsets 11 to 18, so the first record tag is at offset 19.
			Singleton<TempNetData>.Instance.serverTime = BitConverter.ToInt64 (buffer, idx);
			idx+=8;
			obj.timestamp = Singleton<TempNetData>.Instance.serverTime;
			obj.upTimestamp = BitConverter.ToInt64 (buffer, idx);
			idx+=8;
			// Two zero bytes end the record stream, and so does any tag not matched below (the
			// final break). In both cases skipIdx is left pointing at that tag.
			while (idx < length) {
				if(buffer[idx] == 0 && buffer[idx+1] == 0)
					break;
				if(buffer[idx] == 0x73 && buffer[idx+1] == 0x70){
					//spikes
					idx+=2;
					Spike spike = getSpikeNew(ref buffer, ref idx);
					spikes.Add(spike);
					continue;
				}
				if(buffer[idx] == 0x63 && buffer[idx+1] == 0x69){
					idx += 2;
					CircularSaw saw = getCircularSaw(ref buffer, ref idx);
					saws.Add(saw);
					continue;
				}

				if(buffer[idx] == 0x55 && buffer[idx+1] == 0x23){
					idx+=2;
					ToxicSmog toxicSmog = getToxicSmog(ref buffer, ref idx);
					toxicSmogs.Add(toxicSmog);
					continue;
				}

				// This block carries its own count byte, so one tag can add several broadcasts.
				if(buffer[idx] == 0x11 && buffer[idx+1] == 0x12){
					idx+=2;
					List<KillBroadCast> killBroadCasts = getKillBroadCast(ref buffer, ref idx);
					broadCasts.AddRange(killBroadCasts);
					continue;
				}
				
				// One flag byte after the tag picks the entity reader. A flag other than 0 or 1
				// reads no body.
				if(buffer[idx] == 0x45 && buffer[idx+1] == 0x6e){
					idx +=2;
					byte flag = buffer[idx];
					idx ++;
					//读取实体
					switch(flag){
					case 0 :
						SocketHeroData hero = getHeroNew(ref buffer, ref idx);
						// The hero takes the packet's server timestamp. Dictionary.Add throws if
						// two heroes share an entityId.
						hero.timestamp = obj.timestamp;
						heros.Add(hero.entityId, hero);
						break;
						
					case 1 :
						// The object is always read, so the position stays aligned even when
						// isUpdateNetFood drops it.
						Obj ob = getObjNew(ref buffer, ref idx);
						if(Singleton<GameValues>.Instance.isUpdateNetFood){
							
							objs.Add(ob);
						}
						break;
					}
					continue;
				}
				
				if(buffer[idx] == 0x65 && buffer[idx+1] == 0x72){
					idx +=2;
					obj.enterRoomTime = BitConverter.ToInt64(buffer,idx);
					idx+=8;
					continue;
				}
				
				break;
			}
		}
		
		skipIdx = idx;
		obj.heros = heros;
		obj.objs = objs;
		obj.spikes = spikes;
		obj.codeData = code;
		obj.circularSaws = saws;
		obj.toxicSmogs = toxicSmogs;
		obj.killBroadCasts = broadCasts;
		// Set after the first parse whatever the status code was.
		if(!Singleton<TempNetData>.Instance.isInitFood){
			Singleton<TempNetData>.Instance.isInitFood = true;
		}
		return obj;
	}
	
	/// <summary>
	/// Copies bytes from skipIdx up to a zero terminator into LocalBuffer. count is bytes consumed
	/// including the terminator, e.g. "abc\0" gives count 4. If no zero appears within 101 bytes,
	/// count keeps the caller's value. skipIdx is a copy here, so the caller's position does not
	/// move.
	/// </summary>
	static byte[] getNickName(byte[] buffer, int skipIdx, ref int count){
		int nameBufLength = LocalBuffer.Length;
		Array.Clear( LocalBuffer, 0, nameBufLength);
		int i = 0;
		while( i < nameBufLength){
			if(buffer[skipIdx] == 0){
				skipIdx++;
				count = i + 1;
				break;
			}
			LocalBuffer[i] = buffer[skipIdx];
			i++;
			skipIdx++;
		}
		return LocalBuffer;
	}
	
	static string getNickNameStr(byte[] buffer, int skipIdx, ref int count){
		byte[] json = getNickName(buffer, skipIdx, ref count);
		// The whole 101-byte buffer is decoded, so TrimEnd strips the cleared zero padding after
		// the name.
		return Encoding.GetEncoding("UTF-8").GetString(json).TrimEnd('\0');
		
	}
	
	/// <summary>
	/// Reads a zero-terminated UTF-8 name and moves skipIdx past it and its terminator.
	/// </summary>
	public static string getNickName(byte[] buffer, ref int skipIdx){
		int count = 0;
		string result = getNickNameStr(buffer, skipIdx, ref count);
		skipIdx = skipIdx + count;
		return result;	
	}
	
	
	
	/// <summary>
	/// Gets the hero
	/// </summary>
	/// <returns>The hero.</returns>
	/// <param name="buffer">Packet data.</param>
	/// <param name="length">Read position.</param>
	public static SocketHeroData getHeroNew(ref byte[] buffer, ref int length){
		SocketHeroData data = new SocketHeroData();
		data.entityId = BitConverter.ToInt64 (buffer, length);
		length += 8;

		// The type byte is present only in these three modes. The client's current mode must match
		// what the sender wrote, or every later offset is shifted.
		if (GameLogic.ModeManager.getModeType () == EModeType.eOneUnlimitedNew 
			|| GameLogic.ModeManager.getModeType () == EModeType.eOneUnlimitedRoomNew 
			|| GameLogic.ModeManager.getModeType () == EModeType.eBattleRoyale) {

			data.type = buffer [length];
			length += 1;
		}
		Point point = new Point();

		// Coordinates are signed 16-bit hundredths: a raw 1234 becomes 12.34 and -50 becomes -0.5.
		point.x = (BitConverter.ToInt16 (buffer, length)) / 100f;
		length += 2;
		
		point.y = (BitConverter.ToInt16 (buffer, length)) / 100f;
		length += 2;
		
		data.point = point;
		
		data.hp = BitConverter.ToSingle (buffer, length);
		length += 4;

		data.blueHp = BitConverter.ToSingle (buffer, length);
		length += 4;

		data.userId = BitConverter.ToInt32 (buffer, length);
		length += 4;
		int i = 0;
		// Copies up to 100 name bytes into the shared tempNameBuffer and consumes the terminator.
		// i counts only the name bytes, so the decoded string excludes the zero.
		for(int count = 0; count < 100; count++){
			if(buffer[length] == 0){
				Singleton<TempNetData>.Instance.tempNameBuffer[i] = 0;
				length += 1;
				break;
			}
			Singleton<TempNetData>.Instance.tempNameBuffer[i] = buffer[length];
			i ++;
			length += 1;
		}
		data.nickName = Encoding.GetEncoding("UTF-8").GetString(Singleton<TempNetData>.Instance.tempNameBuffer, 0, i);
		data.level = buffer[length];
		length += 1;

		data.exp = BitConverter.ToInt32 (buffer, length);
		length += 4;

		data.hpMax = BitConverter.ToInt16 (buffer, length);
		length += 2;
		
		data.moving = buffer[length];
		length += 1;

		data.eTime = BitConverter.ToInt64 (buffer, length);
		length += 8;
		data.fightNum = BitConverter.ToInt16 (buffer, length);
		length += 2;

		data.topFightNum = BitConverter.ToInt16 (buffer, length);
		length += 2;

		data.skinId = buffer[length];
		length += 1;

		if (GameLogic.ModeManager.getModeType () == EModeType.eOneUnlimitedNew 
			|| GameLogic.ModeManager.getModeType () == EModeType.eOneUnlimitedRoomNew 
			|| GameLogic.ModeManager.getModeType () == EModeType.eBattleRoyale) {
			
			// Relive flag byte, under the same three modes; only the value 1 means true.
			data.bReliveFlag = buffer [length++] == 1 ? true : false;
		}

		// A skin id of 0 is mapped to 1 after reading, and it takes no extra bytes.
		if (data.skinId == 0) {
			data.skinId = 1;
		}

		// The optional sections are tested in a fixed order: buffs, babys, skill, then the skill
		// dictionary. Each is read only when its tag is present, and a section sent out of this
		// order is not recognised.
		if(buffer[length] == 0x62 && buffer[length+1]== 0x75){
			//buffs
			length += 2;
			data.buffs = getBuffsNew(ref buffer, ref length);
		}

		if(buffer[length] == 0x62 && buffer[length+1] == 0x61){
			length += 2;
			data.babys = getBabysNew(data.entityId, ref buffer, ref length);
		}
		if(buffer[length] == 0x73 && buffer[length+1] == 0x6b){
			//skill
			length += 2;
			data.skill = getSkillNew(ref buffer, ref length);
		}		
		if (buffer[length] == 0x73 && buffer[length + 1] == 0x7d)
		{
			//new skill
			length += 2;

			// Group count. Each group is a type byte and a count byte, followed by that many
			// 16-bit skill ids.
			byte newSkilLDicCount = buffer[length];
			length +=1;

			data.newSkilLDic = new Dictionary<int, List<int>>();

			for(byte j = 0; j < newSkilLDicCount; j++)
			{
				List<int> skillList = new List<int>();

				byte nType = buffer[length];

				length +=1;
			
				byte nCount = buffer[length];

				length +=1;

				for(byte skillIdx = 0; skillIdx < nCount; skillIdx++)
				{
				
					int skillId = BitConverter.ToInt16 (buffer, length);

					skillList.Add(skillId);
				
					length += 2;
				}
				
				// Empty groups are consumed but not stored. A repeated nType would make Add throw.
				if (skillList.Count > 0)
				{
					data.newSkilLDic.Add(nType, skillList);
				}
			}
		}		
		
		return data;
	}
	
	/// <summary>
	/// Fixed 16 bytes: two floats for movement, then an int64 skill time.
	/// </summary>
	public static Skill getSkillNew(ref byte[] buffer, ref int length){
		Skill skill = new Skill();
		skill.moveX = BitConverter.ToSingle (buffer, length);
		length += 4;
		
		skill.moveY = BitConverter.ToSingle (buffer, length);
		length += 4;
		
		skill.skillTime = BitConverter.ToInt64 (buffer, length);
		length += 8;
		return skill;
	}
	
	
	/// <summary>
	/// Layout: 2-byte id, then a type byte. Type 5 adds a 2-byte skillId and type 6 a 2-byte count,
	/// then x and y in hundredths. That is 7 bytes, or 9 for types 5 and 6.
	/// </summary>
	public static Obj getObjNew(ref byte[] buffer, ref int length){
		
		Obj data = new Obj();
		data.id = BitConverter.ToInt16 (buffer, length);
		length += 2;
		data.type = buffer[length];
		length ++;
		if(data.type == 5){
			data.skillId = BitConverter.ToInt16 (buffer, length);
			length += 2;
		}
		if(data.type == 6){
			data.count = 0;
			data.count = BitConverter.ToInt16 (buffer, length);
			length += 2;
		}
		data.x = BitConverter.ToInt16 (buffer, length) / 100f;
		length += 2;
		
		data.y = BitConverter.ToInt16 (buffer, length) / 100f;
		length += 2;
		
		return data;
	}
	
	/// <summary>
	/// A count byte, then 24 bytes per baby: four scaled int16 values (position and velocity), a
	/// float angle, an int64 atkTime, an int16 entityId and an int16 skillId. topEntityId comes
	/// from the parent hero, not from the buffer.
	/// </summary>
	public static List<Baby> getBabysNew(long parentId, ref byte[] buffer, ref int length){
		
		byte count = buffer [length];
		length += 1;
		
		List<Baby> datas = new List<Baby>();
		
		for (byte i = 0; i < count; i ++) {
			Baby data = new Baby ();
			Atk atk = new Atk ();
			data.point = new Point ();
			data.point.x = BitConverter.ToInt16 (buffer, length) / 100f;
			length += 2;
			data.point.y = BitConverter.ToInt16 (buffer, length) / 100f;
			length += 2;
			
			data.point.vx = BitConverter.ToInt16 (buffer, length) / 100f;
			length += 2;
			data.point.vy = BitConverter.ToInt16 (buffer, length) / 100f;
			length += 2;
			data.atk = new Atk ();
			atk.angle = BitConverter.ToSingle (buffer, length);
			length += 4;

			atk.atkTime = BitConverter.ToInt64 (buffer, length);
			length += 8;
			data.atk = atk;
			data.entityId = BitConverter.ToInt16 (buffer, length);
			length += 2;
			data.topEntityId = parentId;
			
			
			data.skillId = BitConverter.ToInt16 (buffer, length);
			length += 2;
			
			datas.Add (data);
		}
		
		return datas;
	}

	/// <summary>
	/// Two bytes: index, then state.
	/// </summary>
	public static Spike getSpikeNew(ref byte[] buffer, ref int length){
		Spike spike = new Spike ();
		spike.idx = buffer [length];
		length += 1;
		spike.state = buffer [length];
		length += 1;
		
		if(Debugger.ifLog){
			Debugger.Log("spike.idx =="+spike.idx);
		}
		
		return spike;
	}

	/// <summary>
	/// 13 bytes: index byte, x and y as scaled int16, then unscaled float mx and my.
	/// </summary>
	public static CircularSaw getCircularSaw(ref byte[] buffer, ref int length){
		CircularSaw saw = new CircularSaw ();
		saw.idx = buffer [length];
		length += 1;
		saw.x = (BitConverter.ToInt16(buffer, length))/100f;
		length += 2;
		saw.y = (BitConverter.ToInt16(buffer, length))/100f;
		length += 2;
		saw.mx = BitConverter.ToSingle (buffer, length);
		length += 4;
		saw.my = BitConverter.ToSingle (buffer, length);
		length += 4;
		return saw;
	}

	/// <summary>
	/// 7 bytes: index byte, then x, y and radius as int16 times 0.01, which is the same scaling as
	/// dividing by 100.
	/// </summary>
	public static ToxicSmog getToxicSmog(ref byte[] buffer, ref int length){
		ToxicSmog toxicSmog;

		toxicSmog = new ToxicSmog ();
		toxicSmog.idx = buffer [length];
		length += 1;
		toxicSmog.x = (BitConverter.ToInt16(buffer, length))*0.01f;
		length += 2;
		toxicSmog.y = (BitConverter.ToInt16(buffer, length))*0.01f;
		length += 2;
		toxicSmog.radius = (BitConverter.ToInt16(buffer, length))*0.01f;
		length += 2;
		return toxicSmog;
	}

	/// <summary>
	/// A count byte, then per entry an 8-byte victim id, a zero-terminated name and a type byte.
	/// Only type 1 adds an 8-byte attacker id and the attacker's name.
	/// </summary>
	public static List<KillBroadCast> getKillBroadCast(ref byte[] buffer, ref int length){
		byte count = buffer [length];
		length += 1;

		List<KillBroadCast> datas = new List<KillBroadCast>();
		
		for (int i = 0; i < count; i ++) {
			
			KillBroadCast data;
			
			data = new KillBroadCast ();
			
			data.eidDeath = BitConverter.ToInt64(buffer, length);
			length += 8;
			
			data.nameDeath = getNickName(buffer, ref length);
			
			
			data.type = buffer[length];
			length += 1;

			if(data.type == 1){
				data.eidAtt = BitConverter.ToInt64(buffer, length);
				length += 8;

				data.nameAtt = getNickName(buffer, ref length);
			}
		
			datas.Add (data);
			
		}
		
		return datas;
	}
	
	
	
	
	/// <summary>
	/// A count byte, then 10 bytes per buff: an int16 skillId and an int64 time.
	/// </summary>
	public static List<Buff> getBuffsNew(ref byte[] buffer, ref int length){
		
		List<Buff> buffs = new List<Buff> ();
		byte count;
		count = buffer[length];
		length += 1;
		
		for(byte i = 0; i < count; i++){
			Buff b = new Buff();
			b.skillId = BitConverter.ToInt16(buffer, length);
			length += 2;
			
			b.time = BitConverter.ToInt64(buffer, length);
			length += 8;
			
			buffs.Add(b);
		}
		
		return buffs;
	}
	
	
}
