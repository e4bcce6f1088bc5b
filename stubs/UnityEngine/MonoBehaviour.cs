// Stand-in for the Unity engine (not the engine): MonoBehaviour, coroutines, Invoke and
// CancelInvoke. Messages (Awake, OnEnable, Start, Update, OnDisable, OnTriggerEnter2D,
// OnApplicationQuit) are sent by EnginePlayer, found by name at any access level.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, notified;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            c.Step();
            if (!c.done) EnginePlayer.coroutines.Add(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;

        public void Invoke(string methodName, float time) =>
            EnginePlayer.invokes.Add(new EnginePlayer.Invocation { owner = this, method = methodName, due = EnginePlayer.clock + time });

        public void CancelInvoke(string methodName) => EnginePlayer.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        object wait;
        double resumeAt;
        int frame;

        internal bool Due => wait is WaitForSeconds ? EnginePlayer.clock >= resumeAt - 1e-6
            : wait is AsyncOperation op ? op.isDone : frame < EnginePlayer.frameCount;

        // Runs to the next yield. A coroutine stopped while it runs reaches that yield and ends.
        internal void Step()
        {
            frame = EnginePlayer.frameCount;
            if (!routine.MoveNext() || done) { done = true; return; }
            wait = routine.Current;
            if (wait is WaitForSeconds w) resumeAt = EnginePlayer.clock + w.seconds;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}
