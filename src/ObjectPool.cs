/*
 * Hands out live GameObject instances and caches prefabs loaded by resource path, so a later
 * request for the same path skips Resources.Load. GetObjectByType sends a skill type one of two
 * ways: to handleExpAndHp, which clones one of the prefabs held by GameValues, or, for
 * Change_Radial, to GetObjectByName using the path from the SkillManager skill list.
 * GetObjectByName and handleExpAndHp share m_NameObjectList under the static _lock, and only
 * GetObjectByName adds to it. Both public getters place each instance at the origin with no
 * rotation and activate it before returning it, while ReleaseObject destroys instances instead of
 * keeping them for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : Singleton<ObjectPool>
{
    /// <summary>
    /// Static, so every instance shares one lock guarding the cache.
    /// </summary>
    static object _lock = new Object();
    /// <summary>
    /// Holds loaded prefabs, not instances, keyed by resource path, and each hit clones the stored
    /// prefab.
    /// </summary>
    Dictionary<string, UnityEngine.Object> m_NameObjectList = new Dictionary<string, UnityEngine.Object>();
    /// <summary>
    /// Off by default; when true, GetObjectByName and clear log each lookup and its timings.
    /// </summary>
    static bool show_log = false;
    public GameObject GetObjectByType(ESkillType type)
    {
        GameObject obj = null;

        // These six types go through handleExpAndHp and Change_Radial loads by path; any other
        // type leaves obj null, and null is returned.
        if (type == ESkillType.Exp || type == ESkillType.HP || type == ESkillType.Exp2
            || type == ESkillType.HP2 || type == ESkillType.SkillObj || type == ESkillType.ChestObj)
        {
            obj = handleExpAndHp(type);
        }
        else if (type == ESkillType.Change_Radial)
        {

            // The enum's integer value is used as the index into m_SkillList, so entry (int)type
            // must hold this skill's resource path.
            string name = Singleton<SkillManager>.Instance.m_SkillList[(int)type].path;
            obj = GetObjectByName(name);
        }

        if (obj != null)
            obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// The as cast gives null when the clone is not a GameObject.
    /// </summary>
    private GameObject createGameObject(UnityEngine.Object obj)
    {
        return (GameObject.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject);
    }
    private GameObject handleExpAndHp(ESkillType type)
    {
        GameObject obj = null;
        string sEnumName = type.ToString();
        lock (_lock)
        {
            // A hit here needs an entry keyed by the enum's name, such as "HP". Only
            // GetObjectByName adds entries, so this happens only if that exact string was
            // requested there as a path; otherwise the prefab comes straight from GameValues and
            // is not cached.
            if (m_NameObjectList.ContainsKey(sEnumName))
            {
                obj = createGameObject(m_NameObjectList[sEnumName]);
            }
            else
            {

                if (type == ESkillType.HP)
                {
                    obj = getHpObj();
                }
                else if (type == ESkillType.HP2)
                {
                    obj = getHp2Obj();
                }

                else if (type == ESkillType.Exp)
                {
                    obj = getExpObj();
                }
                else if (type == ESkillType.Exp2)
                {
                    obj = getExp2Obj();
                }
                else if (type == ESkillType.SkillObj)
                {
                    obj = getSkillObj();
                }
                else if (type == ESkillType.ChestObj)
                {
                    obj = getChestObj();
                }
            }
          }
        return obj;
    }

    /// <summary>
    /// Each of these six helpers clones one GameValues prefab at the origin, and they differ only
    /// in the field they read.
    /// </summary>
    private GameObject getExpObj()
    {
        return (GameObject.Instantiate(Singleton<GameValues>.Instance.ExpObj, Vector3.zero, Quaternion.identity) as GameObject);
    }
    private GameObject getHpObj()
    {
        return (GameObject.Instantiate(Singleton<GameValues>.Instance.HPObj, Vector3.zero, Quaternion.identity) as GameObject);
    }
    private GameObject getExp2Obj()
    {
        return (GameObject.Instantiate(Singleton<GameValues>.Instance.Exp2Obj, Vector3.zero, Quaternion.identity) as GameObject);
    }
    private GameObject getHp2Obj()
    {
        return (GameObject.Instantiate(Singleton<GameValues>.Instance.HP2Obj, Vector3.zero, Quaternion.identity) as GameObject);
    }
    private GameObject getSkillObj()
    {
        return (GameObject.Instantiate(Singleton<GameValues>.Instance.SkillObj, Vector3.zero, Quaternion.identity) as GameObject);
    }
    private GameObject getChestObj()
    {
        return (GameObject.Instantiate(Singleton<GameValues>.Instance.ChestObj, Vector3.zero, Quaternion.identity) as GameObject);
    }
    private UnityEngine.Object getObjByName(string name)
    {
        // Resources.Load looks the path up under a Resources folder and returns null when nothing
        // matches.
        UnityEngine.Object resPrefab = UnityEngine.Resources.Load(name);
        return resPrefab;
    }
    public GameObject GetObjectByName(string name)
    {
        GameObject obj = null;
        lock (_lock)
        {
            if (show_log)
            {
                Debugger.Log("*&&&* " + " getobjectbyname name " + name);
            }
            if (m_NameObjectList.ContainsKey(name))
            {
                // Ticks are 100 ns each, so dividing by 10 gives microseconds; for example, 25,000
                // ticks apart logs 2500.
                long time1 = System.DateTime.Now.Ticks / 10;
                obj = createGameObject(m_NameObjectList[name]);
                long time2 = System.DateTime.Now.Ticks / 10;

            
                if (show_log)
                {
                    Debugger.Log("load cache Use time  = " + (time2 - time1));
                }
            }
            else
            {
                if (show_log)
                {
                    Debugger.Log("*&&&* " + " getobjectbyname name " + name + " not found and create ");
                }
                long time1 = System.DateTime.Now.Ticks / 10;
                // Loading is timed apart from instantiation, so the log separates load cost from
                // clone cost.
                UnityEngine.Object prefab = getObjByName(name);
                long time2 = System.DateTime.Now.Ticks / 10;
                obj = createGameObject(prefab);
                long time3 = System.DateTime.Now.Ticks / 10;

                if (show_log)
                {
                    Debugger.Log("load file getObjByName Use time  = " + (time2 - time1) + " createGameObject use time = " + (time3 - time2));
                }

                // Add is reached only after createGameObject returns without throwing, and later
                // requests for this path then take the cache branch above. ContainsKey under the
                // lock keeps Add from meeting a duplicate key.
                m_NameObjectList.Add(name, prefab);
            }
        }
        if (obj != null)
            obj.SetActive(true);
        return obj;
    }
    public bool ReleaseObject(GameObject obj)
    {
        // Destroy removes the object at the end of the current frame. Nothing goes back into the
        // cache, and true is returned for any obj.
        GameObject.Destroy(obj);
        return true;
    }
    public void clear()
    {
        lock (_lock)
        {
            if (show_log)
            {
                Debugger.Log("*&&&*  clear ");
            }
            m_NameObjectList.GetEnumerator().Dispose();
            // Drops every cached prefab reference, so later GetObjectByName calls load from
            // Resources again.
            m_NameObjectList.Clear();
        }
    }
}
