// Stands in for DOTween's core (DG.Tweening): Tween, Tweener, Sequence and the DOTween manager, run on the engine's game time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UObject = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only four eases; DOTween's Ease has many more, which this stub does not define.
    /// </summary>
    public enum Ease { Unset, Linear, OutQuad, InOutQuad }

    public enum RotateMode { Fast, FastBeyond360 }

    /// <summary>A tween starts on the frame after it is made (unless put in a sequence) and reads its start value then.</summary>
    public abstract class Tween
    {
        internal readonly UObject target;
        readonly bool hasTarget;
        internal TweenCallback onComplete, onPlay;
        internal int loops = 1, loopsDone;
        internal float elapsed;
        internal bool began, played, killed, nested, relative;
        internal Ease ease;
        internal readonly int createdFrame = Time.frameCount;

        protected Tween(UObject target, bool hasTarget)
        {
            this.target = target;
            this.hasTarget = hasTarget;
            DOTween.active.Add(this);
        }

        internal abstract float Duration { get; }
        internal virtual void Begin() { }
        /// <summary>Sets the animated state at time t within one loop.</summary>
        internal abstract void Apply(float t);
        internal virtual void Rewind() { }
        internal virtual bool TargetDead => hasTarget && !target;

        internal static void Fire(TweenCallback cb)
        {
            if (cb is null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal void Start()
        {
            if (!began) { began = true; Begin(); }
        }

        /// <summary>Advances a top-level tween; true when it has finished.</summary>
        internal bool Tick(float dt)
        {
            Start();
            if (!played) { played = true; Fire(onPlay); }
            elapsed += dt;
            while (!killed)
            {
                float d = Duration;
                if (elapsed < d) { Apply(elapsed); return killed; }
                Apply(d);
                if (killed) return true;
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops) { Fire(onComplete); return true; }
                Rewind();
                elapsed -= d;
                if (d <= 0) { elapsed = 0; return false; }
            }
            return true;
        }

        internal void Kill(bool complete)
        {
            if (killed) return;
            if (complete && !nested)
            {
                Start();
                Apply(Duration);
                Fire(onComplete);
            }
            killed = true;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(UObject target) : base(target, true) { }
    }

    public sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        readonly T endValue;
        readonly float duration;
        T start, end;
        internal bool fromSet;

        internal TweenerCore(UObject target, Func<T> get, Action<T> set, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
            : base(target)
        {
            (this.get, this.set, this.endValue, this.duration, this.lerp, this.add) = (get, set, endValue, duration, lerp, add);
        }

        internal override float Duration => duration;
        internal override void Begin()
        {
            if (!fromSet) start = get();
            end = relative ? add(start, endValue) : endValue;
        }
        internal override void Apply(float t) => set(lerp(start, end, DOTween.Eval(ease, duration <= 0 ? 1 : t / duration)));
        internal void From(T value, bool setNow) { start = value; fromSet = true; if (setNow) set(value); }
    }

    /// <summary>Append places a tween after everything so far, Join at the start of the last item added.</summary>
    public sealed class Sequence : Tween
    {
        sealed class Item { public float at; public Tween tween; public TweenCallback callback; public bool started, done; }
        List<Item> items = new List<Item>();
        float duration, lastAt;

        internal Sequence() : base(null, false) { }
        internal override float Duration => duration;
        /// <summary>Safe mode: a sequence dies with the target of a tween it has yet to finish, skipping its callbacks.</summary>
        internal override bool TargetDead => items.Any(i => !i.done && i.tween is { TargetDead: true });

        public Sequence Append(Tween t) => Add(duration, t);
        public Sequence Join(Tween t) => Add(lastAt, t);
        public Sequence AppendInterval(float interval) { lastAt = duration; duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { at = duration, callback = callback });
            lastAt = duration;
            return this;
        }

        Sequence Add(float at, Tween t)
        {
            if (t is null) return this;
            t.nested = true;
            items.Add(new Item { at = at, tween = t });
            lastAt = at;
            duration = Math.Max(duration, at + t.Duration);
            return this;
        }

        internal override void Begin() => items = items.OrderBy(i => i.at).ToList();

        internal override void Apply(float e)
        {
            foreach (var it in items)
            {
                if (killed) return;
                if (it.done) continue;
                if (e < it.at) break;
                if (it.callback is not null) { it.done = true; Fire(it.callback); continue; }
                var t = it.tween;
                if (t.TargetDead || t.killed) { it.done = true; continue; }
                try
                {
                    if (!it.started) { it.started = true; t.Start(); Fire(t.onPlay); }
                    float local = Math.Min(e - it.at, t.Duration);
                    t.Apply(local);
                    if (local >= t.Duration) { it.done = true; Fire(t.onComplete); }
                }
                catch (Exception ex) { Debug.LogException(ex); it.done = true; }
            }
        }

        internal override void Rewind()
        {
            foreach (var it in items) { it.started = it.done = false; it.tween?.Rewind(); }
        }
    }

    public static class DOTween
    {
        /// <summary>
        /// Nothing in this stub reads this flag. Tweens whose targets are destroyed are always
        /// killed quietly, so setting it to false does not make them throw as they would in DOTween
        /// with safe mode off.
        /// </summary>
        public static bool useSafeMode = true;
        internal static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence() => new Sequence();
        /// <summary>
        /// Empty here. DOTween uses these numbers to size its tween pools, and this stub keeps no
        /// pools.
        /// </summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }

        public static int KillAll(bool complete = false)
        {
            var list = active.Where(t => !t.killed && !t.nested).ToList();
            foreach (var t in list) t.Kill(complete);
            active.Clear();
            return list.Count;
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (var t in active.ToArray())
                if (!t.killed && !t.nested && ReferenceEquals(t.target, target)) { t.Kill(complete); n++; }
            return n;
        }

        /// <summary>Called once per frame by the engine.</summary>
        internal static void Tick(float dt)
        {
            foreach (var t in active.ToArray())
            {
                if (t.killed || t.nested || t.createdFrame >= Time.frameCount) continue;
                if (t.TargetDead) { t.killed = true; continue; }
                bool finished;
                try { finished = t.Tick(dt); }
                catch (Exception e) { Debug.LogException(e); finished = true; }
                if (finished) t.killed = true;
            }
            active.RemoveAll(t => t.killed || t.nested);
        }

        /// <summary>Ease curves (Unset is DOTween's default, OutQuad).</summary>
        internal static float Eval(Ease ease, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return ease switch
            {
                Ease.Linear => t,
                Ease.InOutQuad => t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t),
                _ => 1 - (1 - t) * (1 - t),
            };
        }
    }
}
