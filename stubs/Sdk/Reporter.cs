// Stand-in for the in-game log viewer (Reporter): it has no screen to draw on, so it counts its draw calls.
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public int drawCount;

    public void OnGUIDraw() { drawCount++; }
}
