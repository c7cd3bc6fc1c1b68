/*
 * Base component with an empty virtual onRankingUpdate for subclasses to override.
 */
using UnityEngine;

public class BaseRanking : MonoBehaviour {
	
	public virtual void onRankingUpdate(){}
}
