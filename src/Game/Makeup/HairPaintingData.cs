/*
 * Holds a serializable hue, an index, a hue-replace flag and two Vector3 adjustment values with
 * defaults.
 */
using UnityEngine;

namespace Game.Makeup
{
    [System.Serializable]
    public class HairPaintingData
    {
        public float hue ;
        public int index;
        public bool replaceHue = true;
        public Vector3 saturationFix = new Vector3(0, 1, 0.1f);
        public Vector3 lightFix = new Vector3(2, 0.5f, 3);
    }
}
