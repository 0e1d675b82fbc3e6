// Stand-in for the Unity engine (UnityEngine): MonoBehaviour (life-cycle messages, coroutines, InvokeRepeating),
// Coroutine and the yield instructions. Not Unity's code.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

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

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool finished, invoke;
        internal object wait;
        internal int readyFrame, stamp;
        internal float until;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        // Brings the messages up to date with the object's state: Awake once active, OnEnable/OnDisable
        // as the component becomes live or stops being live; coroutines end when the object is inactive.
        internal void Refresh()
        {
            if (destroyed || go == null || go.asset || EngineHost.loading) return;
            if (!awoken && go.activeInHierarchy)
            {
                awoken = true;
                EngineHost.Call(this, "Awake");
                if (destroyed) return;
            }
            bool want = en && go.activeInHierarchy;
            if (want && !live) { live = true; EngineHost.Call(this, "OnEnable"); }
            else if (!want && live) { live = false; EngineHost.Call(this, "OnDisable"); }
            if (!go.activeInHierarchy) EngineHost.StopCoroutines(this, null, true);
        }

        public static void print(object message) => Debug.Log(message);

        /// <summary>
        /// A repeatRate of 0 or less is passed on unchecked here, while Unity throws an exception
        /// for a repeat rate that is not above zero.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine, null, false);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName, value != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
            return EngineHost.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName, false);
        }
        public void StopCoroutine(string methodName) => EngineHost.StopCoroutines(this, methodName, false);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (EngineHost.FindMethod(GetType(), methodName, false) == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            EngineHost.StartCoroutine(this, Invoker(methodName, time, repeatRate), methodName, true);
        }
        IEnumerator Invoker(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                EngineHost.Call(this, methodName);
                yield return new WaitForSeconds(repeatRate);
            }
        }
    }
}
