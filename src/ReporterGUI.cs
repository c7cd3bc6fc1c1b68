/*
 * Forwards each OnGUI pass to the same GameObject's Reporter for drawing.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{

    private Reporter reporter;

    void Awake()
    {
        reporter = this.gameObject.GetComponent<Reporter>();
    }

    void OnGUI()
    {
        reporter.OnGUIDraw();
    }
}
