using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Pets of online players, keyed by Utils.getBabyId(pet entity id, owner entity id). Pets are made
/// when the server first lists them and moved from the server's frames; the local player's pets
/// are sent back in each frame.
/// </summary>
public class BabyManager : Singleton<BabyManager>
{
    private Dictionary<string, BabyBase> m_babies = new Dictionary<string, BabyBase>();

    /// <summary>
    /// Destroys every pet held and forgets them.
    /// </summary>
    public void clear()
    {
        foreach (BabyBase baby in m_babies.Values)
        {
            if (baby)
            {
                Destroy(baby.gameObject);
            }
        }
        m_babies.Clear();
    }

    public void removeBaby(string id)
    {
        if (id != null)
        {
            m_babies.Remove(id);
        }
    }

    /// <summary>
    /// Creates the pet the first time it is listed, next to its owner (the local player or an
    /// enemy). Pets whose owner is not in the scene are skipped until a later frame.
    /// </summary>
    public void checkBaby(long entityId, int skillId, long topEntityId, float x, float y)
    {
        string id = Utils.getBabyId(entityId, topEntityId);
        BabyBase old;
        if (m_babies.TryGetValue(id, out old))
        {
            if (old)
            {
                return;
            }
            m_babies.Remove(id);
        }

        GameObject owner = topEntityId == Singleton<TempNetData>.Instance.entityId ? Singleton<GameValues>.Instance.player : Singleton<EnemyManager>.Instance.getEnemyByEntityId(topEntityId);
        if (owner == null)
        {
            return;
        }

        ESkillType type = (ESkillType)skillId;
        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("Baby/" + type.ToString());
        obj.transform.parent = Singleton<GameValues>.Instance.BabyObjects.transform;
        obj.transform.position = new Vector3(x, 1f, y);
        obj.transform.localRotation = Quaternion.identity;
        if (type == ESkillType.Pet_BoomerangBaby)
        {
            // The boomerang wanders in its owner's local space, as PlayerEvent.createBaby sets it.
            obj.transform.parent = owner.transform;
        }

        BabyBase baby = addBaby(obj, type);
        if (baby == null)
        {
            Destroy(obj);
            return;
        }
        baby.babyid = id;
        baby.eneityid = entityId;
        baby.setPlayer(owner.transform);
        owner.GetComponent<PlayerEvent>().OnNetBaby(obj);
        m_babies[id] = baby;
    }

    private BabyBase addBaby(GameObject obj, ESkillType type)
    {
        switch (type)
        {
            case ESkillType.Pet_DirectionSameBaby:
                return obj.AddComponent<BabyDirectionSame>();
            case ESkillType.Pet_BoomerangBaby:
                return obj.AddComponent<BabyBoomerang>();
            case ESkillType.Pet_TrackBaby:
                return obj.AddComponent<BabyTrack>();
            case ESkillType.Pet_ObliqueBaby:
                return obj.AddComponent<BabyOblique>();
            case ESkillType.Pet_Shuriken:
                return obj.AddComponent<BabyShuriken>();
            case ESkillType.Pet_LaserCannonBaby:
                return obj.AddComponent<BabyLaserCannon>();
            case ESkillType.Pet_SickleBaby:
                return obj.AddComponent<BabySickle>();
            case ESkillType.Pet_BombCircle:
                return obj.AddComponent<BabyBombCircle>();
        }
        return null;
    }

    /// <summary>
    /// Moves a remote pet and replays its shot; attackTime 0 means no shot.
    /// </summary>
    public void updateBaby(string id, float x, float y, float vx, float vy, long attackTime, float angle)
    {
        BabyBase baby;
        if (!m_babies.TryGetValue(id, out baby) || !baby)
        {
            return;
        }
        baby.OnNetMove(x, y, vx, vy);
        if (attackTime != 0)
        {
            baby.OnNetShoot(attackTime, angle);
        }
    }

    /// <summary>
    /// The sync payloads of the local player's pets, or null when there are none.
    /// </summary>
    public JsonData getMyBabiesJsonData()
    {
        JsonData list = null;
        long myId = Singleton<TempNetData>.Instance.entityId;
        foreach (KeyValuePair<string, BabyBase> pair in m_babies)
        {
            if (!pair.Value || pair.Key != Utils.getBabyId(pair.Value.eneityid, myId))
            {
                continue;
            }
            JsonData data = pair.Value.getJsonData();
            if (!data.IsObject)
            {
                continue;
            }
            if (list == null)
            {
                list = new JsonData();
                list.SetJsonType(JsonType.Array);
            }
            list.Add(data);
        }
        return list;
    }
}
