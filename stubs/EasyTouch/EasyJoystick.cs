// Stand-in for the EasyTouch joystick kit: EasyJoystick, a stick that raises move start / move / move end.
using System;
using System.Collections.Generic;
using UnityEngine;

// Driven by a finger that lands on its half of the screen (Input touches; the right half when MovingJoystick.region is
// set, else the left), or by a caller through Move / Release.
public class EasyJoystick : MonoBehaviour
{
    public static event Action<MovingJoystick> On_JoystickMoveStart, On_JoystickMove, On_JoystickMoveEnd;

    static readonly List<EasyJoystick> s_Sticks = new List<EasyJoystick>();

    public Vector2 speed = Vector2.one;
    public float radius = 100f;
    bool m_Held, m_MovedThisFrame;
    int m_Finger = -1;
    Vector2 m_Origin;

    public EasyJoystick() { lock (s_Sticks) s_Sticks.Add(this); }

    public MovingJoystick Stick => GetComponent<MovingJoystick>() ?? gameObject.AddComponent<MovingJoystick>();

    // Stand-in API for the start and tests: move the stick named `name` (MovingJoystick.joystickName) to `axis`.
    public static bool Move(string name, Vector2 axis)
    {
        EasyJoystick s = Find(name);
        if (s == null) return false;
        s.MoveTo(axis);
        return true;
    }

    public static bool Release(string name)
    {
        EasyJoystick s = Find(name);
        if (s == null || !s.m_Held) return false;
        s.ReleaseStick();
        return true;
    }

    static EasyJoystick Find(string name)
    {
        lock (s_Sticks)
        {
            s_Sticks.RemoveAll(s => s == null);
            return s_Sticks.Find(s => s.gameObject != null && s.isActiveAndEnabled && s.Stick.joystickName == name);
        }
    }

    public void MoveTo(Vector2 axis)
    {
        MovingJoystick m = Stick;
        m.joystickAxis = axis.sqrMagnitude > 1f ? axis / axis.magnitude : axis;
        if (!m_Held)
        {
            m_Held = true;
            On_JoystickMoveStart?.Invoke(m);
        }
        m_MovedThisFrame = true;
        On_JoystickMove?.Invoke(m);
        m.Press();
    }

    public void ReleaseStick()
    {
        MovingJoystick m = Stick;
        m_Held = false;
        m_Finger = -1;
        m.joystickAxis = Vector2.zero;
        On_JoystickMoveEnd?.Invoke(m);
        m.Up();
    }

    void Update()
    {
        bool moved = m_MovedThisFrame;
        m_MovedThisFrame = false;
        if (FollowTouch()) return;
        // A held stick reports its move every frame, as a held finger does.
        if (m_Held && !moved)
        {
            MovingJoystick m = Stick;
            On_JoystickMove?.Invoke(m);
            m.Press();
        }
    }

    bool FollowTouch()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            if (m_Finger < 0 && t.phase == TouchPhase.Began && (t.position.x >= Screen.width / 2f) == Stick.region)
            {
                m_Finger = t.fingerId;
                m_Origin = t.position;
            }
            if (t.fingerId != m_Finger) continue;
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) ReleaseStick();
            else MoveTo((t.position - m_Origin) / radius);
            return true;
        }
        if (m_Finger < 0) return false;
        ReleaseStick();
        return true;
    }

    void OnDisable()
    {
        if (m_Held) ReleaseStick();
    }
}
