// Stand-in for the DOTween plug-in (DG.Tweening): the tween calls src/ makes, moving linearly to
// their end value on the engine clock and then calling OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal Action<float> m_Apply;
        internal float m_Duration, m_Elapsed;
        internal TweenCallback m_OnComplete;
        internal UnityEngine.Object m_Target;
        internal bool m_Killed;
        internal void Finish()
        {
            m_Apply(1);
            m_Killed = true;
            if (m_OnComplete != null) m_OnComplete();
        }
    }
    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_OnComplete = action; return t; }
    }

    public static class DOTween
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        static bool s_Hooked;

        internal static Tweener To<T>(UnityEngine.Object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            if (!s_Hooked)
            {
                s_Hooked = true;
                Engine.FrameCallbacks.Add(Update);
                Engine.ResetCallbacks.Add(() => s_Tweens.Clear());
            }
            T start = getter();
            Tweener t = new Tweener { m_Target = target, m_Duration = duration };
            // Progress k goes straight from elapsed / duration into the lerp, so every tween here
            // moves linearly, unlike DOTween, whose default ease is OutQuad.
            t.m_Apply = k => setter(lerp(start, end, k));
            s_Tweens.Add(t);
            return t;
        }
        static void Update()
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.m_Killed || t.m_Target == null) { s_Tweens.Remove(t); continue; }
                t.m_Elapsed += Time.deltaTime;
                if (t.m_Elapsed >= t.m_Duration) { s_Tweens.Remove(t); t.Finish(); }
                else t.m_Apply(t.m_Elapsed / t.m_Duration);
            }
        }
    }

    public static class ShortcutExtensions
    {
        static float Snap(float v, bool snapping) { return snapping ? Mathf.Round(v) : v; }
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = Snap(x, snapping); target.localPosition = p; }, endValue, duration, Mathf.Lerp);
        }
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.anchoredPosition, v => target.anchoredPosition = snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v, endValue, duration, Vector2.Lerp);
        }
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(Snap(x, snapping), target.anchoredPosition.y), endValue, duration, Mathf.Lerp);
        }
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.sizeDelta, v => target.sizeDelta = snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v, endValue, duration, Vector2.Lerp);
        }
    }
}
