/*
 * Drives a floating health bar that follows a game object. LateUpdate projects the owner's
 * position through the main camera and then the UI camera. ShowSlider updates the fill, starts a
 * trailing damage bar on loss, and rescales the bar to the maximum with one divider line per cell.
 * ShowBlueSlider maintains a second bar, with its own dividers, sized to another value. Init
 * supplies the cell size, reference maximum and base scale; when the owner is gone or inactive,
 * the slider hands itself to HpSliderManager._Hide.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class HpSlider : MonoBehaviour
{
    public UIWidget Panel_Blood;
    public UILabel Label_Name;
    public UITexture Texture_Fg;
    public UITexture Texture_Bg;
    public UITexture Texture_Bg1;
    public UIWidget Panel_blue_blood;
    public UITexture Texture_blue_fg;
    public UITexture Texture_blue_bg;
    public UISprite Sprite_Wifi;

    private GameObject m_Owner;
    private bool m_bShow = false;

    /// <summary>
    /// Defaults that Init overwrites; m_fYOffset is replaced by each ShowSlider call.
    /// </summary>
    private float m_fYOffset = 1.0f;
    private float m_fValuePerCell = 25.0f;
    private float m_fOriginMaxValue = 125.0f;
    private float m_fOriginScale = 1.0f;

    /// <summary>
    /// Divider lines of the health bar; there is always one fewer line than cells.
    /// </summary>
    private List<UITexture> m_Lines = new List<UITexture>();

    private float m_fCurrentBlood;
    /// <summary>
    /// 0 = not yet set, 1 = shown, -1 = hidden; Panel_Blood is toggled only when this state
    /// changes.
    /// </summary>
    private int m_SliderActiveState = 0;	// Is reserved for increasing performance

    // ---------------------------
    private List<UITexture> mBlueLines = new List<UITexture>();
	float hpScaleValue = 1.5f;	// 现在需求：只要血条长度变长，ok，给个一致的数值
    float fOriginBlueScale = 1f;
    float fOriginalBlueScale = -1;
    /// <summary>
    /// -1 forces the first SetSliderMaxValue call to build the bar.
    /// </summary>
    float m_prevMaxValue = -1;

    /// <summary>
    /// Last value drawn by ShowBlueSlider; it decides whether blue lines are rebuilt and also
    /// shifts the red bar in SetSliderMaxValue.
    /// </summary>
    private float fCurrentBlueHP;
    // ----------------------

    void Awake()
    {

    }

    void Start()
    {

    }

    void LateUpdate()
    {
        if (m_bShow)
        {
            // Runs in LateUpdate so the bar follows the owner's position after it has moved this
            // frame.
            if (m_Owner != null && m_Owner.activeInHierarchy)
                SetPosition(m_Owner);
            else
                HpSliderManager.Instance._Hide(this);
        }
    }

    /**
    * 设置位置
    **/
    public void SetPosition(GameObject obj)
    {
        if (obj != null)
        {
            Vector3 position = obj.transform.position;
            position.y += m_fYOffset; // Move headup display by 1 unit up on Y axis

            // World to screen with the game camera, then screen to world with the NGUI camera, so
            // the bar lands over the owner in UI space.
            Vector3 screenPosition = Camera.main.WorldToScreenPoint(position);
            // 需要使用UICamera 换算位置
            Camera UICamera = GameValues.Instance.UIRoot.transform.FindChild("Camera").gameObject.GetComponent<Camera>();
            Vector3 uiPosition = UICamera.ScreenToWorldPoint(screenPosition);
            uiPosition.z = 0;
            transform.position = uiPosition;
        }
    }

    public void updateBlueSliderPos()
    {
        float halfWidth = Texture_Fg.width / 2;
        Vector3 oldlocalPosition = Panel_blue_blood.transform.localPosition;

        // Offsets the blue panel from the red one by half the foreground width plus the red
        // panel's x once more.
        Panel_blue_blood.transform.localPosition = Panel_Blood.transform.localPosition + new Vector3(halfWidth + Panel_Blood.transform.localPosition.x, 0, 0);
    }

    /**
    * 显示轻功条
    **/
    public void ShowBlueSlider(GameObject obj, float curValue)
    {
        NGUITools.SetActive(Panel_blue_blood.gameObject, curValue > 0);
        if (curValue > 0)
        {
            // Divides out the red panel's growth from its base scale. Example: value 50, cell 25,
            // unscaled red panel gives 2, and times hpScaleValue 1.5 gives a scale of 3.
            float tempValue = Panel_Blood.transform.localScale.x / m_fOriginScale;
            float tmpScale = curValue / m_fValuePerCell / tempValue;
			Panel_blue_blood.transform.localScale = new Vector3(tmpScale * hpScaleValue, 1, 1);

            Panel_blue_blood.width = Texture_blue_bg.width;

            int count = 0;
            // An exact multiple needs no line at its end: 50 with cell 25 gives 1 line, 60 gives
            // 2.
            if (curValue % m_fValuePerCell == 0)
                count = (int)(curValue / m_fValuePerCell) - 1;
            else
                count = (int)(curValue / m_fValuePerCell);

            // Lines are rebuilt only when the value changes.
            if (fCurrentBlueHP != curValue){

                if (mBlueLines.Count > 0)
                {
                    // dynamic change, clear existing blue lines and de-allocate blue lines
                    for (int i = mBlueLines.Count - 1; i >= 0; i--)
                    {
                        UITexture line = mBlueLines[i];
                        mBlueLines.RemoveAt(i);

                        line.transform.parent = null;
                        UnityEngine.Object.Destroy(line.gameObject);
                    }
                }

                for (int i = 1; i <= count; i++)
                {
                    UITexture line = HpSliderManager.Instance.CreateLine(Texture_blue_fg.transform.gameObject);

                    line.depth = Texture_blue_bg.depth + 1;
                    
                    // Divides by the panel's x scale so each line stays 4 units wide on screen.
                    float scale_width = 4f / line.mainTexture.width / Panel_blue_blood.transform.localScale.x;
                    float scale_height = (float)Texture_blue_bg.mainTexture.height / line.mainTexture.height;
                    line.transform.localScale = new Vector3(scale_width, scale_height, 1);

                    var l_width = line.mainTexture.width * scale_width;
                    // Lines sit 20 units apart before scaling, with the same 1.5 stretch as the
                    // panel.
                    var pos_line = 20f * i / Panel_blue_blood.transform.localScale.x / tempValue;
					line.transform.localPosition = new Vector3(pos_line * hpScaleValue, 0, 1);

                    mBlueLines.Add(line);
                }
            }

            fCurrentBlueHP = curValue;
        }
    }

	public void SetBlueColor(Color c) {
		Texture_blue_bg.color = c;
	}
    
    /// <summary>
    /// Shrinks the pale trailing bar in six steps 0.05 s apart, each closing a sixth of the
    /// remaining gap, and the last step snaps to dst. Example: 100 to 40 gives 90 after the first
    /// step.
    /// </summary>
    IEnumerator slowMinusBlood(float src, float dst, float max) {
		int i = 0;
		while (i < 6) {
			yield return new WaitForSeconds(0.05f);
			src -= (src - dst) / 6f;
			if (i == 5) {
				src = dst;
			}
			Texture_Bg1.transform.localScale = new Vector3(src / max, 1, 1);
			i++;
		}
    }

    /**
     * 显示生命槽
     * obj: 要显示的角色
     * curValue: 当前血量
     * maxValue: 最大血量
     * offsetY: 显示的y偏移值
     **/
    public void ShowSlider(GameObject obj, float curValue, float maxValue, float offsetY, string name)
    {
        m_Owner = obj;
        m_bShow = true;
        m_fYOffset = offsetY;
        Label_Name.text = name;
        
        // Starts only on a drop, and only when the UI root and this object are active, since a
        // coroutine cannot start on an inactive object.
        if (curValue < m_fCurrentBlood && GameLogic.UIRootController.gameObject.activeSelf && gameObject.activeSelf) {
            StartCoroutine(slowMinusBlood(m_fCurrentBlood, curValue, maxValue));
        }
        
        if (m_fCurrentBlood != curValue) {
            m_fCurrentBlood = curValue;
            Texture_Bg.transform.localScale = new Vector3(curValue / maxValue, 1, 1);
            
            // The panel is hidden only for negative values. The XOR is true when the stored state
            // disagrees with curState, so SetActive runs only on a change.
            bool curState = curValue >= 0.0f;
            if ( m_SliderActiveState == 0 || m_SliderActiveState > 0 ^ curState ) {
                m_SliderActiveState = curState ? 1 : -1;
                NGUITools.SetActive(Panel_Blood.gameObject, curState);
            }
        }

        SetSliderMaxValue(maxValue);
    }
    
    /**
     * 设置最大值
     **/
    private void SetSliderMaxValue(float maxValue)
    {
        // Rebuilding is skipped unless the maximum changed.
        if (m_prevMaxValue == maxValue) {
            return;
        }
        m_prevMaxValue = maxValue;
        // Example: max 250, reference 125, base scale 1 gives 2 × 1.5 = 3. Texture_Fg is
        // counter-scaled to 1/3 and widened to 300, so it renders stretched without distortion.
        float scaleFactor = m_fOriginScale * (maxValue / m_fOriginMaxValue) * hpScaleValue;
        Panel_Blood.transform.localScale = new Vector3(scaleFactor, 1, 1);
        Texture_Fg.transform.localScale = new Vector3(1f / scaleFactor, 1, 1);
        Texture_Fg.width = Mathf.CeilToInt(100.0f * scaleFactor);

        // Moves the bar left by half the blue bar's length, measured as 20 units per cell.
        float sliderTotalWidth = Label_Name.transform.localPosition.x - fCurrentBlueHP / m_fValuePerCell * 20 / 2;
        Panel_Blood.transform.localPosition = new Vector3(sliderTotalWidth, Panel_Blood.transform.localPosition.y, Panel_Blood.transform.localPosition.z);

        // 250 with cell 25 gives 10 cells, so 9 lines; lines are added from HpSliderManager or
        // removed from the front until the count matches.
        int cellNum = (int)(maxValue / m_fValuePerCell);

        if (cellNum != m_Lines.Count + 1)
        {
            for (int i = 0, t = cellNum - (m_Lines.Count + 1); i < t; i++)
            {
                UITexture temp = HpSliderManager.Instance.ReuseLine(Texture_Fg.transform.gameObject);
                m_Lines.Add(temp);
            }

            for (int i = 0, t = m_Lines.Count + 1 - cellNum; i < t; i++)
            {
                UITexture temp = m_Lines[0];
                m_Lines.RemoveAt(0);
                temp.transform.parent = null;
                UnityEngine.Object.Destroy(temp.gameObject);
            }
        }

        for (int i = 0, t = m_Lines.Count; i < t; i++)
        {
            UITexture line = m_Lines[i];
            line.depth = Texture_Fg.depth + 1;

            int totalWidth = Texture_Fg.width;
            // Spaces the lines evenly across the width: with width 300 and 10 cells the first line
            // sits at -120.
            float pos = -(float)totalWidth / 2 + (float)totalWidth / cellNum * (i + 1);
            line.transform.localPosition = new Vector3(pos, 0, 1);
            float scale_x = 4f / line.mainTexture.width;
            float scale_y = (float)Texture_Fg.mainTexture.height / (float)line.mainTexture.height;
            line.transform.localScale = new Vector3(scale_x, scale_y, 1);
        }
    }

    /**
     * 隐藏
     **/
    public void HideSlider()
    {
        m_bShow = false;
        m_Owner = null;

        // Destroys the slider's own GameObject, so this instance cannot be reused.
        UnityEngine.Object.Destroy(gameObject);
    }
	
	/// <summary>
	/// Should be called before ShowSlider, since the cell size and reference maximum drive all the
	/// scaling.
	/// </summary>
	public void Init(GameObject obj, float valuePerCell, float originMaxValue, float originScale)
	{
		m_Owner = obj;
        m_fValuePerCell = valuePerCell;
        m_fOriginMaxValue = originMaxValue;
        m_fOriginScale = originScale;
	}
    
    /// <summary>
    /// 显示wifi
    /// </summary>
    public void showWifi(bool show) {
        Sprite_Wifi.gameObject.SetActive(show);
    }
    
    /// <summary>
    /// 主角的颜色
    /// </summary>
    /// <param name="c"></param>
    public void SetColor(Color c) {
        Texture_Bg.color = c;
        // The trailing damage bar uses the same color at 0.3 alpha.
        Texture_Bg1.color = new Color(c.r, c.g, c.b, 0.3f);
    }
}
