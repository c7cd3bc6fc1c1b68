/*
 * Singleton exposing one shared BattleData reference, never assigned here.
 */
using UnityEngine;

public class DataPool : Singleton<DataPool> {
    public BattleData battleData;
}
