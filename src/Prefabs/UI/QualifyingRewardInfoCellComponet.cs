using UnityEngine;
namespace Prefabs.UI
{
	/// <summary>
	/// Carries no behaviour; the reward cells are filled by QualifyingItem.
	/// </summary>
	public class QualifyingRewardInfoCellComponet : MonoBehaviour {

		// Use this for initialization
		void Start () {
		}
		// Update is called once per frame
		void Update () {
		}
	}
	
}
