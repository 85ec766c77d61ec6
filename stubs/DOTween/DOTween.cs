// A small working replacement for DOTween (DG.Tweening), written from what the game's scripts call;
// not DOTween's code. Tweens run over game time, advance once a frame, capture their start value on
// their first step, loop (Restart or Yoyo), and call OnComplete after their last loop. A killed
// tween never completes; tweens whose target has been unloaded are dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, InQuad, OutQuad, InCubic, InOutCubic, OutCirc, InOutCirc, InOutExpo, InOutElastic, OutBounce }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, LocalAxisAdd }

    public class Tween
    {
        internal Component target;
        internal float duration, elapsed;
        internal Func<Action<float>> begin;
        Action<float> apply;
        Ease ease = Ease.OutQuad;
        int loops = 1;
        LoopType loopType;
        TweenCallback onComplete;
        internal bool killed;

        public Tween SetEase(Ease e) { ease = e; return this; }
        public Tween SetLoops(int count, LoopType type = LoopType.Restart) { loops = count; loopType = type; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        internal void Step(float dt)
        {
            apply ??= begin();
            elapsed += dt;
            bool finished = loops >= 0 && elapsed >= duration * Math.Max(loops, 1);
            int loop = duration <= 0 ? 0 : (int)(elapsed / duration);
            float t = duration <= 0 ? 1 : elapsed / duration - loop;
            if (finished) { loop = Math.Max(loops, 1) - 1; t = 1; }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            apply(Evaluate(ease, t));
            if (finished)
            {
                killed = true;
                onComplete?.Invoke();
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float pi = MathF.PI;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - MathF.Cos(t * pi / 2);
                case Ease.InQuad: return t * t;
                case Ease.InCubic: return t * t * t;
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - MathF.Pow(-2 * t + 2, 3) / 2;
                case Ease.OutCirc: return MathF.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc: return t < 0.5f ? (1 - MathF.Sqrt(1 - 4 * t * t)) / 2 : (MathF.Sqrt(1 - MathF.Pow(-2 * t + 2, 2)) + 1) / 2;
                case Ease.InOutExpo:
                    if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                    return t < 0.5f ? MathF.Pow(2, 20 * t - 10) / 2 : (2 - MathF.Pow(2, -20 * t + 10)) / 2;
                case Ease.InOutElastic:
                    if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                    float s = MathF.Sin((20 * t - 11.125f) * 2 * pi / 4.5f);
                    return t < 0.5f ? -MathF.Pow(2, 20 * t - 10) * s / 2 : MathF.Pow(2, -20 * t + 10) * s / 2 + 1;
                case Ease.OutBounce:
                    const float n = 7.5625f, d = 2.75f;
                    if (t < 1 / d) return n * t * t;
                    if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
                    if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
                    t -= 2.625f / d;
                    return n * t * t + 0.984375f;
                default: return t * (2 - t);
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        internal static readonly System.Random random = new System.Random(1);

        internal static Tween To(Component target, float duration, Func<Action<float>> begin)
        {
            var tween = new Tween { target = target, duration = duration, begin = begin };
            tweens.Add(tween);
            return tween;
        }

        internal static int Kill(Component target)
        {
            int count = 0;
            foreach (Tween t in tweens)
                if (t.target == target && !t.killed) { t.killed = true; count++; }
            return count;
        }

        // Called by the engine stand-in once a frame.
        internal static void Step(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.target.gameObject.destroyed) t.killed = true;
                if (!t.killed) t.Step(dt);
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float e) => Vector3.LerpUnclamped(a, b, e);
        static float Lerp(float a, float b, float e) => a + (b - a) * e;

        public static Tween DOScale(this Transform t, float end, float duration) => t.DOScale(Vector3.one * end, duration);

        public static Tween DOScale(this Transform t, Vector3 end, float duration) =>
            DOTween.To(t, duration, () => { Vector3 from = t.localScale; return e => t.localScale = Lerp(from, end, e); });

        public static Tween DOScaleX(this Transform t, float end, float duration) =>
            DOTween.To(t, duration, () => { float from = t.localScale.x; return e => t.localScale = new Vector3(Lerp(from, end, e), t.localScale.y, t.localScale.z); });

        public static Tween DOScaleY(this Transform t, float end, float duration) =>
            DOTween.To(t, duration, () => { float from = t.localScale.y; return e => t.localScale = new Vector3(t.localScale.x, Lerp(from, end, e), t.localScale.z); });

        public static Tween DOMove(this Transform t, Vector3 end, float duration) =>
            DOTween.To(t, duration, () => { Vector3 from = t.position; return e => t.position = Lerp(from, end, e); });

        public static Tween DOLocalMoveX(this Transform t, float end, float duration) =>
            DOTween.To(t, duration, () => { float from = t.localPosition.x; return e => t.localPosition = new Vector3(Lerp(from, end, e), t.localPosition.y, t.localPosition.z); });

        public static Tween DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.To(t, duration, () =>
            {
                Quaternion from = t.localRotation;
                if (mode == RotateMode.LocalAxisAdd) return e => t.localRotation = from * Quaternion.Euler(end * e);
                return e => t.localRotation = Quaternion.SlerpUnclamped(from, Quaternion.Euler(end), e);
            });

        // Blendable tweens add their change step by step, so they combine with other tweens.
        static Func<Action<float>> Adding(Func<Vector3> get, Action<Vector3> set, Vector3 by) => () =>
        {
            float done = 0;
            return e => { set(get() + by * (e - done)); done = e; };
        };

        public static Tween DOBlendableScaleBy(this Transform t, Vector3 by, float duration) =>
            DOTween.To(t, duration, Adding(() => t.localScale, v => t.localScale = v, by));

        public static Tween DOBlendableLocalMoveBy(this Transform t, Vector3 by, float duration) =>
            DOTween.To(t, duration, Adding(() => t.localPosition, v => t.localPosition = v, by));

        // Swings the scale around its start value, vibrato half-swings fading out, ending where it began.
        public static Tween DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            DOTween.To(t, duration, () =>
            {
                Vector3 from = t.localScale;
                // The elasticity argument is ignored here: the swing always goes as far past the
                // start as toward the punch, whereas DOTween lets an elasticity below 1 shorten
                // the backward swing.
                return e => t.localScale = from + punch * ((1 - e) * MathF.Sin(e * vibrato * MathF.PI));
            });

        // Moves localPosition through random points within strength (fading out if asked), ending
        // where it began.
        public static Tween DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            DOTween.To(t, duration, () =>
            {
                Vector3 from = t.localPosition;
                int count = Math.Max(2, (int)(duration * vibrato));
                var points = new Vector3[count + 1];
                for (int i = 1; i < count; i++)
                {
                    // randomness and snapping are ignored here: each direction is drawn on its
                    // own, whereas DOTween limits the turn between shake directions by randomness
                    // and rounds positions to whole numbers when snapping is true.
                    var dir = new Vector3((float)DOTween.random.NextDouble() * 2 - 1, (float)DOTween.random.NextDouble() * 2 - 1, (float)DOTween.random.NextDouble() * 2 - 1);
                    points[i] = dir.normalized * strength * (fadeOut ? 1 - (float)i / count : 1);
                }
                return e =>
                {
                    float at = Mathf.Clamp01(e) * count;
                    int i = Math.Min((int)at, count - 1);
                    t.localPosition = from + Lerp(points[i], points[i + 1], at - i);
                };
            });

        public static Tween DOIntensity(this Light light, float end, float duration) =>
            DOTween.To(light, duration, () => { float from = light.intensity; return e => light.intensity = Lerp(from, end, e); });

        /// <summary>
        /// complete is ignored: killed tweens stop where they are and never call OnComplete,
        /// whereas DOTween with complete true first sends them to their end and fires OnComplete.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target);
    }
}
