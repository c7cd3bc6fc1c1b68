/*
 * Data classes for the server's game-over gift box reply: GameOverGiftBoxData wraps a GiftBoxData
 * payload of coin and diamond amounts, limits, totals, watch count, claim state and countdown.
 */
using UnityEngine;
using LitJson;

public class GameOverGiftBoxData:ServerDataBaseContent {
	public GiftBoxData data;
}

public class GiftBoxData{
	public int coin;
	public int coinLimit;
	public int coinRewardNum;
	public int diamond;
	public int diamondLimit;
	public int diamondRewardNum;
	public int coinTotal;
	public int diamondTotal;
	public int id;
	public long created;
	public long modified;
	/// <summary>
	/// 0 为没有领取。1为已领取
	/// </summary>
	public int reward;
	public int userId;
	public int watchNum;
	/// <summary>
	/// 倒计时秒钟。
	/// </summary>
	public int boxTime;
}
