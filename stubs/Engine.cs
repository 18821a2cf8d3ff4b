// Stands in for the Unity engine: the frame loop that the host steps, Time and Debug (written here,
// not Unity's code). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<(MonoBehaviour target, string method, float at, int frame)> invokes = new List<(MonoBehaviour, string, float, int)>();
        // the objects of the scene being built, while the start builds one
        internal static List<GameObject> loading;

        static List<MonoBehaviour> Scripts(GameObject g) => g.components.OfType<MonoBehaviour>().ToList();

        static List<GameObject> Hierarchy(GameObject g) =>
            g.transform.children.SelectMany(c => Hierarchy(c.gameObject)).Prepend(g).ToList();

        // Scripts of live, active objects, checked again as each one's turn comes
        static IEnumerable<MonoBehaviour> Running(bool started) =>
            live.ToList().SelectMany(Scripts).Where(mb => mb.started == started && !mb.destroyed && mb.gameObject.activeInHierarchy);

        internal static void Broadcast(GameObject g, string message, object arg = null)
        {
            foreach (var mb in Scripts(g)) mb.Send(message, arg);
        }

        internal static GameObject Enter(GameObject root)
        {
            Enter(Hierarchy(root));
            return root;
        }

        // Objects entering the scene wake: Awake, then OnEnable, on each script
        internal static void Enter(List<GameObject> objects)
        {
            foreach (var g in objects) { g.inScene = true; live.Add(g); }
            foreach (var g in objects)
                if (g.activeInHierarchy)
                    foreach (var mb in Scripts(g)) { mb.Send("Awake"); mb.Send("OnEnable"); }
        }

        // One frame: Start for new scripts, one fixed step with physics while time runs, Update,
        // due Invokes and coroutines, then the frame's Destroy calls and scene load take effect.
        public static void Step()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Gamepad.BeginFrame();
            foreach (var mb in Running(false)) { mb.started = true; mb.Send("Start"); }
            if (Time.timeScale > 0)
            {
                foreach (var mb in Running(true)) mb.Send("FixedUpdate");
                Physics.Simulate();
            }
            foreach (var mb in Running(true)) mb.Send("Update");
            foreach (var call in invokes.ToList())
            {
                if (Time.frameCount <= call.frame || Time.time < call.at) continue;
                invokes.Remove(call);
                if (!call.target.destroyed) call.target.Send(call.method);
            }
            foreach (var mb in Running(true))
                foreach (var c in mb.routines.ToList())
                    if (c.Due && !c.Advance()) mb.routines.Remove(c);
            while (doomed.Count > 0 || SceneManager.pending != null)
            {
                while (doomed.Count > 0) { var o = doomed[0]; doomed.RemoveAt(0); Kill(o); }
                SceneManager.LoadPending();
            }
        }

        internal static void Kill(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var h in Hierarchy(g))
                {
                    if (h.inScene) Scripts(h).ForEach(Retire);
                    h.components.ForEach(c => c.destroyed = true);
                    h.destroyed = true;
                    live.Remove(h);
                }
                g.transform.parent?.children.Remove(g.transform);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb && c.gameObject.inScene) Retire(mb);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Retire(MonoBehaviour mb)
        {
            if (mb.gameObject.activeInHierarchy) mb.Send("OnDisable");
            mb.Send("OnDestroy");
        }

        // The host ends the run: every object goes, with its OnDisable and OnDestroy, and time,
        // input and physics start over for the next run.
        public static void Quit()
        {
            while (live.Count > 0) Kill(live[0].transform.root.gameObject);
            doomed.Clear();
            invokes.Clear();
            SceneManager.pending = null;
            Time.timeScale = 1;
            Time.time = 0;
            Time.frameCount = 0;
            Physics.Reset();
            Gamepad.Reset();
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        // one fixed step of 0.02 seconds a frame, scaled
        public static float deltaTime => 0.02f * timeScale;
        internal static float time;
        internal static int frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }
}
