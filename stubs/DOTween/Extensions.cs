// Stand-in for DOTween (namespace DG.Tweening): the settings and control extensions the game calls.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.easeType = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.started) t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && !t.started) t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && !t.started) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }

        /// <summary>The end value is taken as an offset from the start value.</summary>
        public static T SetRelative<T>(this T t) where T : Tween { return SetRelative(t, true); }

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            if (t != null && !t.started) t.isRelative = isRelative;
            return t;
        }

        /// <summary>Jumps the target to the given value now (or current + value when relative) and
        /// tweens back to where it was.</summary>
        public static T From<T>(this T t, bool isRelative) where T : Tweener
        {
            if (t != null && !t.started && t.from != null) t.from(isRelative);
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        /// <summary>Adds t at the sequence's current end.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && !s.started) s.Place(s.duration, t);
            return s;
        }

        /// <summary>Adds t at the given time of the sequence (tweens may overlap).</summary>
        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null && !s.started) s.Place(atPosition, t);
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Jumps to the end and runs OnComplete (not for endless loops or nested tweens).</summary>
        public static void Complete(this Tween t)
        {
            if (t == null || !t.active || t.isSequenced || t.loops < 0) return;
            t.delayElapsed = t.delay;
            t.StartIfNeeded();
            t.Goto(t.FullDuration);
            t.Finish();
        }

        /// <summary>Stops the tween where it is, or at its end with OnComplete when complete is true.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.isSequenced) return;
            if (complete) Complete(t);
            t.active = false;
        }
    }
}
