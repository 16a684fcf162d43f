using UnityEngine;

namespace Media
{
    public static class TransformExtensions
    {
        /// <summary>
        /// The transform as the RectTransform that a UI object has.
        /// </summary>
        public static RectTransform rectTransform(this Transform transform)
        {
            return transform as RectTransform;
        }
    }
}
