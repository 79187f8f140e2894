// Stand-in for Unity's coroutine types (UnityEngine.CoreModule): driven by EngineLoop after Update, FixedUpdate or at frame end.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A coroutine keeps a stack of enumerators, so a yielded IEnumerator runs inline until it
    /// ends. Each yield records which loop phase, frame and time it may resume at, and EngineLoop
    /// checks Ready only in the matching phase.
    /// </summary>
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

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal const int Frame = 0, Fixed = 1, EndOfFrame = 2;
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string method;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object wait;
        private int frame, tick;
        private double until;
        internal int kind;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string method)
        {
            this.owner = owner;
            this.root = root;
            this.method = method;
            stack.Push(root);
        }

        internal bool Ready()
        {
            if (tick >= EngineLoop.tick) return false;
            if (kind != Frame) return true;
            return Time.frameCount > frame && Time.now + 1e-9 >= until && !(wait is AsyncOperation op && !op.isDone) && !(wait is Coroutine co && !co.done);
        }

        internal void Advance()
        {
            while (!done)
            {
                if (stack.Count == 0)
                {
                    done = true;
                    foreach (Coroutine c in EngineLoop.coroutines.ToArray())
                    {
                        if (!c.done && c.wait == this) c.Advance();
                    }
                    return;
                }
                IEnumerator e = stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    done = true;
                    return;
                }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                wait = e.Current;
                if (wait is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                kind = wait is WaitForFixedUpdate ? Fixed : wait is WaitForEndOfFrame ? EndOfFrame : Frame;
                frame = Time.frameCount;
                tick = EngineLoop.tick;
                until = wait is WaitForSeconds w ? Time.now + w.seconds : 0;
                return;
            }
        }
    }
}
