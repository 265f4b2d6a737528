// Stand-in for the Unity engine's player loop, written for this project: host/ calls RunFrame once a
// frame. Messages are called by reflection on the most-derived method of the name, whatever its
// access; an exception in a message is printed and the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> behaviours = new List<Component>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> destroyQueue = new List<Object>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Send(Component c, string message)
        {
            MethodInfo method;
            var key = (c.GetType(), message);
            if (!methods.TryGetValue(key, out method))
            {
                for (Type t = c.GetType(); method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = method;
            }
            if (method == null)
                return;
            try
            {
                // The return value is dropped, so a Start or other message written as an
                // IEnumerator never runs as a coroutine, whereas Unity starts such a Start as one.
                method.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        internal static void LogException(Exception e)
        {
            Console.Error.WriteLine(e);
        }

        static IEnumerable<GameObject> ActiveTree(GameObject go)
        {
            if (!go.activeInHierarchy)
                yield break;
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in ActiveTree(child.gameObject))
                    yield return g;
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour m) || m.destroyed)
                return;
            if (!m.awoken)
            {
                m.awoken = true;
                Send(m, "Awake");
            }
            if (m.enabled && m.gameObject.activeInHierarchy)
                Send(m, "OnEnable");
        }

        /// <summary>
        /// Called when go has just become active in the hierarchy: Awake once, then OnEnable.
        /// </summary>
        internal static void Activated(GameObject go)
        {
            foreach (GameObject g in ActiveTree(go).ToList())
                foreach (Component c in g.components.ToArray())
                    Wake(c);
        }

        /// <summary>
        /// Called while go is still active and about to stop being so: OnDisable, and its coroutines
        /// stop.
        /// </summary>
        internal static void Deactivating(GameObject go)
        {
            foreach (GameObject g in ActiveTree(go).ToList())
                foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    coroutines.RemoveAll(co => co.owner == m);
                    if (m.awoken && m.enabled)
                        Send(m, "OnDisable");
                }
        }

        /// <summary>
        /// The message to every started behaviour that is still enabled and active when its turn comes.
        /// </summary>
        static void SendToRunning(string message)
        {
            foreach (MonoBehaviour m in behaviours.OfType<MonoBehaviour>().Where(m => m.started).ToList())
                if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy)
                    Send(m, message);
        }

        /// <summary>
        /// One frame: Start for what has not started, FixedUpdate, Update, coroutines, then the
        /// destroys and a scene load asked for during the frame.
        /// </summary>
        public static void RunFrame()
        {
            List<MonoBehaviour> toStart;
            while ((toStart = behaviours.OfType<MonoBehaviour>().Where(m => !m.started && m.awoken && m.enabled && !m.destroyed && m.gameObject.activeInHierarchy).ToList()).Count > 0)
                foreach (MonoBehaviour m in toStart)
                {
                    m.started = true;
                    Send(m, "Start");
                }
            // FixedUpdate runs exactly once per frame here, whereas Unity runs it on its fixed
            // timestep, zero or several times in a frame.
            SendToRunning("FixedUpdate");
            // No LateUpdate is ever sent, whereas Unity calls it after Update each frame.
            SendToRunning("Update");
            foreach (Coroutine co in coroutines.ToArray())
                if (coroutines.Contains(co) && !co.Advance())
                    coroutines.Remove(co);
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o as GameObject ?? ((Component)o).gameObject);
            }
            string scene = SceneManager.pending;
            if (scene == null)
                return;
            SceneManager.pending = null;
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keep).ToList())
                DestroyNow(go);
            SceneManager.active = scene;
            SceneManager.builders[scene]();
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
                return;
            Deactivating(go);
            var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
            foreach (MonoBehaviour m in all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
                if (m.awoken)
                    Send(m, "OnDestroy");
            go.transform.parent?.children.Remove(go.transform);
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    behaviours.Remove(c);
                }
                objects.Remove(g);
            }
        }

        /// <summary>
        /// The end of the program: OnApplicationQuit to every object.
        /// </summary>
        public static void Quit()
        {
            foreach (MonoBehaviour m in behaviours.OfType<MonoBehaviour>().Where(m => m.awoken).ToList())
                Send(m, "OnApplicationQuit");
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        Stack<IEnumerator> routines = new Stack<IEnumerator>();
        float waited;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        /// <summary>
        /// Runs to the next yield; false when the coroutine has ended.
        /// </summary>
        internal bool Step()
        {
            try
            {
                while (routines.Count > 0)
                {
                    if (routines.Peek().MoveNext())
                    {
                        if (routines.Peek().Current is IEnumerator inner)
                        {
                            routines.Push(inner);
                            continue;
                        }
                        return true;
                    }
                    routines.Pop();
                }
            }
            catch (Exception e)
            {
                Engine.LogException(e);
            }
            return false;
        }

        internal bool Advance()
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
                return false;
            object current = routines.Peek().Current;
            if (current is WaitForSeconds w)
            {
                waited += Time.deltaTime;
                if (waited < w.seconds - 0.0001f)
                    return true;
                waited = 0;
            }
            else if (current is WaitUntil u && !u.predicate())
                return true;
            else if (current is Coroutine c && Engine.coroutines.Contains(c))
                return true;
            return Step();
        }
    }
}
