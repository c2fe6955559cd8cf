namespace ZenmeNia
{
    using UnityEngine;

    /// <summary>
    /// The framework's random numbers, from the engine's generator.
    /// </summary>
    public static class CCRandom
    {
        /// <summary>A whole number from min up to, not including, max.</summary>
        public static int Range(int min, int max)
        {
            return Random.Range(min, max);
        }
    }
}
