using UnityEngine;

/// <summary>
/// IOS native utils.
/// </summary>
public class IOSNativeUtils
{
    /// <summary>
    /// Empty placeholder type.
    /// </summary>
    public IOSNativeUtils()
    {

    }
}
