/*
 * Stand-in for the DOTween plugin (DG.Tweening), not the plugin itself: tweens that move a
 * transform's, camera's or rect's values over game time with the eases the game uses, run once a
 * frame by the engine stand-in, dropped with a destroyed target, OnComplete fired once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuart, OutQuad, OutQuart, OutQuint, OutExpo, OutElastic, OutBounce }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        internal bool finished;

        public Tween SetEase(Ease e) { ease = e; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        internal void Finish()
        {
            finished = true;
            apply(1);
            onComplete?.Invoke();
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.LateFrame += Update;
            Engine.ResetHook += tweens.Clear;
        }

        internal static Tween Add(UnityEngine.Object target, float duration, Action<float> apply)
        {
            var t = new Tween { target = target, duration = duration, apply = apply };
            tweens.Add(t);
            return t;
        }

        static void Update()
        {
            foreach (var t in tweens.ToList())
            {
                if (t.finished) continue;
                if (t.target == null) { t.finished = true; continue; }
                t.elapsed += Time.deltaTime;
                if (t.elapsed + 1e-6f >= t.duration) t.Finish();
                else t.apply(Evaluate(t.ease, t.elapsed / t.duration));
            }
            tweens.RemoveAll(t => t.finished);
        }

        internal static int Complete(UnityEngine.Object target, bool complete)
        {
            var list = tweens.Where(t => !t.finished && ReferenceEquals(t.target, target)).ToList();
            foreach (var t in list)
                if (complete) t.Finish(); else t.finished = true;
            tweens.RemoveAll(t => t.finished);
            return list.Count;
        }

        public static float Evaluate(Ease ease, float t)
        {
            float u = 1 - t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return 1 - u * u * u * u;
                case Ease.OutQuint: return 1 - u * u * u * u * u;
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.OutElastic:
                    return t <= 0 ? 0 : t >= 1 ? 1 : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                case Ease.OutBounce:
                    const float n = 7.5625f, d = 2.75f;
                    if (t < 1 / d) return n * t * t;
                    if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
                    if (t < 2.5 / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
                    t -= 2.625f / d; return n * t * t + 0.984375f;
                default: return 1 - u * u;
            }
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float k) => a + (b - a) * k;
        static Vector3 Lerp(Vector3 a, Vector3 b, float k) => new Vector3(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k), Lerp(a.z, b.z, k));

        public static Tween DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);
        public static Tween DOScale(this Transform t, Vector3 end, float duration)
        {
            Vector3 from = t.localScale;
            return DOTween.Add(t, duration, k => t.localScale = Lerp(from, end, k));
        }
        public static Tween DOScaleX(this Transform t, float end, float duration)
        {
            float from = t.localScale.x;
            return DOTween.Add(t, duration, k => t.localScale = new Vector3(Lerp(from, end, k), t.localScale.y, t.localScale.z));
        }
        public static Tween DOScaleY(this Transform t, float end, float duration)
        {
            float from = t.localScale.y;
            return DOTween.Add(t, duration, k => t.localScale = new Vector3(t.localScale.x, Lerp(from, end, k), t.localScale.z));
        }
        public static Tween DOMoveX(this Transform t, float end, float duration)
        {
            float from = t.position.x;
            return DOTween.Add(t, duration, k => t.position = new Vector3(Lerp(from, end, k), t.position.y, t.position.z));
        }
        public static Tween DOMoveY(this Transform t, float end, float duration)
        {
            float from = t.position.y;
            return DOTween.Add(t, duration, k => t.position = new Vector3(t.position.x, Lerp(from, end, k), t.position.z));
        }
        public static Tween DOLocalMoveX(this Transform t, float end, float duration)
        {
            float from = t.localPosition.x;
            return DOTween.Add(t, duration, k => t.localPosition = new Vector3(Lerp(from, end, k), t.localPosition.y, t.localPosition.z));
        }
        public static Tween DOLocalMove(this Transform t, Vector3 end, float duration)
        {
            Vector3 from = t.localPosition;
            return DOTween.Add(t, duration, k => t.localPosition = Lerp(from, end, k));
        }
        public static Tween DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The start value is read when the tween is created, while DOTween reads it when the
            // tween starts on its first update, so a change made in between survives there but is
            // overwritten here.
            Vector3 from = t.eulerAngles;
            return DOTween.Add(t, duration, k => t.eulerAngles = Lerp(from, end, k));
        }
        /// <summary>
        /// RotateMode is ignored and each Euler angle is lerped on its own, so a turn from 350 to
        /// 10 degrees goes the long way through 180, whereas DOTween's default Fast mode takes the
        /// shortest path.
        /// </summary>
        public static Tween DOShakeRotation(this Transform t, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            Vector3 from = t.eulerAngles;
            // Only the z angle shakes and randomness is ignored; DOTween's DOShakeRotation with a
            // float strength shakes all three axes in random directions.
            return DOTween.Add(t, duration, k => t.eulerAngles = from + new Vector3(0, 0, k >= 1 ? 0 :
                strength * (float)Math.Sin(k * duration * vibrato * 2 * Math.PI) * (fadeOut ? 1 - k : 1))).SetEase(Ease.Linear);
        }
        public static Tween DOSizeDelta(this RectTransform t, Vector2 end, float duration)
        {
            Vector3 from = t.sizeDelta;
            return DOTween.Add(t, duration, k => t.sizeDelta = Lerp(from, end, k));
        }
        public static Tween DOOrthoSize(this Camera c, float end, float duration)
        {
            float from = c.orthographicSize;
            return DOTween.Add(c, duration, k => c.orthographicSize = Lerp(from, end, k));
        }

        /// <summary>Jumps the target's tweens to their end, firing OnComplete.</summary>
        public static int DOComplete(this Component target) => DOTween.Complete(target, true);
        public static int DOKill(this Component target, bool complete = false) => DOTween.Complete(target, complete);
    }
}
