/*
 * Records when a game starts and reports the whole seconds elapsed since then, truncated, so 12.7
 * gives 12.
 */
using UnityEngine;

public class UmengDataManager : Singleton<UmengDataManager>
{

    private float currentTime;

    public void startNewGame()
    {
        currentTime = Time.time;
    }

    public int getCurrentGameTime()
    {
        return (int) (Time.time - currentTime);
    }
}
