/*
 * Holds three colours named for sky, equator and ground.
 */
using UnityEngine;

public class MapData
{
    public Color SkyColor;
    public Color EquatorColor;
    public Color GroundColor;
}
