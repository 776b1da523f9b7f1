// Stand-in for Unity's player loop: scene loading, the message order, frames and game time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static partial class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<(Object obj, float at)> delayedDestroy = new List<(Object, float)>();
        private static Action _builder, _pendingLoad;
        private static float _fixedTime;
        internal static bool Loading;
        internal static bool QuitRequested;
        internal static string SceneName = "Game";
        internal static event Action BeforeUpdate;

        static partial void SimulatePhysics(float dt);

        internal static void LoadScene(Action build)
        {
            _builder = build;
            Unload();
            Loading = true;
            try { build(); }
            finally { Loading = false; }
            foreach (var g in objects.ToList()) if (g.transform.parent == null) Activate(g);
        }

        internal static void Reload() => _pendingLoad = _builder;

        internal static void Unload()
        {
            foreach (var g in objects.ToList()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear();
        }

        internal static IEnumerable<T> LiveComponents<T>() where T : Component =>
            objects.Where(g => g.live).SelectMany(g => g.components.OfType<T>()).Where(c => c.live).ToList();

        internal static void Activate(GameObject g)
        {
            if (Loading || g.isPrefabPart || !g.activeInHierarchy) return;
            g.awakened = true;
            foreach (var c in g.components.ToList()) Awaken(c);
            foreach (var child in g.transform.children.ToList()) Activate(child.gameObject);
        }

        internal static void Awaken(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (c is Behaviour b && b.live) Send(c, "OnEnable");
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (var c in g.components.ToList())
            {
                if (c is Behaviour b && b.enabled && c.awoken) Send(c, "OnDisable");
                (c as MonoBehaviour)?.routines.Clear();
            }
            foreach (var child in g.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void Send(Component c, string message)
        {
            if (!(c is Behaviour)) return;
            try { Messages.Call(c, message); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void DestroyLater(Object obj, float t) => delayedDestroy.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy && g.awakened) Deactivate(g);
                g.destroyed = true;
                foreach (var child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in g.components.ToList()) { if (c.awoken) Send(c, "OnDestroy"); c.destroyed = true; }
                g.transform.SetParentRaw(null);
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.live) Send(c, "OnDisable");
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void ForLive(Action<Component> action)
        {
            foreach (var g in objects.ToList())
            {
                if (!g.live) continue;
                foreach (var c in g.components.ToList())
                {
                    if (!c.live) continue;
                    try { action(c); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }

        // Only to started behaviours: one activated during this frame gets Start before its first Update.
        private static void Broadcast(string message) => ForLive(c => { if (c.started) Send(c, message); });

        internal static void Frame()
        {
            Devices.BeginFrame();
            // Every frame advances exactly 1/60 s of unscaled time, scaled by timeScale for game
            // time; Unity measures the real time between frames and caps deltaTime at
            // Time.maximumDeltaTime.
            var dt = Time.timeScale / 60f;
            Time.unscaledDeltaTime = 1f / 60f;
            Time.deltaTime = dt;
            Time.frameCount++;
            BeforeUpdate?.Invoke();
            StartPending();
            while (_fixedTime + Time.fixedDeltaTime <= Time.time + dt && Time.timeScale > 0f)
            {
                _fixedTime += Time.fixedDeltaTime;
                var saved = Time.time;
                Time.time = _fixedTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                SimulatePhysics(Time.fixedDeltaTime);
                Time.time = saved;
                Time.deltaTime = dt;
            }
            Time.time += dt;
            Time.unscaledTime += Time.unscaledDeltaTime;
            ForLive(c => c.EngineEarlyUpdate());
            StartPending();
            Broadcast("Update");
            ForLive(c => (c as MonoBehaviour)?.StepRoutines());
            ForLive(c => c.EngineLateUpdate());
            Broadcast("LateUpdate");
            foreach (var d in delayedDestroy.Where(d => d.at <= Time.time).ToList())
            {
                delayedDestroy.Remove(d);
                pendingDestroy.Add(d.obj);
            }
            foreach (var o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();
            if (_pendingLoad != null)
            {
                var load = _pendingLoad;
                _pendingLoad = null;
                LoadScene(load);
            }
            Devices.EndFrame();
        }

        private static void StartPending() => ForLive(c =>
        {
            if (c.started || !(c is Behaviour)) return;
            c.started = true;
            Send(c, "Start");
        });
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }
}
