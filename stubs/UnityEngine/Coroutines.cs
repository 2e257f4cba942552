// Stand-in for Unity's coroutines and yield instructions (WaitForSeconds, WaitForFixedUpdate,
// WaitForEndOfFrame, CustomYieldInstruction), run by EngineLoop's frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int stepFrame;
        internal double resumeTime;
        internal bool finished;
    }

    internal static class Coroutines
    {
        internal enum Phase
        {
            Fixed,
            Update,
            EndOfFrame
        }

        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException("routine");
            }
            if (!Object.IsAlive(owner) || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError(string.Format("Coroutine couldn't be started because the game object '{0}' is inactive!", owner.name));
                return null;
            }
            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void Step(Coroutine coroutine)
        {
            while (!coroutine.finished)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception exception)
                {
                    EngineLoop.ReportException(exception, coroutine.owner, "coroutine");
                    Finish(coroutine);
                    return;
                }
                if (coroutine.finished)
                {
                    return;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    if (coroutine.stack.Count == 0)
                    {
                        Finish(coroutine);
                        ResumeWaiters(coroutine);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    coroutine.stack.Push((IEnumerator)current);
                    continue;
                }
                coroutine.waitFor = current;
                coroutine.stepFrame = Time.frameCount;
                if (current is WaitForSeconds)
                {
                    coroutine.resumeTime = Time.timeExact + ((WaitForSeconds)current).seconds;
                }
                return;
            }
        }

        // A coroutine that yielded another one goes on in the same frame the other one ends.
        private static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine waiter in running.ToArray())
            {
                if (ReferenceEquals(waiter.waitFor, finished) && !waiter.finished)
                {
                    waiter.waitFor = null;
                    Step(waiter);
                }
            }
        }

        private static bool CanResume(Coroutine coroutine, Phase phase)
        {
            object wait = coroutine.waitFor;
            if (wait is WaitForFixedUpdate)
            {
                // The fixed phase runs once per frame, so this resumes at most once per frame. In
                // Unity, fixed steps can run zero or several times in one frame.
                return phase == Phase.Fixed && coroutine.stepFrame < Time.frameCount;
            }
            if (wait is WaitForEndOfFrame)
            {
                return phase == Phase.EndOfFrame;
            }
            if (phase != Phase.Update || coroutine.stepFrame >= Time.frameCount)
            {
                return false;
            }
            if (wait is WaitForSeconds)
            {
                return Time.timeExact >= coroutine.resumeTime - 1e-6;
            }
            if (wait is Coroutine)
            {
                return ((Coroutine)wait).finished;
            }
            if (wait is AsyncOperation)
            {
                return ((AsyncOperation)wait).isDone;
            }
            return true;
        }

        internal static void Run(Phase phase)
        {
            foreach (Coroutine coroutine in running.ToArray())
            {
                if (coroutine.finished)
                {
                    continue;
                }
                if (!Object.IsAlive(coroutine.owner) || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    Finish(coroutine);
                    continue;
                }
                if (CanResume(coroutine, phase))
                {
                    coroutine.waitFor = null;
                    Step(coroutine);
                }
            }
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.finished = true;
            running.Remove(coroutine);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in running.ToArray())
            {
                if (ReferenceEquals(coroutine.owner, owner))
                {
                    Finish(coroutine);
                }
            }
        }
    }
}
