// Stand-in for UnityEngine: Instantiate (copies an object with its hierarchy, components and serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Unity's rule: public or [SerializeField] instance fields of a type it can serialize.</summary>
        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), true)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && CanSerialize(f.FieldType);
        }

        static bool CanSerialize(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine") || (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType);
        }

        public static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null) return original.CopyWithNewId();

            var map = new Dictionary<object, object>();
            var root = CloneTree(srcRoot, map);
            root.name = srcRoot.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            if (parent != null) root.transform.SetParent(parent, worldPositionStays && position == null);
            if (position != null) root.transform.position = position.Value;
            if (rotation != null) root.transform.rotation = rotation.Value;
            if (srcRoot.activeSelf) root.SetActive(true);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            go.SetActive(false);
            map[src] = go;
            go.tag = src.tag; go.layer = src.layer;
            var st = src.transform; var dt = go.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            foreach (var c in src.components)
                if (!(c is Transform) && !c.destroyed) map[c] = PlayerLoop.CreateComponent(go, c.GetType());
            foreach (Transform child in st.children.ToArray())
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.SetParent(dt, false);
                if (child.gameObject.activeSelf) cc.SetActive(true);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
            {
                bool all = t.Assembly == typeof(Cloner).Assembly;
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsStatic || f.IsLiteral || (!all && !IsSerialized(f))) continue;
                    f.SetValue(dst, Map(f.GetValue(src), map));
                }
            }
        }

        /// <summary>A copied field's value: objects of the copied hierarchy map to their copies, serializable
        /// classes and collections are copied (deeply), delegates are not serialized and stay empty.</summary>
        static object Map(object value, Dictionary<object, object> map)
        {
            if (value == null || value is Delegate) return null;
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var vt = value.GetType();
            if (vt.IsValueType || value is string || value is Type) return value;
            if (map.TryGetValue(value, out var done)) return done;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(vt.GetElementType(), a.Length);
                map[value] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(Map(a.GetValue(i), map), i);
                return copy;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(vt);
                map[value] = list;
                foreach (var item in (IList)value) list.Add(Map(item, map));
                return list;
            }
            if (!vt.IsDefined(typeof(SerializableAttribute), false)) return value;
            var clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
            map[value] = clone;
            for (var t = vt; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (!f.IsLiteral) f.SetValue(clone, Map(f.GetValue(value), map));
            return clone;
        }
    }
}
