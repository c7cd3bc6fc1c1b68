/*
 * Keeps the camera following the player and widens its field of view in steps when setSniper is
 * called. Start caches the starting field of view, turns the two scale factors into absolute
 * targets, and starts the network manager, which Update then ticks every frame before anything
 * else. After skipping the first game or a missing player, Update places the camera over the
 * player and eases the field of view toward the target for the current state. resetCamera restores
 * the starting view and the step counter.
 */
using UnityEngine;
using System.Collections;

public enum ECameraState : int
{
    None,
    Change2Sniper,
    Change2Sniper2,
}

public class CameraManager : MonoBehaviour
{
    Transform transformPlayer;
    public Camera m_camera;
    ECameraState state = ECameraState.None;

    // 开镜之前的视野
    public float sizeInit;

    // 开镜次数 1,2代表
    int number = 0;
    /// <summary>
    /// Multipliers of the starting field of view; Start makes them absolute, e.g. a start of 60
    /// gives targets of 75 and 90.
    /// </summary>
    float scale1 = 1.25f;
    float scale2 = 1.5f;
    /// <summary>
    /// Degrees per second added while easing toward a target.
    /// </summary>
    float scaleSpeed = 3.0f;
    void Start()
    {
        sizeInit = m_camera.fieldOfView;
        scale1 *= sizeInit;
        scale2 *= sizeInit;
        Singleton<NetManager>.Instance.onStart();
    }

    void Update()
    {

        // Ticked before every early return, so network work continues during the first game and
        // when there is no player.
        Singleton<NetManager>.Instance.onUpdate();

        if (Singleton<GameValues>.Instance.OnNet)
        {
        }
        // 第一次游戏，摄像机不动，位置强制为出生点位置
        if (Singleton<UserDataManager>.Instance.getIsFirstGame())
        {
            return;
        }

        if (GameValues.Instance.player == null)
        { 
            return;
        }

        // A destroyed Unity object tests false here, so the cached transform is fetched again from
        // GameValues.
        if (!transformPlayer)
        {
            transformPlayer = GameValues.Instance.player.transform;
        }

        if (!transformPlayer)
        {
            return;
        }

        // Follows the player on x, keeps the camera's own height, and sits two units behind on z.
        transform.position = new Vector3
        {
            x = transformPlayer.position.x,
            y = transform.position.y,
            z = transformPlayer.position.z - 2f
        };



        // In None the view eases up to scale1 and is clamped there; Change2Sniper has no branch,
        // so the view is left as it is.
        if (state == ECameraState.None)
        {
            if (m_camera.fieldOfView < scale1)
            {
                m_camera.fieldOfView += Time.deltaTime * scaleSpeed;

                if (m_camera.fieldOfView >= scale1)
                {
                    m_camera.fieldOfView = scale1;
                }

            }
        }
        else if (state == ECameraState.Change2Sniper2)
        {
            if (m_camera.fieldOfView < scale2)
            {
                m_camera.fieldOfView += Time.deltaTime * scaleSpeed;

                if (m_camera.fieldOfView >= scale2)
                {
                    m_camera.fieldOfView = scale2;
                }
            }

        }
    }

    /// <summary>
    /// 创建start
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator createStart() 
    {
        yield return null;
        // Waits one frame, then only when no UI is on the stack hides loading, calls stopUpdateWs
        // and opens the start UI.
        var isNull = (UIManager.GetStackTopUIType() == UIType.UI_Null);
        if (isNull)
        {
            UIManager.showLoading(false);
            Singleton<NetManager>.Instance.stopUpdateWs();
            UIManager.CreateUI(UIType.UI_Start);
        }
        yield return null;
    }

    void FixedUpdate()
    {
    }

    public void setSniper()
    {
        // The counter resets only when outside 0..2, so successive calls give 1, 2, then 3
        // (neither branch), then 1 again.
        if (number > 2 || number < 0)
        {
            number = 0;
        }
        number++;

        if (number == 1)
        {
            state = ECameraState.Change2Sniper;
            // The ratio is scale1/sizeInit, i.e. 1.25, so a configured width of 800 becomes 1000;
            // the int cast truncates.
            TempNetData.Instance.width = (int)(GameConfigs.width * (scale1 / sizeInit));
            TempNetData.Instance.height = (int)(GameConfigs.height * (scale1 / sizeInit));
        }
        else if (number == 2)
        {
            state = ECameraState.Change2Sniper2;
            TempNetData.Instance.width = (int)(GameConfigs.width * (scale2 / sizeInit));
            TempNetData.Instance.height = (int)(GameConfigs.height * (scale2 / sizeInit));
        }
    }

    public void resetCamera()
    {
        // Clearing the counter makes the next setSniper land on step 1; Update then eases the view
        // up to scale1 again.
        state = ECameraState.None;
        m_camera.fieldOfView = sizeInit;
        number = 0;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        Debugger.Log("OnApplicationPause");
    }
}
