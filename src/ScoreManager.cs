/*
 * Holds Text references for the current and best score, plus onStart and setScore entry points.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 分数管理器
/// </summary>
public class ScoreManager : Singleton<ScoreManager>
{
	public Text currentScore;
    public Text bestScore;

    public void onStart()
    {
        
    }

    public void setScore(int score)
    {
        
    }
}
