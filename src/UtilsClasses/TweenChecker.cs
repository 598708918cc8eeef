/*
 * Cancels LeanTween tweens on a GameObject or RectTransform, and only while some are running. The
 * choice uses the compile-time type T, so any other T, including object holding a GameObject, does
 * nothing.
 */
using UnityEngine;

namespace UtilsClasses
{
    public class TweenChecker
    {
        public static void CancelRunningTweens<T>(T obj) where T : class 
        {
            if (typeof(T) == typeof(GameObject))
            {
                GameObject gameObject = obj as GameObject;
                if(LeanTween.isTweening(gameObject))LeanTween.cancel(gameObject);
            }
            else if (typeof(T) == typeof(RectTransform))
            {
                RectTransform rectTransform = obj as RectTransform;
                if (LeanTween.isTweening(rectTransform)) LeanTween.cancel(rectTransform);
            }
        }
    }
}
