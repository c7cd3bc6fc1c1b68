// Button index that TeamTipsSelected hands its callback.
public enum TipsClickIndex
{
    CLICK_CANCEL = 0,
}
