/*
 * Defines plain data records for a game-room snapshot (room state, map objects, hazards, kill
 * notices, and heroes with their babies, skills and buffs), each implementing IDeepCopy. HerosList
 * is the root: its DeepCopy builds a new snapshot by calling DeepCopy on the nested records, so
 * the copy gets new containers holding new elements. HerosList and SocketHeroData leave optional
 * fields null in the copy when the source has them null; HerosList.heros is not checked and must
 * be set. The two structs return boxed copies that callers cast back.
 */
using UnityEngine;
using System.Collections.Generic;
public class Point : IDeepCopy {
    public Point()
    {
    }

    public float x;
    public float y;
    public float vx;
    public float vy;
    public object DeepCopy()
    {
        return new Point
        {
            x = this.x,
            y = this.y,
            vx = this.vx,
            vy = this.vy,
        };
    }

}

public class Skill: IDeepCopy {

    public Skill()
    {
    }

    public float moveX;
    public float moveY;
    public long skillTime;

    public object DeepCopy()
    {
        return new Skill
        {
            moveX = this.moveX,
            moveY = this.moveY,
            skillTime = this.skillTime,
        };
    }

}

public class Room: IDeepCopy {

    public Room()
    {
    }

    public int roomId;
    public int state;
    public long createTime;
    public long beginTime;
    public int aliveNumber;
    public int level;
    public int number;
    public int roomMap;
    public object DeepCopy()
    {
        return new Room
        {
            roomId = this.roomId,
            state = this.state,
            createTime = this.createTime,
            beginTime = this.beginTime,
            aliveNumber = this.aliveNumber,
            level = this.level,
            number = this.number,
            roomMap = this.roomMap,
        };
    }

}

public class Obj: IDeepCopy {

    public Obj()
    {
    }

    public int id;
    public int type;
    public int skillId;
    public float x;
    public float y;
    public int count;

    public object DeepCopy()
    {
        return new Obj
        {
            id = this.id,
            type = this.type,
            skillId = this.skillId,
            x = this.x,
            y = this.y,
            count = this.count,
        };
    }

}  
    
public class Buff: IDeepCopy {

    public Buff()
    {
    }

    public int skillId;
    public long time;

    public object DeepCopy()
    {
        return new Buff
        {
            skillId = this.skillId,
            time = this.time,
        };
    }

}

public class CodeData: IDeepCopy {

    public CodeData()
    {
    }

    public int code;
    public string content;

    public object DeepCopy()
    {
        return new CodeData
        {
            code = this.code,
            content = this.content,
        };
    }

}
	
public class HerosList: IDeepCopy {
    public long upTimestamp;//发起请求时本地的时间
    public long timestamp;  //登录房间时候的timestamp
    public long timestampDelta;//当前网络时间 - 本地时间 = 误差
    public bool isPolation;

    /// <summary>
    /// DeepCopy rebuilds the keys from each hero's own entityId, so keys and entityId values are
    /// expected to match.
    /// </summary>
    public Dictionary<long /*entityId*/, SocketHeroData> heros;
    public long enterRoomTime;
    public Room room;
    public List<Obj> objs;
    public List<Spike> spikes;
    public List<CircularSaw> circularSaws;
    public List<ToxicSmog> toxicSmogs;
    public List<KillBroadCast> killBroadCasts;
    public CodeData codeData;
    public HerosList() {
	}
    public object DeepCopy()
    {
        // The timing scalars and enterRoomTime are copied as values; the steps below build new
        // containers.
        HerosList hlDest = new HerosList();
        hlDest.upTimestamp = this.upTimestamp;
        hlDest.timestamp = this.timestamp;
        hlDest.timestampDelta = this.timestampDelta;
        hlDest.isPolation = this.isPolation;

        // heros is iterated without a null check, so it must be set before copying. Each copied
        // hero is keyed by its own entityId rather than by the source key, so two heroes sharing
        // one entityId make Add throw ArgumentException.
        hlDest.heros = new Dictionary<long, SocketHeroData>();
        foreach (var p in this.heros)
        {
            hlDest.heros.Add(p.Value.entityId, p.Value.DeepCopy() as SocketHeroData);
        }

        hlDest.enterRoomTime = this.enterRoomTime;

        // Optional members are copied only when present. A null source leaves the copy's field
        // null, not an empty list, so readers of a copy need the same null checks.
        if (this.room != null)
        {
            hlDest.room = this.room.DeepCopy() as Room;
        }

        if (this.objs != null)
        {
            hlDest.objs = new List<Obj>();
            for (int i = 0; i < this.objs.Count; i++)
            {
                hlDest.objs.Add(this.objs[i].DeepCopy() as Obj);
            }
        }

        if (this.circularSaws != null)
        {
            hlDest.circularSaws = new List<CircularSaw>();
            for (int i = 0; i < this.circularSaws.Count; i++)
            {
                hlDest.circularSaws.Add(this.circularSaws[i].DeepCopy() as CircularSaw);
            }
        }

        if (this.spikes != null)
        {
            hlDest.spikes = new List<Spike>();
            for (int i = 0; i < this.spikes.Count; i++)
            {
                hlDest.spikes.Add(this.spikes[i].DeepCopy() as Spike);
            }
        }

        if (this.toxicSmogs != null)
        {
            hlDest.toxicSmogs = new List<ToxicSmog>();
            for (int i = 0; i < this.toxicSmogs.Count; i++)
            {
                // ToxicSmog is a struct, so DeepCopy returns it boxed and the cast unboxes it into
                // a value copy.
                hlDest.toxicSmogs.Add((ToxicSmog)this.toxicSmogs[i].DeepCopy());
            }
        }

        if (this.killBroadCasts != null)
        {
            hlDest.killBroadCasts = new List<KillBroadCast>();
            for (int i = 0; i < this.killBroadCasts.Count; i++)
            {
                hlDest.killBroadCasts.Add((KillBroadCast)this.killBroadCasts[i].DeepCopy());
            }
        }

        // codeData is assigned by reference, so the copy and the source share one CodeData
        // instance, and changes to its code show in both.
        hlDest.codeData = this.codeData;

        return hlDest;
    }
}

public class Atk : IDeepCopy {
    public Atk()
    {
    }
    public float angle;
    public long atkTime;
    public object DeepCopy()
    {
        return new Atk {
            angle  = this.angle,
            atkTime = this.atkTime,
        };
    }
}

public class Baby : IDeepCopy {
    public Baby()
    {
    }

    public Atk atk;
    public int entityId;
    public Point point;
    public int skillId;
    public long topEntityId;

    /// <summary>
    /// atk and point are copied without null checks, so both must be set before DeepCopy is called.
    /// </summary>
    public object DeepCopy()
    {
        return new Baby
        {
            atk = this.atk.DeepCopy() as Atk,
            entityId = this.entityId,
            point = this.point.DeepCopy() as Point,
            skillId = this.skillId,
            topEntityId = this.topEntityId,
        };
    }

}

public class SocketHeroData: IDeepCopy {
	
	/// <summary>
	/// 构造函数
	/// </summary>
	public SocketHeroData() {
	}
    /*****************************数据会话字段**********/
    public long timestamp;
    public long entityId;//每一局重新排序
	
	
	//------------------------------------
	public int type;
	public float hp;  //当前hp
    public float blueHp;
	public int moving; //移动方式
	
	//new
	public int userId;
	public string nickName;
	public int level;
	public float exp;
	public float hpMax;
	public List<int> skillList; // 更改协议解析方式
    public Dictionary<int, List<int>> newSkilLDic;
    public List<Baby> babys;
    public Point point;
    public Skill skill;
    public List<Buff> buffs;
	public long eTime;
    public int fightNum;
    public int topFightNum;
    public int skinId;
    public bool bReliveFlag;


	
		
	/// <summary>
	/// type, moving and bReliveFlag are copied along with the other fields.
	/// </summary>
	public object DeepCopy()
    {
        SocketHeroData hDest = new SocketHeroData();
        hDest.timestamp = this.timestamp;
        hDest.entityId = this.entityId;
        hDest.type = this.type;
        hDest.hp = this.hp;
        hDest.blueHp = this.blueHp;
        hDest.moving = this.moving;
        hDest.userId = this.userId;
	    // Strings are immutable, so sharing the nickName reference acts as a copy.
	    hDest.nickName = this.nickName;
	    hDest.level = this.level;
	    hDest.exp = this.exp;
	    hDest.hpMax = this.hpMax;

        // skillList holds ints, so a new list with the same values is a full copy.
        if (this.skillList != null)
        {
            hDest.skillList = new List<int>();
            foreach (var p in this.skillList)
            {
                hDest.skillList.Add(p);
            }
        }
        // The copy never carries newSkilLDic, even when the source has one, so code reading it
        // from a copied hero sees null.
        hDest.newSkilLDic = null;
        // Each baby goes through Baby.DeepCopy, which requires that baby's atk and point to be
        // set.
        if (this.babys != null)
        {
            hDest.babys = new List<Baby>();
            foreach (var b in this.babys)
            {
                hDest.babys.Add( b.DeepCopy() as Baby);
            }
        }
        if (this.point != null)
        {
            hDest.point = this.point.DeepCopy() as Point;
        }
        if (this.skill != null)
        {
            hDest.skill = this.skill.DeepCopy() as Skill;
        }
        if (this.buffs != null)
        {
            hDest.buffs = new List<Buff>();
            foreach (var p in this.buffs)
            {
                hDest.buffs.Add(p.DeepCopy() as Buff);
            }
        }
        hDest.eTime = this.eTime;
        hDest.fightNum = this.fightNum;
        hDest.topFightNum = this.topFightNum;
        hDest.skinId = this.skinId;
        hDest.bReliveFlag = this.bReliveFlag;
        return hDest;
    }
}
	
public class Spike: IDeepCopy {
    public Spike()
    {
    }

    public int idx;
    public int state;

    public object DeepCopy()
    {
        return new Spike
        {
            idx = this.idx,
            state = this.state,
        };
    }

}

public class CircularSaw : IDeepCopy {
    public CircularSaw()
    {
    }

    public int idx;
    public float x;
    public float y;
    public float mx;
    public float my;
    public object DeepCopy()
    {
        return new CircularSaw
        {
            idx = this.idx,
            x = this.x,
            y = this.y,
            mx = this.mx,
            my = this.my,
        };
    }
}

/// <summary>
/// As a struct, a ToxicSmog read from a List is a copy, so changing a field means writing the
/// element back into the list.
/// </summary>
public struct ToxicSmog : IDeepCopy
{
    public int idx;
    public float x;
    public float y;
    public float radius;
    public object DeepCopy()
    {
        return new ToxicSmog
        {
            idx = this.idx,
            x = this.x,
            y = this.y,
            radius = this.radius,
        };
    }

}
/// <summary>
/// Also a struct; its name strings are shared by reference, which acts as a copy because strings
/// are immutable.
/// </summary>
public struct KillBroadCast : IDeepCopy
{
    public int type;
    public long eidAtt;
    public long eidDeath;
    public string nameAtt;
    public string nameDeath;
    public object DeepCopy()
    {
        return new KillBroadCast
        {
            type = this.type,
            eidAtt = this.eidAtt,
            eidDeath = this.eidDeath,
            nameAtt = this.nameAtt,
            nameDeath = this.nameDeath,
        };
    }

}
