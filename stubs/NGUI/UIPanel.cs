// Stand-in for the NGUI kit: UIPanel, UIRoot and UIAnchor, holding their settings; no drawing or layout pass.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;
    [SerializeField] Vector2 mClipOffset = Vector2.zero;
    [SerializeField] Vector4 mClipRange = Vector4.zero;

    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
    public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { Flexible }

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    // The virtual height the UI is laid out for.
    public int activeHeight
    {
        get
        {
            // Only Flexible exists in this stub, so the result is always Screen.height clamped to
            // minimumHeight and maximumHeight, unlike NGUI, which also offers constrained styles.
            if (scalingStyle != Scaling.Flexible) return manualHeight;
            int h = Screen.height;
            if (h < minimumHeight) return minimumHeight;
            if (h > maximumHeight) return maximumHeight;
            return h;
        }
    }
}

/// <summary>
/// Holds the offsets only, unlike NGUI's UIAnchor, which moves the object to its anchored position.
/// </summary>
public class UIAnchor : MonoBehaviour
{
    public Vector2 relativeOffset = Vector2.zero;
    public Vector2 pixelOffset = Vector2.zero;
}
