/*
 * Wraps the battle royale gift reply that GameConfigs.BattleRoyaleOver parses from JSON.
 */
using UnityEngine;
using LitJson;

public class BattleRoyaleOverGiftData:ServerDataBaseContent {
	public BattleRoyaleGiftData data;
}
