// Stand-in for the Unity engine's player loop (not a Unity API): used only by the host example and
// the tests to run frames, to move the pointer and to clear the scene between runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal const double Epsilon = 1e-5;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        // Guards tweens and timers, which other threads may add to.
        internal static readonly object gate = new object();
        internal static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();
        private static readonly List<(double due, Action action)> timers = new List<(double, Action)>();
        private static readonly List<(double due, Object obj)> destroys = new List<(double, Object)>();
        internal static double now;
        internal static int frameCount;

        // The folder behind Application.persistentDataPath; setting it reloads PlayerPrefs from there.
        public static string DataPath
        {
            get { return Application.persistentDataPath; }
            set
            {
                Application.dataPath = value;
                PlayerPrefs.Unload();
            }
        }

        // Where the user's pointer is, in screen pixels; Input.mousePosition reads it.
        public static Vector3 PointerPosition { get; set; }

        // Start for new components, Update, Go tweens, coroutines, Run.After timers, then pending
        // destroys, all by the time advanced by deltaTime. Exceptions from scripts are logged.
        public static void Frame(float deltaTime)
        {
            frameCount++;
            now += deltaTime;
            Time.deltaTime = deltaTime;
            var live = Behaviours();
            foreach (var mb in live)
            {
                if (mb.awoken && !mb.started && Runs(mb))
                {
                    mb.started = true;
                    Guard(() => mb.Send("Start"));
                }
            }
            foreach (var mb in live)
            {
                if (mb.started && Runs(mb))
                {
                    Guard(() => mb.Send("Update"));
                }
            }
            AbstractGoTween[] running;
            lock (gate)
            {
                running = tweens.ToArray();
            }
            foreach (var tween in running)
            {
                bool done = true;
                Guard(() => done = tween.Advance(deltaTime));
                if (done)
                {
                    lock (gate)
                    {
                        tweens.Remove(tween);
                    }
                }
            }
            foreach (var c in coroutines.ToArray())
            {
                if (!c.finished && c.lastFrame != frameCount && !c.owner.destroyed && c.owner.gameObject.activeInHierarchy)
                {
                    c.lastFrame = frameCount;
                    if (!Guard(c.Step))
                    {
                        c.finished = true;
                    }
                }
                if (c.finished || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.finished = true;
                    coroutines.Remove(c);
                }
            }
            (double due, Action action)[] due;
            lock (gate)
            {
                due = timers.Where(t => t.due <= now + Epsilon).OrderBy(t => t.due).ToArray();
                foreach (var timer in due)
                {
                    timers.Remove(timer);
                }
            }
            foreach (var timer in due)
            {
                Guard(timer.action);
            }
            foreach (var d in destroys.Where(t => t.due <= now + Epsilon).ToArray())
            {
                destroys.Remove(d);
                if (d.obj is GameObject go)
                {
                    go.DestroyNow();
                }
                else if (d.obj is Component c)
                {
                    c.DestroyNow();
                }
                else
                {
                    d.obj.destroyed = true;
                }
            }
        }

        // As in Unity, an exception thrown by a script's Start or Update, a tween, coroutine or timer
        // callback is logged and the frame goes on (a failing tween or coroutine stops).
        private static bool Guard(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
        }

        public static void RunFrames(int n, float deltaTime)
        {
            for (int i = 0; i < n; i++)
            {
                Frame(deltaTime);
            }
        }

        public static void RunFor(float seconds, float deltaTime = 1f / 60f)
        {
            RunFrames((int)Math.Ceiling(seconds / deltaTime - Epsilon), deltaTime);
        }

        // Sends OnApplicationQuit to the live behaviours and saves PlayerPrefs.
        public static void Quit()
        {
            foreach (var mb in Behaviours())
            {
                if (mb.awoken)
                {
                    mb.Send("OnApplicationQuit");
                }
            }
            PlayerPrefs.Save();
        }

        // Drops the scene, timers, tweens, pools, time and the pointer; PlayerPrefs are read again from their file.
        public static void Reset()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            coroutines.Clear();
            lock (gate)
            {
                tweens.Clear();
                timers.Clear();
            }
            destroys.Clear();
            now = 0;
            frameCount = 0;
            Time.deltaTime = 0f;
            PointerPosition = Vector3.zero;
            EventSystems.EventSystem.current = null;
            TrashMan.Clear();
            OneSignal.Clear();
            PlayerPrefs.Unload();
        }

        internal static void AddTimer(float delay, Action action)
        {
            lock (gate)
            {
                timers.Add((now + delay, action));
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add((now + delay, obj));
        }

        private static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
            {
                foreach (var c in go.components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        private static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabledFlag && mb.gameObject.activeInHierarchy;
        }
    }
}
