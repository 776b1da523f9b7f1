// Stand-in for UnityEngine.Object: names, ids, Unity's null rule, Destroy, Instantiate and the Find look-ups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        internal bool destroyed;
        public string name { get; set; }

        public int GetInstanceID() => _id;

        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => _id;

        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            if (t > 0f) Engine.DestroyLater(obj, t);
            else Engine.pendingDestroy.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            if (typeof(GameObject) == typeof(T))
                return Engine.objects.Where(g => g.activeInHierarchy && !g.isPrefabPart).Cast<T>().ToArray();
            return Engine.objects.Where(g => g.activeInHierarchy && !g.isPrefabPart)
                .SelectMany(g => g.components).OfType<T>().Where(c => !c.destroyed).ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = Instantiate(original, null, false);
            var t = clone is GameObject g ? g.transform : ((Component)(Object)clone).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            if (original is Component c)
            {
                var index = c.gameObject.components.IndexOf(c);
                var goClone = Instantiate(c.gameObject, parent, instantiateInWorldSpace);
                return (T)(Object)goClone.components[index];
            }
            if (!(original is GameObject go))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                // With all set to true, every instance field is copied, private and non-serialized
                // ones included, while Unity clones such an object through serialization and keeps
                // only serialized fields.
                Cloner.CopyFields(original, copy, new Dictionary<object, object>(), true);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<object, object>();
            var result = Cloner.CloneHierarchy(go, map);
            result.name = go.name + "(Clone)";
            if (parent != null)
            {
                if (instantiateInWorldSpace) result.transform.SetParent(parent, true);
                else
                {
                    var lp = go.transform.localPosition; var lr = go.transform.localRotation;
                    result.transform.SetParent(parent, false);
                    result.transform.localPosition = lp; result.transform.localRotation = lr;
                }
            }
            foreach (var pair in map)
                if (pair.Key is Component src) Cloner.CopyFields(src, (Component)pair.Value, map, src.GetType().Assembly == typeof(Object).Assembly);
            Engine.Activate(result);
            return (T)(Object)result;
        }
    }

    internal static class Cloner
    {
        private static readonly Assembly Stand = typeof(Object).Assembly;

        internal static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
            dst.SetActiveRaw(src.activeSelf);
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(nc);
                if (c is Behaviour b) ((Behaviour)nc).SetEnabledRaw(b.enabled);
                map[c] = nc;
            }
            foreach (var child in src.transform.children.ToList())
            {
                var cc = CloneHierarchy(child.gameObject, map);
                cc.transform.SetParentRaw(dst.transform);
            }
            return dst;
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !all) continue;
                    if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform)) continue;
                    if (!all && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!all && (f.GetCustomAttribute<NonSerializedAttribute>() != null || typeof(Delegate).IsAssignableFrom(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        private static object CopyValue(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                    return na;
                case IDictionary d:
                    // The new dictionary gets the same keys and values without remapping any
                    // object references, while Unity does not serialize dictionaries and so does
                    // not carry their contents into a clone.
                    return Activator.CreateInstance(v.GetType(), d);
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(CopyValue(e, map));
                    return nl;
            }
            var type = v.GetType();
            // Values of types without [Serializable] are returned as they are, so the clone shares
            // the same instance, while Unity does not serialize such fields and does not copy
            // them.
            if (type.IsPrimitive || type.IsEnum || type.GetCustomAttribute<SerializableAttribute>() == null || type.Assembly != Stand && type.Namespace?.StartsWith("System") == true) return v;
            var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, copy, map, true);
            return copy;
        }
    }
}
