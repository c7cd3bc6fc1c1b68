// Stand-in for the EasyTouch joystick kit: MovingJoystick, the stick state that joystick events hand over.
using System;
using UnityEngine;

public class MovingJoystick : MonoBehaviour
{
    public string joystickName;
    public Vector2 joystickAxis;
    public Vector2 touchAreaOffset;
    public bool region;

    public event Action<Vector2> On_ButtonPress;
    public event Action On_ButtonUp;

    public void settingJoyTouchAreaOffset(Vector2 offset) { touchAreaOffset = offset; }
    public void setRegion(bool on) { region = on; }

    internal void Press() { On_ButtonPress?.Invoke(joystickAxis); }
    internal void Up() { On_ButtonUp?.Invoke(); }
}
