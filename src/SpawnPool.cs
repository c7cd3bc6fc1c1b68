using UnityEngine;

public class SpawnPool : MonoBehaviour {

	/// <summary>
	/// This hides the inherited Object.name, so reset changes this field, not the object's name.
	/// </summary>
	public string name;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void reset (string _name)
	{
		name = _name;
	}
}
