/// <summary>
/// Tags of scene objects, as set on the prefabs.
/// </summary>
public static class SceneTag
{
    public const string str_Player = "Player";
    public const string str_Wall = "Wall";
    public const string str_Walls = "Walls";
}
