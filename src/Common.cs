/// <summary>
/// Values shared between the game and the ad plug-in.
/// </summary>
public static class Common
{
    /// <summary>
    /// Scenes of the open-screen ad, as AdsManager.showOpenScreenAds takes them.
    /// </summary>
    public static class ADvertiseType
    {
        public const int GAMEOVER = 2;
    }
}
