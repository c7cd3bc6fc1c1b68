/*
 * Contract exposing an item's active flag and its Unity GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public interface ILayerOutItem
{
    bool IsActive();
    GameObject getGameObject();
}
