// Stand-in for the Unity engine: what a coroutine may yield (YieldInstruction, Coroutine,
// WaitForSeconds, AsyncOperation) and the wait interface the coroutine runner checks.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // Something a coroutine waits on until IsDone (WWW, AsyncOperation).
    internal interface IYieldWait
    {
        bool IsDone { get; }
    }

    public class YieldInstruction
    {
    }

    // A running coroutine: a stack of enumerators (nested ones on top) and what the top one waits on.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal double resumeAt;
        internal int lastFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        // Its owner is not destroyed and is active in the hierarchy.
        internal bool OwnerLive
        {
            get { return !owner.destroyed && owner.gameObject.activeInHierarchy; }
        }

        internal bool Ready
        {
            get
            {
                if (waitingOn == null) return true;
                if (waitingOn is WaitForSeconds) return Time.gameTime + 1e-6 >= resumeAt;
                if (waitingOn is IYieldWait wait) return wait.IsDone;
                if (waitingOn is Coroutine inner) return inner.done;
                return true;
            }
        }

        // Runs until the next yield of something to wait on, or the end.
        internal void Advance()
        {
            lastFrame = Time.frameCount;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (System.Exception e)
                {
                    done = true;
                    Debug.LogException(e);
                    return;
                }
                if (!more) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitingOn = y;
                if (y is WaitForSeconds w) resumeAt = Time.gameTime + w.seconds;
                if (y is Coroutine c && c.done) continue;
                return;
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Done once Application.LoadLevelAsync's scene has been built.
    public class AsyncOperation : YieldInstruction, IYieldWait
    {
        internal bool done;

        bool IYieldWait.IsDone { get { return done; } }
    }
}
