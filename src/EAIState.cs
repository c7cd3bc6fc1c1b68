/// <summary>
/// ePatrol is the only member and also the default value 0.
/// </summary>
public enum EAIState
{
    ePatrol = 0,
}
