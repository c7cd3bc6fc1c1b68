/*
 * Caches assets loaded with Resources.Load in two dictionaries, one keyed by skill type and one by
 * path, so each key is loaded at most once per dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourcesManager : Singleton<ResourcesManager>
{
    private Dictionary<ESkillType, Object> m_list = new Dictionary<ESkillType, Object>();
    private Dictionary<string, GameObject> m_stringList = new Dictionary<string, GameObject>();

    public Object getObject(ESkillType type)
    {
        if(m_list.ContainsKey(type))
        {
            return m_list[type];
        }

        // The skill's path comes from SkillManager's list indexed by the enum value, so the list
        // order must match ESkillType.
        string path = Singleton<SkillManager>.Instance.m_SkillList[(int)type].path;
        Object obj = Resources.Load(path);
        // A failed load is cached as null too, and later calls return that null without retrying.
        m_list.Add(type, obj);
        return obj;
    }

    public GameObject getObject(string path)
    {
        if (m_stringList.ContainsKey(path))
        {
            return m_stringList[path];
        }

        // An asset that is not a GameObject also yields null here. This cache is separate from
        // m_list, so the same path may be loaded once in each dictionary.
        GameObject obj = Resources.Load(path) as GameObject;
        m_stringList.Add(path, obj);
        return obj;
    }
}
