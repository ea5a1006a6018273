// Stand-in for DOTween (DG.Tweening): tweens, sequences and their clock, written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Only three eases exist here; DOTween's Ease enum has many more, such as InOutSine and
    /// OutBack.
    /// </summary>
    public enum Ease { Linear, InSine, OutQuad }

    public enum LoopType { Restart, Yoyo, Incremental }

    public struct Color2
    {
        public Color ca, cb;
        public Color2(Color ca, Color cb) { this.ca = ca; this.cb = cb; }
    }

    // Plays duration * loops seconds of its own timeline; a top-level tween is advanced by the runner, a nested
    // one by its sequence.
    public abstract class Tween
    {
        internal float duration, elapsed, start;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, playing = true, active = true, done;
        internal object target;
        internal Sequence parent;
        internal TweenCallback onComplete;

        internal Tween() { TweenManager.Add(this); }

        internal float Full => duration * Math.Max(loops, 1);
        internal float Position => completedLoops * duration + elapsed;
        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        internal abstract void Apply(float f, int loop);

        void Render()
        {
            float local = loopType == LoopType.Yoyo && (completedLoops & 1) == 1 ? duration - elapsed : elapsed;
            Apply(duration > 0f ? EaseCurve.Evaluate(ease, local / duration) : 1f, completedLoops);
        }

        internal void Advance(float dt)
        {
            if (done) return;
            if (duration <= 0f) { Render(); Finish(); return; }
            while (!done)
            {
                float left = duration - elapsed;
                if (dt < left) { elapsed += dt; Render(); return; }
                dt -= left;
                elapsed = duration;
                Render();
                if (loops >= 0 && completedLoops + 1 >= loops) { Finish(); return; }
                completedLoops++;
                elapsed = 0f;
                if (loopType != LoopType.Yoyo) Render();
            }
        }

        void Finish()
        {
            done = true;
            TweenManager.Call(onComplete);
        }

        // Nested tweens: the sequence sets their position on its timeline, forward or back.
        internal void Goto(float pos)
        {
            if (pos >= Position) { Advance(pos >= Full ? float.PositiveInfinity : pos - Position); return; }
            done = false;
            completedLoops = duration > 0f ? Math.Min((int)(pos / duration), Math.Max(loops, 1) - 1) : 0;
            elapsed = pos - completedLoops * duration;
            Render();
        }

        internal void DoKill(bool complete)
        {
            if (!active || parent != null) return;
            active = false;
            if (!complete || loops < 0 || done) return;
            try { Advance(float.PositiveInfinity); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() { }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> _items = new List<Tween>();
        float _lastStart, _last;

        internal Sequence() { ease = Ease.Linear; }

        internal Sequence Place(float at, Tween t)
        {
            if (t.loops < 0) t.loops = 1;
            t.parent = this;
            t.start = _lastStart = at;
            _items.Add(t);
            duration = Math.Max(duration, at + t.Full);
            return this;
        }

        internal Sequence AddInterval(float interval) { duration += interval; return this; }

        internal Sequence JoinLast(Tween t) => Place(_lastStart, t);

        // Renders every nested tween whose span the playhead crossed since the last render, in timeline order
        // (reverse order when going back), so later ones win on shared values.
        internal override void Apply(float f, int loop)
        {
            float time = f * duration;
            bool forward = time >= _last;
            for (int i = 0; i < _items.Count; i++)
            {
                Tween t = _items[forward ? i : _items.Count - 1 - i];
                float a = _last - t.start, b = time - t.start;
                if (Math.Max(a, b) < 0f || Math.Min(a, b) > t.Full) continue;
                t.Goto(b > t.Full - 1e-4f ? t.Full : Math.Max(b, 0f));
            }
            _last = time;
        }
    }
}

namespace DG.Tweening.Core
{
    // A tweener of one value: takes its start from the getter when first rendered, then sets
    // lerp(start, end, eased time) each render; Incremental loops go on past the end.
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> _getter;
        readonly DOSetter<T> _setter;
        readonly Func<T, T, float, T> _lerp;
        readonly T _end;
        T _from;
        bool _started;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp, object target)
        {
            _getter = getter; _setter = setter; _end = end; _lerp = lerp;
            this.duration = duration;
            this.target = target;
        }

        internal override void Apply(float f, int loop)
        {
            if (TargetGone) return;
            if (!_started) { _from = _getter(); _started = true; }
            _setter(_lerp(_from, _end, loopType == LoopType.Incremental ? f + loop : f));
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static Runner _runner;

        sealed class Runner : MonoBehaviour
        {
            void Update() => TweenManager.Update();
            void OnDestroy() => _tweens.Clear();
        }

        internal static void Add(Tween t)
        {
            if (_runner == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<Runner>();
            }
            _tweens.Add(t);
        }

        internal static void Call(TweenCallback c)
        {
            if (c == null) return;
            try { c(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void KillAll(bool complete)
        {
            foreach (Tween t in _tweens.ToArray()) t.DoKill(complete);
        }

        static void Update()
        {
            float dt = Time.deltaTime, udt = Time.unscaledDeltaTime;
            foreach (Tween t in _tweens.ToArray())
            {
                if (!t.active || t.parent != null || !t.playing) continue;
                if (t.TargetGone) { t.active = false; continue; }
                try { t.Advance(t.unscaled ? udt : dt); }
                catch (Exception e) { Debug.LogException(e); t.active = false; }
                if (t.done) t.active = false;
            }
            _tweens.RemoveAll(t => !t.active || t.parent != null);
        }
    }

    internal static class EaseCurve
    {
        // OutQuad is DOTween's default ease.
        internal static float Evaluate(Ease ease, float t) =>
            ease == Ease.Linear ? t : ease == Ease.InSine ? 1f - MathF.Cos(t * MathF.PI / 2f) : t * (2f - t);
    }
}
