/*
 * Waits invitationTime seconds after the scene starts, then loads the scene named Main.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class EmptyScene:MonoBehaviour{
	public float invitationTime;
	void Start () {
		StartCoroutine (Wait());
	}
	
	IEnumerator Wait()
	{
		yield return new WaitForSeconds (invitationTime);
		SceneManager.LoadScene ("Main");
	}
}
