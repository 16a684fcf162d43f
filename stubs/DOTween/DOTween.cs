// Replacement for DOTween (DG.Tweening), which cannot be had here: DOAnchorPos and the Tweener
// members that the project calls. A hidden component advances the tweens each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        internal RectTransform target;
        internal Vector2 from, to;
        internal float duration, elapsed;
        internal bool killed;

        public bool IsPlaying() { return !killed && elapsed < duration; }
        public void Kill() { killed = true; }

        /// <summary>Moves the target towards the end value; false once finished.</summary>
        internal bool Advance(float dt)
        {
            if (killed || target == null) return false;
            elapsed += dt;
            float t = duration <= 0 ? 1f : Mathf.Clamp01(elapsed / duration);
            target.anchoredPosition = Vector2.Lerp(from, to, t);
            return t < 1f;
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            var tween = new Tweener { target = target, from = target.anchoredPosition, to = endValue, duration = duration };
            DOTweenComponent.Add(tween);
            return tween;
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            instance.tweens.Add(tween);
        }

        void Update()
        {
            tweens.RemoveAll(t => !t.Advance(Time.deltaTime));
        }
    }
}
