/*
 * Binds the on-screen move and aim joysticks to shared input state in GameValues. Update keeps
 * looking until GameValues holds each joystick object, then sets its touch-area offset and
 * subscribes once. Move presses write currentJoyMovingOffset and raise On_JoystickMove. Aim
 * presses write currentArrowJoyMovingOffset, and releasing the aim stick clears its started flag
 * and raises On_JoystickMoveEnd. moveOffsetDir is cleared at the end of each Update, so a move
 * press keeps it true only until this component's next Update.
 */
using UnityEngine;
using System;

public class KeyboardController : MonoBehaviour {

    public static event Action<MovingJoystick> On_ButtonDown;
    public static event Action<MovingJoystick> On_ButtonPress;
    public static event Action<MovingJoystick> On_ButtonUp;
    public static event Action<MovingJoystick> On_JoystickMoveStart;
    public static event Action<MovingJoystick> On_JoystickMove;
    public static event Action<MovingJoystick> On_JoystickMoveEnd;
    private int up = 1;
    private int down = 2;
    private int left = 4;
    private int right = 8;
    private int lastKeyValue = 0;
    private int keyValue = 0;
    private float speed = 2;
    private Vector2 offsetMove = Vector2.zero;
    private static bool isStartMove;
	private MovingJoystick mMovingJoystick = null;
	private MovingJoystick mArrowJoystick = null;

	/// <summary>
	/// Because this is a const false, CallArrowFunc always takes the plain branch and copies the
	/// stick offset unchanged.
	/// </summary>
	public const bool useAutoArrow = false;
    public static float autoArrowDistance = 6.0f;

    void Awake()
    {
        
    }

    public static Vector2 GetAutoArrowOffset(Vector2 vec)
    {
        return vec;
    }

    void CallArrowFunc(Vector2 vec)
    {
        if (useAutoArrow)
        {
            if (On_JoystickMove != null)
                On_JoystickMove(this.mArrowJoystick);
            Vector2 finalVec = GetAutoArrowOffset(vec);
            Singleton<GameValues>.Instance.currentArrowJoyMovingOffset = finalVec;
            Singleton<GameValues>.Instance.currentArrowJoyMovingStarted = true;
        }
        else
        {
            Singleton<GameValues>.Instance.currentArrowJoyMovingOffset = vec;
            Singleton<GameValues>.Instance.currentArrowJoyMovingStarted = true;
        }
    }

    /// <summary>
    /// The aim stick was released: aiming stops and On_JoystickMoveEnd listeners are told.
    /// </summary>
    void CallOnJoystickMoveEnd()
    {
        Singleton<GameValues>.Instance.currentArrowJoyMovingStarted = false;
        if (On_JoystickMoveEnd != null)
            On_JoystickMoveEnd(this.mArrowJoystick);
    }

    void Update()
    {
        //移动摇杆控制

        if (this.mMovingJoystick == null)
        {
            // The joystick objects may not exist yet, so the lookup repeats every frame. The null
            // checks make sure each handler is added only once.
            GameObject moveJoyObj = Singleton<GameValues>.Instance.moveJoy;
            if (moveJoyObj != null)
            {
                this.mMovingJoystick = moveJoyObj.GetComponent<MovingJoystick>();
                this.mMovingJoystick.settingJoyTouchAreaOffset(new Vector2(Singleton<GameValues>.Instance.padWidth, Singleton<GameValues>.Instance.padHeight));
                this.mMovingJoystick.On_ButtonPress += this.SetMoveOffset;
            }
        }

		if (this.mArrowJoystick == null)
		{
			GameObject arrowJoyObj = Singleton<GameValues>.Instance.arrowJoy;
			if (arrowJoyObj != null)
			{
				this.mArrowJoystick = arrowJoyObj.GetComponent<MovingJoystick>();
				this.mArrowJoystick.settingJoyTouchAreaOffset(new Vector2(Singleton<GameValues>.Instance.padWidth, Singleton<GameValues>.Instance.padHeight));
				this.mArrowJoystick.setRegion(true);
				this.mArrowJoystick.On_ButtonPress += this.CallArrowFunc;
				this.mArrowJoystick.On_ButtonUp += CallOnJoystickMoveEnd;
			}
		}

		Singleton<GameValues>.Instance.moveOffsetDir = false;
    }

    private void SetMoveOffset(Vector2 pos)
    {
        Singleton<GameValues>.Instance.currentJoyMovingOffset = pos;
        Singleton<GameValues>.Instance.currentJoyMovingStarted = true;
        //通知设置偏移量，使得血条设置偏移以及EvranController.CS的血条偏移设定
        Singleton<GameValues>.Instance.moveOffsetDir = true;
        //默认停止自动弹动箭头
        Singleton<GameValues>.Instance.autoArrowDir = false;
        // Listeners get the move joystick here, while CallArrowFunc and CallOnJoystickMoveEnd pass
        // the aim joystick.
        if (On_JoystickMove != null)
            On_JoystickMove(mMovingJoystick);
    }

    /// <summary>
    /// keyNum uses the same values as the up, down, left and right fields. 1, 2, 4 and 8 move the
    /// player one current-speed step along world +z, −z, −x or +x. Any other value, including
    /// combined bits such as 5, does nothing.
    /// </summary>
    private void MoveButtonClick(int keyNum)
    {
        PlayerEvent player = Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>();
        switch (keyNum)
        {
            case 1:
                Singleton<GameValues>.Instance.player.transform.Translate(new Vector3(0,0,player.getCurrentSpeed()), Space.World);
                break;
            case 2:
                Singleton<GameValues>.Instance.player.transform.Translate(new Vector3(0,0, -player.getCurrentSpeed()), Space.World);
                break;
            case 4:
                Singleton<GameValues>.Instance.player.transform.Translate(new Vector3(-player.getCurrentSpeed(),0, 0), Space.World);
                break;
            case 8:
                Singleton<GameValues>.Instance.player.transform.Translate(new Vector3(player.getCurrentSpeed(),0, 0), Space.World);
                break;
        }
    }


}
