// Stand-in only (not a Unity API): how Object.Instantiate copies a GameObject with its children and
// components. As in Unity, a script's serialized fields are copied (public ones and [SerializeField]
// ones, arrays, lists and [Serializable] classes deeply), others keep their initial values, and a
// reference to an object inside the original points to its copy inside the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, Vector3 position, Quaternion rotation, bool local)
        {
            GameObject srcGo = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            bool wasCreatingAssets = EngineLoop.CreatingAssets;
            EngineLoop.CreatingAssets = false;
            EngineLoop.BeginLoading();
            GameObject copy;
            try
            {
                copy = CopyTree(srcGo, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                    if (pair.Key is Component && pair.Key.GetType() != typeof(Transform)) CopyFields(pair.Key, pair.Value, map);
                copy.name = srcGo.name + "(Clone)";
                copy.sceneHandle = SceneManager.ActiveHandle;
                if (parent != null) copy.transform.SetParent(parent, false);
                if (local) { copy.transform.localPosition = position; copy.transform.localRotation = rotation; }
                else { copy.transform.position = position; copy.transform.rotation = rotation; }
            }
            finally
            {
                EngineLoop.CreatingAssets = wasCreatingAssets;
            }
            EngineLoop.EndLoading(new[] { copy });
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            map[src] = go;
            go.tag = src.tag;
            go.layer = src.layer;
            if (!src.activeSelf) go.SetActive(false);
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                Component cc = c is Transform && c.GetType() == typeof(Transform) ? go.transform : go.AddComponent(c.GetType());
                map[c] = cc;
                if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
            }
            Transform t = go.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            foreach (Transform child in src.transform.Children())
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.SetParent(t, false);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            bool stub = src.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = src.GetType(); t != null && t != typeof(Transform) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool stubType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!stubType && !(Serialized(f) && CanSerialize(f.FieldType))) continue;
                    f.SetValue(dst, Copy(f.GetValue(src), map, 0));
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute))) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        static bool CanSerialize(Type type)
        {
            // Any struct passes here, while Unity serializes a custom struct only when it carries
            // [Serializable], so such a field is copied here but keeps its initial value in Unity.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType || typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return CanSerialize(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(type.GetGenericArguments()[0]);
            return type.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(type);
        }

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null value of a [Serializable] class stays null in the clone, while Unity's
            // serializer turns it into a new instance.
            if (value == null) return null;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type type = value.GetType();
            // Past ten levels of nesting a reference value is handed over as it is, so the clone
            // shares it with the original, while Unity stops serializing at that depth.
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType || depth > 10) return value;
            if (value is Array array)
            {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList result = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) result.Add(Copy(item, map, depth + 1));
                return result;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                // The copy takes the value's runtime type, so a derived instance stays derived,
                // while Unity's plain serialization rebuilds such a field as its declared type.
                object result = Activator.CreateInstance(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Fields))
                        if (!f.IsInitOnly && !f.IsLiteral && Serialized(f) && CanSerialize(f.FieldType)) f.SetValue(result, Copy(f.GetValue(value), map, depth + 1));
                return result;
            }
            return value;
        }

        class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return o.GetInstanceID(); }
        }
    }
}
