// Stand-in for DOTween (namespace DG.Tweening): tweens and sequences that really run on the frame loop.
// A hidden, kept-alive GameObject steps every live tween each Update by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, OutBack }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast }
    public enum PathType { Linear }
    public enum PathMode { Ignore, Full3D }

    /// <summary>Base of tweeners and sequences. Time runs over delay, then duration per loop.</summary>
    public abstract class Tween
    {
        internal Object target;          // a destroyed target stops the tween silently
        internal float duration;
        internal float delay;
        internal int loops = 1;          // -1 = forever
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal bool isRelative;
        internal TweenCallback onComplete;

        internal bool active = true;     // false once killed or completed
        internal bool isSequenced;       // driven by a parent sequence, not by the runner
        internal bool started, completed;
        internal float delayElapsed;
        internal float position;         // time after the delay, over all loops
        private int _lastLoop;
        private float _localTime = float.NegativeInfinity; // last time given by the parent sequence

        /// <summary>Captures start values when the tween first plays.</summary>
        internal abstract void Startup();

        /// <summary>Shows the state at linear progress p (0..1) of one loop; the ease is applied here.</summary>
        internal abstract void Render(float p);

        internal int LoopCount { get { return loops < 0 ? int.MaxValue : Math.Max(1, loops); } }
        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * Math.Max(1, loops); } }
        internal virtual bool TargetDead { get { return (object)target != null && target == null; } }

        /// <summary>Shows time t (after the delay); a loop boundary crossed shows that loop's end first.</summary>
        internal void Goto(float t)
        {
            int idx;
            float pos;
            if (duration <= 0f) { idx = 0; pos = 0f; }
            else if (t >= FullDuration) { idx = LoopCount - 1; pos = duration; }
            else
            {
                idx = (int)(t / duration);
                pos = t - idx * duration;
                if (idx >= LoopCount) { idx = LoopCount - 1; pos = duration; }
            }
            if (idx < _lastLoop) _lastLoop = idx;
            if (idx - _lastLoop > 2) _lastLoop = idx - 1;
            while (_lastLoop < idx)
            {
                RenderLoop(_lastLoop, duration);
                _lastLoop++;
                RenderLoop(_lastLoop, 0f);
            }
            RenderLoop(idx, pos);
            position = t;
        }

        private void RenderLoop(int idx, float pos)
        {
            float p = duration > 0f ? pos / duration : 1f;
            if (loopType == LoopType.Yoyo && idx % 2 == 1) p = 1f - p;
            Render(p);
        }

        internal void StartIfNeeded()
        {
            if (started) return;
            started = true;
            Startup();
        }

        internal void Finish()
        {
            completed = true;
            active = false;
            if (onComplete != null) onComplete();
        }

        /// <summary>One frame of a tween that the runner drives.</summary>
        internal void Step(float dt)
        {
            if (!active || isSequenced) return;
            if (TargetDead) { active = false; return; }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            StartIfNeeded();
            float t = position + dt;
            if (t >= FullDuration) { Goto(FullDuration); Finish(); }
            else Goto(t);
        }

        /// <summary>Time t of a tween inside a sequence, counted from where the sequence placed it.
        /// It starts when the sequence first reaches it and goes back to its start when rewound.</summary>
        internal void SetLocalTime(float t)
        {
            float full = delay + FullDuration;
            if (t < delay) t = -1f;
            else if (t > full) t = full;
            if (t == _localTime) return;
            _localTime = t;
            if (TargetDead) return;
            if (t < 0f)
            {
                if (started) { Goto(0f); completed = false; }
                return;
            }
            StartIfNeeded();
            Goto(t - delay);
            if (t >= full)
            {
                if (!completed) { completed = true; if (onComplete != null) onComplete(); }
            }
            else completed = false;
        }

        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return p;
                case Ease.OutBack:
                    {
                        const float s = 1.70158f;
                        float q = p - 1f;
                        return q * q * ((s + 1f) * q + s) + 1f;
                    }
                default: // OutQuad
                    return -p * (p - 2f);
            }
        }
    }

    /// <summary>A tween of one value: start is read when it first plays (From sets it at once),
    /// and each frame the eased progress is handed to apply.</summary>
    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;
        internal Action<bool> from;

        internal Tweener(Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            DOTween.Add(this);
        }

        internal override void Startup() { if (startup != null) startup(); }

        internal override void Render(float p) { if (apply != null) apply(Evaluate(easeType, p)); }
    }

    /// <summary>A timeline of tweens; its own (eased) time drives its children.</summary>
    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> children = new List<Tween>();
        internal readonly List<float> starts = new List<float>();
        private float _lastTime = float.NegativeInfinity;

        internal Sequence()
        {
            easeType = Ease.Linear;
            DOTween.Add(this);
        }

        internal void Place(float at, Tween t)
        {
            if (t == null || t == this) return;
            t.isSequenced = true;
            if (t.loops < 0) t.loops = 1; // no endless loops inside a sequence
            children.Add(t);
            starts.Add(at);
            duration = Math.Max(duration, at + t.delay + t.FullDuration);
        }

        /// <summary>Dead when every child that has a target has lost it.</summary>
        internal override bool TargetDead
        {
            get
            {
                bool any = false;
                foreach (Tween t in children)
                {
                    if (t.TargetDead) { any = true; continue; }
                    if ((object)t.target != null || t is Sequence) return false;
                }
                return any;
            }
        }

        internal override void Startup() { }

        internal override void Render(float p)
        {
            float time = Evaluate(easeType, p) * duration;
            bool back = time < _lastTime;
            _lastTime = time;
            if (!back)
                for (int i = 0; i < children.Count; i++) children[i].SetLocalTime(time - starts[i]);
            else
                for (int i = children.Count - 1; i >= 0; i--) children[i].SetLocalTime(time - starts[i]);
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenComponent _runner;

        public static Sequence Sequence() { return new Sequence(); }

        internal static void Add(Tween t)
        {
            _tweens.Add(t);
            if (_runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<DOTweenComponent>();
            }
        }

        /// <summary>Steps every live tween by dt seconds (the runner calls this each frame).</summary>
        internal static void Step(float dt)
        {
            Exception error = null;
            foreach (Tween t in _tweens.ToArray())
            {
                try { t.Step(dt); }
                catch (Exception e) { t.active = false; if (error == null) error = e; }
            }
            _tweens.RemoveAll(t => !t.active || t.isSequenced);
            // A throwing callback stops only its own tween; the others still ran this frame.
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update() { DOTween.Step(Time.deltaTime); }
    }
}
