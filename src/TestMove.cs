/*
 * Moves the object each frame while A, D, W or S is held, along its local x and z axes at speed
 * units per second.
 */
using UnityEngine;

public class TestMove : MonoBehaviour {
	public float speed = 5.0f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKey(KeyCode.A))
		{
			// Keys add up: holding A with D cancels out, and W with D moves diagonally at about
			// 1.41 times speed.
			transform.Translate(new Vector3(-speed,0,0) * Time.deltaTime); 
		}

		if(Input.GetKey(KeyCode.D))
		{
			transform.Translate(new Vector3(speed,0,0) * Time.deltaTime); 
		}

		if(Input.GetKey(KeyCode.W))
		{
			transform.Translate(new Vector3(0,0,speed) * Time.deltaTime); 
		}

		if(Input.GetKey(KeyCode.S))
		{
			transform.Translate(new Vector3(0,0,-speed) * Time.deltaTime); 
		}
	}
}
