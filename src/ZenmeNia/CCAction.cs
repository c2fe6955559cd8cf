using UnityEngine;

namespace ZenmeNia
{
    /// <summary>Tweens on a GameObject, run by LeanTween.</summary>
    public static class CCAction
    {
        /// <summary>Moves the local position to position over time seconds.</summary>
        public static LTDescr MoveLocal(GameObject go, Vector3 position, float time, LeanTweenType easeType)
        {
            return LeanTween.moveLocal(go, position, time).setEase(easeType);
        }

        /// <summary>Moves the local y to y over time seconds.</summary>
        public static LTDescr MoveLocalY(GameObject go, float y, float time, LeanTweenType easeType)
        {
            return LeanTween.moveLocalY(go, y, time).setEase(easeType);
        }

        /// <summary>Scales the local scale to scale over time seconds.</summary>
        public static LTDescr ScaleTo(GameObject go, Vector3 scale, float time)
        {
            return LeanTween.scale(go, scale, time);
        }

        /// <summary>Stops every tween on the object where it is.</summary>
        public static void Stop(GameObject go)
        {
            LeanTween.cancel(go);
        }
    }
}
