// Stand-in for Unity's engine: UnityEngine.Object (identity, Instantiate as a deep copy, Destroy, Unity's null).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        int m_InstanceID = ++s_NextId;
        string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public int GetInstanceID() { return m_InstanceID; }

        public override string ToString() { return this == null ? "null" : name + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }

        public override int GetHashCode() { return m_InstanceID; }

        static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null || (object)b == null) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        // ---- destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Scene.pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj) { Scene.DestroyNow(obj); }

        /// <summary>
        /// This does nothing here; in Unity it keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        // ---- find ----
        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            var all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in Scene.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (var c in go.m_Components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) list.Add(c);
            }
            return list.ToArray();
        }

        // ---- instantiate ----
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        /// <summary>
        /// Unity also has Instantiate overloads taking a parent or a position and rotation; only
        /// this form exists here.
        /// </summary>
        public static Object Instantiate(Object original) { return Clone(original); }

        // Plain objects (sprites, materials...) are copied member by member.
        internal virtual Object CloneObject()
        {
            var o = (Object)MemberwiseClone();
            o.m_InstanceID = ++s_NextId;
            return o;
        }

        static Object Clone(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = original.CloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Value is Component c) CopyFields((Component)pair.Key, c, map);
            Scene.Activate(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src, map);
            foreach (Transform child in src.transform)
            {
                var c = CloneTree(child.gameObject, map);
                c.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(c.transform);
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        // As Unity's serializer: public and [SerializeField] fields are copied (all fields of the stand-in's own
        // types), references into the copied tree point at the copies, arrays and lists are new.
        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            var type = from.GetType();
            if (!s_Fields.TryGetValue(type, out var fields))
            {
                var list = new List<FieldInfo>();
                for (var t = type; t != typeof(Transform) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                        if (t.Assembly != typeof(Object).Assembly && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                        list.Add(f);
                    }
                s_Fields[type] = fields = list.ToArray();
            }
            foreach (var f in fields)
            {
                object v = f.GetValue(from);
                if (v == null || v is string || f.FieldType.IsValueType) { f.SetValue(to, v); continue; }
                if (v is Object o) { f.SetValue(to, map.TryGetValue(o, out var m) ? m : o); continue; }
                if (v is Array arr)
                {
                    // The array is a shallow copy, so [Serializable] class elements are shared,
                    // where Unity would copy them.
                    var a = (Array)arr.Clone();
                    for (int i = 0; i < a.Length; i++)
                        if (a.GetValue(i) is Object e && map.TryGetValue(e, out var me)) a.SetValue(me, i);
                    f.SetValue(to, a);
                    continue;
                }
                if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                {
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(e is Object eo && map.TryGetValue(eo, out var me) ? me : e);
                    f.SetValue(to, nl);
                    continue;
                }
                // Any other reference keeps the copy's own value if set, else shares the
                // original's object; Unity's serializer gives the copy its own deep copy of a
                // [Serializable] class.
                if (f.GetValue(to) == null) f.SetValue(to, v);
            }
        }
    }
}
