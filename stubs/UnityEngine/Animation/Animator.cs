// Stand-in for the Animator: parameters by name or hash, and clips that send animation events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        class Clip
        {
            public int param;
            public float value, length, elapsed = -1;
            public (float time, string function)[] events;
            public int next;
        }

        List<int> _ids = new List<int>();
        List<float> _values = new List<float>();
        List<Clip> _clips = new List<Clip>();

        public float speed { get; set; } = 1;

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        internal void AddClip(string parameter, float value, float length, params (float time, string function)[] events)
        {
            _clips.Add(new Clip { param = StringToHash(parameter), value = value, length = length, events = events });
        }

        float Get(int id)
        {
            int i = _ids.IndexOf(id);
            return i < 0 ? 0 : _values[i];
        }

        void Store(int id, float v)
        {
            int i = _ids.IndexOf(id);
            // Any id is stored the first time it is set here; Unity warns that a parameter missing
            // from the controller does not exist.
            if (i < 0) { _ids.Add(id); _values.Add(v); } else _values[i] = v;
        }

        bool Set(int id, float v, bool trigger = false)
        {
            float old = Get(id);
            Store(id, v);
            bool started = false;
            foreach (var c in _clips) {
                if (c.param != id) continue;
                if (c.value == v && old != v) { c.elapsed = 0; c.next = 0; started = true; }
                else if (c.value != v && !trigger) c.elapsed = -1;
            }
            return started;
        }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => Set(id, value ? 1 : 0);
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => Get(id) != 0;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => Set(id, value);
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => (int)Get(id);
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => Set(id, value);
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id)
        {
            if (Set(id, 1, true)) Store(id, 0);
        }

        internal override void EngineLateUpdate()
        {
            float dt = Time.deltaTime * speed;
            foreach (var c in _clips.ToArray()) {
                if (c.elapsed < 0) continue;
                c.elapsed += dt;
                while (c.elapsed >= 0 && c.next < c.events.Length && c.events[c.next].time <= c.elapsed)
                    gameObject.SendMessage(c.events[c.next++].function);
                if (c.elapsed >= c.length) c.elapsed = -1;
            }
        }
    }
}
