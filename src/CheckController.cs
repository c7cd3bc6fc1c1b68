/*
 * Calls check() on this object's PlayerEvent, ArrowEvent, SkillController and HPController, then
 * on the AI and monster controllers only if they exist, and last on the EatController found here
 * or in a child.
 */
using UnityEngine;

public class CheckController : MonoBehaviour
{
    public void check()
    {

		gameObject.GetComponent<PlayerEvent> ().check ();
		gameObject.GetComponent<ArrowEvent> ().check ();
		gameObject.GetComponent<SkillController> ().check ();
		gameObject.GetComponent<HPController> ().check ();

		AIController aiCtrl = gameObject.GetComponent<AIController>();
		if(aiCtrl)
			aiCtrl.check();

		MonsterController m_ctrl = gameObject.GetComponent<MonsterController>();
		if(m_ctrl)
			m_ctrl.check();

		gameObject.GetComponentInChildren<EatController>().check();


    }
}
