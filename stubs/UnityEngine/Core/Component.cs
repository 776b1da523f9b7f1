// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the scripts' base classes, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public new string name { get => gameObject.name; set => gameObject.name = value; }
        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        internal virtual bool live => !destroyed && gameObject.live;

        internal virtual void EngineEarlyUpdate() { }
        internal virtual void EngineLateUpdate() { }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        internal override bool live => _enabled && base.live;

        internal void SetEnabledRaw(bool value) => _enabled = value;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (!gameObject.live) return;
                if (value) Engine.Awaken(this);
                else Engine.Send(this, "OnDisable");
            }
        }

        public bool isActiveAndEnabled => live;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Routine> routines = new List<Routine>();

        public static void print(object message) => Debug.Log(message);

        /// <summary>
        /// This runs the body up to its first yield even on an inactive object; Unity refuses to
        /// start a coroutine there and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var r = new Routine { owner = this, body = routine };
            routines.Add(r);
            r.Step();
            return r.handle;
        }

        public void Invoke(string methodName, float time) =>
            StartCoroutine(Delayed(methodName, time));

        private IEnumerator Delayed(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Messages.Call(this, methodName);
        }

        internal void StepRoutines()
        {
            foreach (var r in routines.ToArray())
                if (routines.Contains(r) && r.waitUntil <= Time.time) r.Step();
        }
    }

    internal class Routine
    {
        internal MonoBehaviour owner;
        internal IEnumerator body;
        internal float waitUntil;
        internal readonly Coroutine handle = new Coroutine();

        internal void Step()
        {
            if (!body.MoveNext())
            {
                owner.routines.Remove(this);
                return;
            }
            // Only WaitForSeconds delays the next step; any other yielded object, a Coroutine
            // included, resumes the next frame, whereas Unity waits for a yielded Coroutine to
            // finish.
            waitUntil = body.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
            if (body.Current == null) waitUntil += 1e-6f;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
