// Stand-in for DOTween (namespace DG.Tweening): the Transform and UI shortcuts the game calls, all built
// on one value tween (getter, setter, start read on first play, eased progress 0..1).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    internal static class Tweens
    {
        internal static readonly System.Random random = new System.Random();

        /// <summary>A tween of a value from get() (read on first play) to endValue; relative adds
        /// endValue to the start; fixEnd (if given) adjusts an absolute end against the start.</summary>
        internal static Tweener To<T>(Object target, Func<T> get, Action<T> set, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, T> fixEnd = null)
        {
            Tweener tw = new Tweener(target, duration);
            T start = default(T), end = endValue;
            bool ready = false;
            tw.startup = () =>
            {
                if (ready) return;
                ready = true;
                start = get();
                end = tw.isRelative ? add(start, endValue) : fixEnd != null ? fixEnd(start, endValue) : endValue;
            };
            tw.from = rel =>
            {
                ready = true;
                end = get();
                start = rel ? add(end, endValue) : endValue;
                set(start);
            };
            tw.apply = p => set(lerp(start, end, p));
            return tw;
        }

        internal static Tweener Float(Object target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            return To(target, get, set, endValue, duration, (a, b, p) => a + (b - a) * p, (a, b) => a + b);
        }

        internal static Tweener Vector(Object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue,
            float duration, bool snapping = false, Func<Vector3, Vector3, Vector3> fixEnd = null)
        {
            Action<Vector3> put = snapping ? v => set(Snap(v)) : set;
            return To(target, get, put, endValue, duration, (a, b, p) => a + (b - a) * p, (a, b) => a + b, fixEnd);
        }

        internal static Vector3 Snap(Vector3 v)
        {
            return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
        }

        /// <summary>Euler end moved to the nearest turn of each axis, so the rotation takes the short way.</summary>
        internal static Vector3 ShortestEuler(Vector3 start, Vector3 end)
        {
            return new Vector3(start.x + Delta(start.x, end.x), start.y + Delta(start.y, end.y), start.z + Delta(start.z, end.z));
        }

        private static float Delta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d < 0f) d += 360f;
            return d > 180f ? d - 360f : d;
        }

        internal static Tweener Fade(Graphic g, float endValue, float duration)
        {
            return Float(g, () => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; }, endValue, duration);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweens.Vector(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweens.Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = snapping ? (float)Math.Round(x) : x;
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = snapping ? (float)Math.Round(y) : y;
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweens.Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// mode is ignored in this stub, so every rotation takes the short way on each axis, unlike
        /// DOTween, where FastBeyond360 can turn past a full circle.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Tweens.Vector(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration,
                false, Tweens.ShortestEuler);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Tweens.Vector(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration,
                false, Tweens.ShortestEuler);
        }

        /// <summary>Scale swings by punch around its start, vibrato half-waves fading to nothing; the
        /// backward swings are scaled by elasticity. Ends where it started.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Tweener tw = new Tweener(target, duration);
            Vector3 start = Vector3.zero;
            tw.startup = () => start = target.localScale;
            tw.apply = p =>
            {
                float wave = (float)Math.Sin(p * Math.Max(1, vibrato) * Math.PI);
                if (wave < 0f) wave *= elasticity;
                target.localScale = start + punch * (wave * (1f - p));
            };
            return tw;
        }

        /// <summary>localPosition jumps between random offsets within strength (vibrato per second,
        /// randomness in degrees off the previous direction, shrinking when fadeOut). Ends where it started.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Tweener tw = new Tweener(target, duration);
            Vector3 start = Vector3.zero;
            List<Vector3> points = new List<Vector3>();
            tw.startup = () =>
            {
                start = target.localPosition;
                int n = Math.Max(2, (int)(vibrato * duration));
                double angle = Tweens.random.NextDouble() * 2 * Math.PI;
                points.Add(Vector3.zero);
                for (int i = 1; i < n; i++)
                {
                    angle += (Tweens.random.NextDouble() * 2 - 1) * randomness * Math.PI / 180 + Math.PI;
                    float k = fadeOut ? 1f - (float)i / n : 1f;
                    points.Add(new Vector3(strength.x * (float)Math.Cos(angle) * k, strength.y * (float)Math.Sin(angle) * k,
                        strength.z * (float)Math.Sin(angle * 0.5) * k));
                }
                points.Add(Vector3.zero);
            };
            tw.apply = p =>
            {
                float f = p * (points.Count - 1);
                int i = Math.Min((int)f, points.Count - 2);
                Vector3 v = start + points[i] + (points[i + 1] - points[i]) * (f - i);
                target.localPosition = snapping ? Tweens.Snap(v) : v;
            };
            return tw;
        }

        /// <summary>localPosition goes to endValue in numJumps arcs of height jumpPower (a sequence).</summary>
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps,
            float duration, bool snapping = false)
        {
            Sequence s = DOTween.Sequence();
            Tweener tw = new Tweener(target, duration);
            tw.easeType = Ease.Linear;
            Vector3 start = Vector3.zero;
            int jumps = Math.Max(1, numJumps);
            tw.startup = () => start = target.localPosition;
            tw.apply = p =>
            {
                float u = p * jumps;
                float f = u - (float)Math.Floor(u);
                if (p >= 1f) f = 0f;
                Vector3 v = start + (endValue - start) * p;
                v.y += 4f * f * (1f - f) * jumpPower;
                target.localPosition = snapping ? Tweens.Snap(v) : v;
            };
            s.Place(0f, tw);
            return s;
        }

        /// <summary>localPosition follows straight lines from where it is through the waypoints, at even speed.</summary>
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // pathType, pathMode, resolution and gizmoColor are ignored here, so the path is
            // always straight segments, unlike DOTween, which curves a CatmullRom path through the
            // waypoints.
            Tweener tw = new Tweener(target, duration);
            List<Vector3> pts = new List<Vector3>();
            List<float> dist = new List<float>();
            tw.startup = () =>
            {
                pts.Add(target.localPosition);
                if (path != null) pts.AddRange(path);
                dist.Add(0f);
                for (int i = 1; i < pts.Count; i++) dist.Add(dist[i - 1] + (pts[i] - pts[i - 1]).magnitude);
            };
            tw.apply = p =>
            {
                float total = dist[dist.Count - 1];
                if (pts.Count == 1 || total <= 0f) { target.localPosition = pts[pts.Count - 1]; return; }
                float d = p * total;
                int i = 1;
                while (i < pts.Count - 1 && dist[i] < d) i++;
                float seg = dist[i] - dist[i - 1];
                float k = seg > 0f ? (d - dist[i - 1]) / seg : 1f;
                target.localPosition = pts[i - 1] + (pts[i] - pts[i - 1]) * k;
            };
            return tw;
        }
    }

    /// <summary>UI shortcuts: fades of a graphic's colour alpha.</summary>
    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this Image target, float endValue, float duration) { return Tweens.Fade(target, endValue, duration); }
        public static Tweener DOFade(this RawImage target, float endValue, float duration) { return Tweens.Fade(target, endValue, duration); }
        public static Tweener DOFade(this Text target, float endValue, float duration) { return Tweens.Fade(target, endValue, duration); }
    }
}
