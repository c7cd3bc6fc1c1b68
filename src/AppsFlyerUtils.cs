using UnityEngine;

/// <summary>
/// Holds event-name constants for attribution reporting.
/// </summary>
public class AppsFlyerUtils{

    /// <summary>
    /// event enum.
    /// </summary>
    public class AppsFlyerEventEnum
    {
        /// <summary>
        /// advertisement
        /// </summary>
        public static string AF_Advertisement = "af_advertisement";
    }
}
