/*
 * Attaches pooled visual effects to a character for events such as pickups, hits, level-ups and
 * monster spawns or deaths, and plays an AudioManager sound for the pickups. Each handler takes a
 * fresh object from ObjectPool by path, parents it, then resets its local position, rotation and
 * scale so it sits at the parent's origin. LevelUp instead keeps one object that EffectInit
 * creates on first use and keeps across scene loads, and replays it by toggling its active state.
 */
using UnityEngine;

public class PlayerEffect : Singleton<PlayerEffect> {
    /// <summary>
    /// Holds the one level-up effect; null until the first LevelUp call runs EffectInit.
    /// </summary>
    GameObject levelupObj;
    bool islevelupInit = false;
    public void EffectInit()
    {
        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/shengji");
        levelupObj = obj;
        levelupObj.SetActive(false);
        // Keeps the object alive across scene loads so later LevelUp calls reuse it instead of
        // taking another from the pool.
        GameObject.DontDestroyOnLoad(levelupObj);
    }
    public void EatHP(Transform player)
    {
        if (player == null)
        {
            return;
        }
        Singleton<AudioManager>.Instance.playSound("hp",player, 0.5F);
        // Requires a PlayerEvent with a body controller and EffectMask; if PlayerEvent is missing,
        // GetComponent returns null and this line throws.
        Transform tmp = player.GetComponent<PlayerEvent>().m_bodyctrl.EffectMask.transform;
        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/jiaxue");
        // Parenting before the resets makes the local values relative to the mask, so the effect
        // sits on and follows the body.
        obj.transform.parent = tmp;
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
    }
    public void EatExp(Transform player)
    {
        if (player == null)
        {
            return;
        }
        Singleton<AudioManager>.Instance.playSound("exp", player, 0.5F);
        Transform tmp = player.GetComponent<PlayerEvent>().m_bodyctrl.EffectMask.transform;
        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/jingyan");
        obj.transform.parent = tmp;
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
    }
    public void LevelUp(Transform player)
    {
        if (player == null)
        {
            return;
        }
        // Only ePlayer characters get the shake and level-up effect; others return before any
        // work.
        if (player.GetComponent<PlayerEvent>().playerType != EPlayerType.ePlayer)
        {
            return;
        }
        Singleton<GameValues>.Instance.cameraShakeAni.Play("CamShake");
        // Later calls reuse the object as it is, keeping the parent from the first call; going
        // inactive then active restarts it.
        if (levelupObj!=null)
        {
            levelupObj.SetActive(false);
            levelupObj.SetActive(true);
            return;
        }
        // First call only: create the object, attach it under this player's mask, then show it.
        EffectInit();
        Transform tmp = player.GetComponent<PlayerEvent>().m_bodyctrl.EffectMask.transform;
        levelupObj.transform.parent = tmp;
        levelupObj.transform.localPosition = new Vector3(0, 0, 0);
        levelupObj.transform.localRotation = Quaternion.identity;
        levelupObj.transform.localScale = Vector3.one;
        levelupObj.SetActive(true);
    }
    public void Hitted(Transform player)
    {
        if (player == null)
        {
            return;
        }
        Transform tmp = player.GetComponent<PlayerEvent>().m_bodyctrl.EffectMask.transform;
        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/shouji");
        obj.transform.parent = tmp;
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
    }
    public void Vampire(Transform player)
    {
        EatHP(player);
    }
    public void EatSkill(Transform player)
    {
        if (player == null)
        {
            return;
        }
        // Uses the same "exp" sound as EatExp; only the pooled effect differs.
        Singleton<AudioManager>.Instance.playSound("exp", player, 0.5F);
        Transform tmp = player.GetComponent<PlayerEvent>().m_bodyctrl.EffectMask.transform;
        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/jineng");
        obj.transform.parent = tmp;
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
    }
    public void monsterAppear(Transform player)
    {
        if (player == null)
        {
            return;
        }
        GameObject obj = (GameObject)Singleton<ObjectPool>.Instance.GetObjectByName("Effect/monster_appear");
        // Monster effects go directly under the given transform rather than an EffectMask, so any
        // transform works.
        obj.transform.parent = player;
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
    }
    public void monsterDead(Transform player)
    {
        if (player == null)
        {
            return;
        }
        GameObject obj = (GameObject)Singleton<ObjectPool>.Instance.GetObjectByName("Effect/jianglijingyan");
        obj.transform.parent = player;
        // Placed two units up on the parent's local Y, where the other effects sit at the origin.
        obj.transform.localPosition = new Vector3(0, 2, 0);
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
    }
}
