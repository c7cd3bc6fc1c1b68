/*
 * Shows a scrolling promotion card for another game, filled from inner-card JSON supplied by
 * DeviceHelper. Refresh stores the data, sets the title texts and starts a coroutine that loads
 * the icon from a local file path. Every frame, Update moves the listed labels upward until one
 * crosses the top limit. That label is then moved back to the reset height, and all movement
 * pauses for the stay time. Clicking the card hands the stored data back to DeviceHelper.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoreGameComponent : MonoBehaviour
{
    /// <summary>
    /// Must match the StopStay method name exactly, because Invoke and CancelInvoke look the method
    /// up by this string.
    /// </summary>
    private const string STOP_STAY_METHOD_NAME = "StopStay";

    [Tooltip("Icon")]
    [SerializeField]
    private UITexture _icon;

    [Tooltip("元素列表")]
    [SerializeField]
    private List<Transform> _lableList;

    [Tooltip("移动速度")]
    [SerializeField]
    private float _speed;

    [Tooltip("上边界Y坐标")]
    [SerializeField]
    private float _topLimitY;

    [Tooltip("重置Y坐标")]
    [SerializeField]
    private float _resetPosY;

    [Tooltip("停留时间")]
    [SerializeField]
    private float _stayTime;

    [Tooltip("标题")]
    [SerializeField]
    private UILabel _title;

    [Tooltip("副标题")]
    [SerializeField]
    private UILabel _subTitle;

    /// <summary>
    /// When true, Update skips all movement; it is cleared only by the delayed StopStay call.
    /// </summary>
    private bool isStay;

    private innerPushGameData _innerPushData;

    private IEnumerator _coroutine;

    private void Start()
    {
        // Runs when the object first becomes active, so the card refreshes from the device data
        // even if a caller has already called Refresh.
        Refresh(JsonMapper.ToObject<innerPushGameData>(DeviceHelper.getResultInnerCardData()));
    }

    public void OnClick()
    {
        if (_innerPushData != null)
        {
            DeviceHelper.clickResultInnerCard(_innerPushData.getJsonString());
        }
    }

    public void Refresh(innerPushGameData innerPushGameData_)
    {
        _innerPushData = innerPushGameData_;
        _coroutine = loadImage(_icon, _innerPushData.icon_image_path);
        StartCoroutine(_coroutine);
        _title.text = _innerPushData.title;
        _subTitle.text = _innerPushData.subtitle;
    }

    private void Update()
    {
        if (isStay)
        {
            return;
        }

        // Distance for this frame, so speed is in units per second; for example, a speed of 50 at
        // a deltaTime of 0.02 moves each label 1 unit.
        float posY = Time.deltaTime * _speed;

        for (int i = 0; i < _lableList.Count; i++)
        {
            Transform item = _lableList[i];
            // Translate with three floats moves in the item's own local space.
            item.Translate(0, posY, 0);

            if (item.localPosition.y >= _topLimitY)
            {
                Vector3 temPos = item.localPosition;
                temPos.y = _resetPosY;
                item.localPosition = temPos;

                // Cancelling first keeps only one pending StopStay, so each wrap restarts the full
                // stay time; other items in the same loop still move this frame.
                CancelInvoke(STOP_STAY_METHOD_NAME);
                isStay = true;
                Invoke(STOP_STAY_METHOD_NAME, _stayTime);
            }
        }
    }

    private void StopStay()
    {
        isStay = false;
    }

    private IEnumerator loadImage(UITexture ui_texture, string imagePath)
    {
        // The file scheme makes WWW read a local file instead of a network resource.
        WWW www = new WWW("file://" + imagePath);
        yield return www;
        // The texture is assigned only when the load reports no error; otherwise the icon keeps
        // its previous texture.
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            ui_texture.mainTexture = www.texture;
        }
    }
}
