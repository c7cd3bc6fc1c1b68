/// <summary>
/// Host objects of CoroutineManager, one for each kind of background work.
/// </summary>
public enum CoroutineManagerType
{
    AUDIO,
    FEEDBACK,
}
