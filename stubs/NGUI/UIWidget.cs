// Stand-in for the NGUI kit: widgets (UIWidget, UILabel, UISprite, UITexture) that hold what is set on them; no drawing.
using System;
using System.Text;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public virtual int width { get { return mWidth; } set { mWidth = Math.Max(2, value); } }
    public virtual int height { get { return mHeight; } set { mHeight = Math.Max(2, value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    /// <summary>
    /// Does nothing here; NGUI's UIWidget rounds the widget's local position to whole pixels.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ResizeFreely, ResizeHeight }

    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

    public string text { get { return mText; } set { mText = value ?? ""; Resize(); } }
    public int fontSize { get { return mFontSize; } set { mFontSize = Math.Max(1, value); Resize(); } }
    public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; Resize(); } }

    // No font here: a wide (CJK) character takes fontSize units, any other half of it; markup tags take none.
    float CharWidth(char c) => c >= '\u2E80' ? mFontSize : mFontSize * 0.5f;

    /// <summary>
    /// Only color tags of 6 or 8 hex digits, [-] and the b, i and u pairs count as markup here;
    /// other NGUI tags such as [s] or [url=...] are measured as text.
    /// </summary>
    static int TagLength(string s, int i)
    {
        if (s[i] != '[') return 0;
        int end = s.IndexOf(']', i);
        if (end < 0 || end - i > 9) return 0;
        string tag = s.Substring(i + 1, end - i - 1);
        if (tag == "-" || tag == "b" || tag == "/b" || tag == "i" || tag == "/i" || tag == "u" || tag == "/u") return end - i + 1;
        foreach (char c in tag) if (!Uri.IsHexDigit(c)) return 0;
        return tag.Length == 6 || tag.Length == 8 ? end - i + 1 : 0;
    }

    float LineWidth(string s)
    {
        float w = 0f, max = 0f;
        for (int i = 0; i < s.Length; i++)
        {
            int tag = TagLength(s, i);
            if (tag > 0) { i += tag - 1; continue; }
            if (s[i] == '\n') { max = Math.Max(max, w); w = 0f; continue; }
            w += CharWidth(s[i]);
        }
        return Math.Max(max, w);
    }

    void Resize()
    {
        if (mOverflow == Overflow.ResizeFreely)
        {
            mWidth = Math.Max(2, (int)Math.Ceiling(LineWidth(mText)));
            mHeight = Math.Max(2, mFontSize * (mText.Split('\n').Length));
        }
        else if (mOverflow == Overflow.ResizeHeight)
        {
            Wrap(mText, out _, int.MaxValue, out int lines);
            mHeight = Math.Max(2, lines * mFontSize);
        }
    }

    // Fits text into the label's width, line by line, up to the given height; false when it doesn't all fit.
    public bool Wrap(string text, out string finalText, int height) => Wrap(text, out finalText, height, out _);

    bool Wrap(string text, out string finalText, int height, out int lines)
    {
        text = text ?? "";
        int maxLines = Math.Max(1, height / Math.Max(1, mFontSize));
        var sb = new StringBuilder();
        lines = 1;
        float w = 0f;
        for (int i = 0; i < text.Length; i++)
        {
            int tag = TagLength(text, i);
            if (tag > 0) { sb.Append(text, i, tag); i += tag - 1; continue; }
            char c = text[i];
            float cw = c == '\n' ? 0f : CharWidth(c);
            if (c == '\n' || (w + cw > mWidth && w > 0f))
            {
                if (lines >= maxLines) { finalText = sb.ToString(); return false; }
                lines++;
                w = 0f;
                sb.Append('\n');
                if (c == '\n') continue;
            }
            sb.Append(c);
            w += cw;
        }
        finalText = sb.ToString();
        return true;
    }
}

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName = "";
    [SerializeField] float mFillAmount = 1f;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

    public override void MakePixelPerfect()
    {
        if (mTexture == null) return;
        width = mTexture.width;
        height = mTexture.height;
    }
}
