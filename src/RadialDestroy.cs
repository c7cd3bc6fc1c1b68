using UnityEngine;

/// <summary>
/// 总结：这是一个在一定时间后销毁游戏物体的类
/// </summary>
public class RadialDestroy : MonoBehaviour {

    public ESkillType type;
    public float destroyTime = 3f;
    public string path = string.Empty;

	// Use this for initialization
	void Start () {
        // Destroys this object destroyTime seconds after Start; des is found by name, so renaming
        // it breaks this.
        Invoke("des", destroyTime);
	}

    /// <summary>
    /// destroyTime秒后删除
    /// </summary>
    private void des()
    {
        Destroy(gameObject);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
