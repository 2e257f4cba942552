// Stand-in for DOTween (DG.Tweening): tweens, their settings and callbacks, run on the engine stand-in's game time.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum LoopType { Restart }

    public abstract class Tween
    {
        private const float Epsilon = 0.0001f;

        internal float Duration;
        internal float Delay;
        internal int Loops = 1;
        internal Ease Ease = Ease.OutQuad;
        internal bool AutoKill = true;
        internal object Target;
        internal Sequence SequenceParent;
        internal TweenCallback OnUpdateCallback, OnStepCompleteCallback, OnCompleteCallback, OnKillCallback;

        internal bool Active = true;
        internal bool Playing = true;
        internal bool Started;
        internal bool Completed;
        internal float Elapsed;
        private float delayElapsed;
        private int gotoVersion;

        internal float FullDuration { get { return Loops < 0 ? float.PositiveInfinity : Duration * Loops; } }

        internal bool TargetDestroyed
        {
            get
            {
                var unityObject = Target as UnityEngine.Object;
                return Target != null && unityObject == null;
            }
        }

        public void Kill(bool complete = false)
        {
            if (!Active)
            {
                return;
            }
            if (complete && Loops >= 0 && !Completed)
            {
                Goto(FullDuration, true);
                if (!Active)
                {
                    return;
                }
            }
            MarkKilled();
            Fire(OnKillCallback);
        }

        public void Rewind()
        {
            if (!Active)
            {
                return;
            }
            Playing = false;
            delayElapsed = 0f;
            if (Started)
            {
                Goto(0f, false);
            }
            Completed = false;
        }

        public void Restart()
        {
            Rewind();
            if (Active)
            {
                Playing = true;
            }
        }

        public bool IsPlaying()
        {
            return Active && Playing;
        }

        internal void MarkKilled()
        {
            Active = false;
            Playing = false;
            OnKilled();
        }

        internal virtual void OnKilled()
        {
        }

        internal void Update(float deltaTime)
        {
            if (!Active || !Playing || Completed)
            {
                return;
            }
            if (TargetDestroyed)
            {
                MarkKilled();
                return;
            }
            if (delayElapsed < Delay)
            {
                delayElapsed += deltaTime;
                if (delayElapsed < Delay)
                {
                    return;
                }
                deltaTime = delayElapsed - Delay;
            }
            Goto(Elapsed + deltaTime, true);
            if (Active && Completed)
            {
                Playing = false;
                if (AutoKill)
                {
                    Kill();
                }
            }
        }

        internal void ResetChangedValue(float newDuration)
        {
            if (newDuration > 0f)
            {
                Duration = newDuration;
            }
            Elapsed = 0f;
            Completed = false;
        }

        // Moves the tween to time t after its delay (loops included) and renders it there.
        internal void Goto(float t, bool fireCallbacks)
        {
            float full = FullDuration;
            t = Math.Max(0f, Math.Min(t, full));
            if (full - t < Epsilon)
            {
                t = full;
            }
            if (!Started)
            {
                Started = true;
                Startup();
            }
            int version = ++gotoVersion;
            float old = Elapsed;
            Elapsed = t;
            int oldLoop = LoopOf(old);
            int newLoop = LoopOf(t);
            if (t >= old)
            {
                for (int loop = oldLoop; loop < newLoop; loop++)
                {
                    Render(loop, Duration, fireCallbacks);
                    if (version != gotoVersion || !Active)
                    {
                        return;
                    }
                }
            }
            else
            {
                Completed = false;
            }
            Render(newLoop, t - newLoop * Duration, fireCallbacks);
            if (!fireCallbacks || version != gotoVersion || !Active)
            {
                return;
            }
            Fire(OnUpdateCallback);
            if (version != gotoVersion || !Active)
            {
                return;
            }
            bool complete = t >= full && !Completed;
            if (complete)
            {
                Completed = true;
            }
            if ((t > old && newLoop > oldLoop) || complete)
            {
                Fire(OnStepCompleteCallback);
                if (version != gotoVersion || !Active)
                {
                    return;
                }
            }
            if (complete)
            {
                OnCompleted();
                Fire(OnCompleteCallback);
            }
        }

        private int LoopOf(float t)
        {
            int lastLoop = Loops > 0 ? Loops - 1 : int.MaxValue;
            if (Duration <= 0f)
            {
                return Loops > 0 ? lastLoop : 0;
            }
            return (int)Math.Min(Math.Floor(t / Duration), lastLoop);
        }

        private void Render(int loop, float local, bool fireCallbacks)
        {
            local = Math.Max(0f, Math.Min(local, Duration));
            Apply(loop, local, fireCallbacks);
        }

        internal virtual void Startup()
        {
        }

        internal virtual void OnCompleted()
        {
        }

        // Renders the tween at time `local` (0..Duration) of the given loop.
        internal abstract void Apply(int loop, float local, bool fireCallbacks);

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception exception)
            {
                // DOTween's safe mode: an error inside a tween callback is reported, the tween goes on.
                UnityEngine.Debug.LogWarning("DOTween callback error: " + exception);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        public abstract Tweener ChangeEndValue(object newEndValue, float newDuration = -1f, bool snapStartValue = false);
    }

    // A tweener moving one value of type T from its start (read at startup) to its end.
    internal class ValueTweener<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> interpolate;
        private T startValue;
        private T endValue;

        public ValueTweener(object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> interpolate)
        {
            Target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.interpolate = interpolate;
            Duration = duration;
            TweenRunner.Add(this);
        }

        internal override void Startup()
        {
            startValue = getter();
        }

        internal override void Apply(int loop, float local, bool fireCallbacks)
        {
            if (TargetDestroyed)
            {
                return;
            }
            float factor = Duration > 0f ? EaseFunctions.Evaluate(Ease, local / Duration) : 1f;
            setter(interpolate(startValue, endValue, factor));
        }

        public override Tweener ChangeEndValue(object newEndValue, float newDuration = -1f, bool snapStartValue = false)
        {
            endValue = (T)newEndValue;
            if (snapStartValue)
            {
                startValue = getter();
                Started = true;
            }
            ResetChangedValue(newDuration);
            return this;
        }
    }

    // DOVirtual.DelayedCall: waits its duration, then calls back.
    internal class DelayedCallTween : Tween
    {
        private readonly TweenCallback callback;

        public DelayedCallTween(float delay, TweenCallback callback)
        {
            Duration = delay;
            Ease = Ease.Linear;
            this.callback = callback;
            TweenRunner.Add(this);
        }

        internal override void Apply(int loop, float local, bool fireCallbacks)
        {
        }

        internal override void OnCompleted()
        {
            Fire(callback);
        }
    }

    public static class TweenRunner
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            tweens.Add(tween);
        }

        /// <summary>
        /// Nothing moves until this is called with a time step; DOTween advances its tweens itself
        /// each frame.
        /// </summary>
        public static void Update(float deltaTime)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (tween.SequenceParent == null)
                {
                    tween.Update(deltaTime);
                }
            }
            tweens.RemoveAll(tween => !tween.Active || tween.SequenceParent != null);
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            return new ValueTweener<float>(null, () => value, v =>
            {
                value = v;
                onVirtualUpdate(v);
            }, to, duration, (a, b, f) => a + (b - a) * f);
        }

        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            // ignoreTimeScale is not used, so the wait runs on the step given to
            // TweenRunner.Update, whereas DOTween counts unscaled time when it is true.
            return new DelayedCallTween(delay, callback);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.Ease = ease;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.Delay = delay;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.Loops = loops == 0 ? 1 : loops;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            // The loop type is dropped and every loop restarts, as LoopType.Restart does in
            // DOTween, which also offers Yoyo and Incremental.
            return tween.SetLoops(loops);
        }

        public static T SetAutoKill<T>(this T tween, bool autoKill = true) where T : Tween
        {
            tween.AutoKill = autoKill;
            return tween;
        }

        public static T OnUpdate<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.OnUpdateCallback = action;
            return tween;
        }

        public static T OnStepComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.OnStepCompleteCallback = action;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.OnCompleteCallback = action;
            return tween;
        }

        public static T OnKill<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.OnKillCallback = action;
            return tween;
        }

        public static T Play<T>(this T tween) where T : Tween
        {
            if (tween.Active && !tween.Completed)
            {
                tween.Playing = true;
            }
            return tween;
        }

        public static T Pause<T>(this T tween) where T : Tween
        {
            tween.Playing = false;
            return tween;
        }
    }
}
