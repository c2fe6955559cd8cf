namespace ZenmeNia
{
    using UnityEngine;

    /// <summary>
    /// The framework's debug log.
    /// </summary>
    public static class CCDebug
    {
        public static void Log(object message)
        {
            Debug.Log(message);
        }
    }
}
