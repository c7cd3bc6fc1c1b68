/*
 * Answers whether a screen point lies over UI by raycasting a PointerEventData placed at that
 * point and returning true on any hit. A single eagerly created instance serves all callers. One
 * overload checks only a given canvas; the other two raycast through every raycaster of
 * EventSystem.current, at the mouse or at given coordinates.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;  
using UnityEngine.EventSystems;

public class IPointerOverUI
{
    private static IPointerOverUI instance = new IPointerOverUI();
    public static IPointerOverUI Instance
    {
        get
        {
            return instance;
        }
    }
    public bool IsPointerOverUIObject(Canvas canvas, Vector2 screenPosition)
    {
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.position = screenPosition;
        // The canvas overload needs a GraphicRaycaster on the canvas's own GameObject, and it hits
        // only that canvas's graphics.
        GraphicRaycaster gr = canvas.gameObject.GetComponent<GraphicRaycaster>();
        List<RaycastResult> results = new List<RaycastResult>();
        gr.Raycast(data, results);
        return results.Count > 0;
    }
    public bool IsPointerOverUIObject()
    {
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(data, results);
        return results.Count > 0;
    }
    public bool IsPointerOverUIObject(float x,float y)
    {
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.position = new Vector2(x, y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(data, results);
        return results.Count > 0;
    }
}
