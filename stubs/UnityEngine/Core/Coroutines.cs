// Stand-in for UnityEngine's coroutine types (the engine is not here): Coroutine and the yield
// instructions, resumed by EngineHost's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Fixed, Routine }
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string name;
        internal string invoke;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Wait wait;
        internal double until;
        internal int frame;
        internal Coroutine awaited, waiter;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string name)
        {
            this.owner = owner; this.root = root; this.name = name;
            stack.Push(root);
        }

        internal void Finish()
        {
            if (done) return;
            done = true;
            owner.routines?.Remove(this);
        }

        internal bool Ready(Wait phase)
        {
            if (done) return false;
            if (owner.destroyed) { Finish(); return false; }
            switch (wait)
            {
                case Wait.Frame: return phase == Wait.Frame && frame < Time.frameCount;
                case Wait.Seconds: return phase == Wait.Frame && frame < Time.frameCount && Time.clock >= until;
                case Wait.Routine: return phase == Wait.Frame && awaited.done;
                default: return phase == wait;
            }
        }

        // Runs the routine until its next wait; nested enumerators (and CustomYieldInstructions) run in place.
        internal void Step()
        {
            while (!done)
            {
                var e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception x) { Debug.LogException(x); Finish(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Finish();
                        if (waiter != null && waiter.awaited == this && !waiter.done) waiter.Step();
                        return;
                    }
                    continue;
                }
                frame = Time.frameCount;
                switch (e.Current)
                {
                    case WaitForSeconds w: wait = Wait.Seconds; until = Time.clock + w.seconds; return;
                    case WaitForEndOfFrame _: wait = Wait.EndOfFrame; return;
                    case WaitForFixedUpdate _: wait = Wait.Fixed; return;
                    case Coroutine c: if (c.done) continue; wait = Wait.Routine; awaited = c; c.waiter = this; return;
                    case IEnumerator n: stack.Push(n); continue;
                    default: wait = Wait.Frame; return;
                }
            }
        }
    }
}
