// Stand-in for Unity's serializer as Instantiate uses it: which fields are serialized, and the deep copy of objects and hierarchies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    internal static class Serial
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> unityFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, (FieldInfo, bool)[]> copyFields = new Dictionary<Type, (FieldInfo, bool)[]>();

        internal static bool IsStandIn(Type t) => t.Assembly == typeof(Object).Assembly;

        private static bool IsSystem(Type t) => t.Namespace != null && t.Namespace.StartsWith("System");

        private static bool Stop(Type t) => t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || IsSystem(t);

        private static List<Type> Chain(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; !Stop(t); t = t.BaseType) chain.Insert(0, t);
            return chain;
        }

        internal static bool IsData(Type t)
        {
            if (t.IsAbstract || t.IsPrimitive || t.IsEnum || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t) || IsSystem(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace != null && t.Namespace.StartsWith("UnityEngine"));
        }

        internal static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        private static bool Plain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsData(t);

        private static bool CanSerialize(Type t) => Plain(t) || (ElementType(t) is Type e && Plain(e));

        private static bool IsSerialized(FieldInfo f) => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && CanSerialize(f.FieldType);

        internal static FieldInfo[] Fields(Type type)
        {
            if (unityFields.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            foreach (Type t in Chain(type))
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (IsSerialized(f)) list.Add(f);
                }
            }
            return unityFields[type] = list.ToArray();
        }

        internal static (FieldInfo field, bool all)[] CopyFields(Type type)
        {
            if (copyFields.TryGetValue(type, out var found)) return found;
            var list = new List<(FieldInfo, bool)>();
            foreach (Type t in Chain(type))
            {
                bool all = IsStandIn(t);
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (all ? !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsLiteral : IsSerialized(f)) list.Add((f, all));
                }
            }
            return copyFields[type] = list.ToArray();
        }

        internal static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(t, true);
            ConstructorInfo c = t.IsAbstract ? null : Array.Find(t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), k => Array.TrueForAll(k.GetParameters(), p => p.ParameterType.IsValueType));
            if (c != null) return c.Invoke(Array.ConvertAll(c.GetParameters(), p => Activator.CreateInstance(p.ParameterType)));
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static object Default(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (ElementType(t) != null) return New(t);
            if (IsData(t) && !t.IsValueType && depth < 8) return FillDefaults(New(t), depth + 1);
            return null;
        }

        internal static object FillDefaults(object o, int depth = 0)
        {
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                if (f.GetValue(o) == null) f.SetValue(o, Default(f.FieldType, depth));
            }
            return o;
        }
    }

    internal sealed class Cloner
    {
        private readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var cloner = new Cloner();
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if (source == null)
            {
                var copy = (Object)Serial.New(original.GetType());
                cloner.map[original] = copy;
                cloner.CopyFields(original, copy, 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject s) EngineLoop.Created(s);
                return copy;
            }
            EngineLoop.BeginDefer();
            try
            {
                GameObject root = cloner.Tree(source);
                foreach (KeyValuePair<object, object> pair in cloner.map)
                {
                    if (pair.Key is Component c && !(c is Transform)) cloner.CopyFields(c, pair.Value, 0);
                }
                root.objectName = source.objectName + "(Clone)";
                Transform rt = root.transform;
                if (parent != null)
                {
                    rt.SetParent(parent, false);
                }
                else
                {
                    rt.position = position ?? source.transform.position;
                    rt.rotation = rotation ?? source.transform.rotation;
                    rt.localScale = source.transform.lossyScale;
                }
                return (Object)cloner.map[original];
            }
            finally
            {
                EngineLoop.EndDefer();
            }
        }

        private GameObject Tree(GameObject source)
        {
            var g = new GameObject(source.objectName);
            if (source.transform is RectTransform) g.AddComponent(typeof(RectTransform));
            g.transform.CopyLocal(source.transform);
            g.tag = source.tag;
            g.layer = source.layer;
            g.hideFlags = source.hideFlags;
            g.active = source.active;
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Serial.New(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).isEnabled = b.isEnabled;
                map[c] = copy;
                g.Attach(copy);
            }
            foreach (Transform child in source.transform.children)
            {
                Transform t = Tree(child.go).transform;
                t.parentT = g.transform;
                g.transform.children.Add(t);
            }
            return g;
        }

        private void CopyFields(object source, object target, int depth)
        {
            (source as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach ((FieldInfo f, bool all) in Serial.CopyFields(source.GetType()))
            {
                f.SetValue(target, Copy(f.GetValue(source), f.FieldType, all, depth + 1));
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        private object Copy(object value, Type type, bool all, int depth)
        {
            if (value == null) return all ? null : Serial.Default(type, depth);
            Type t = value.GetType();
            if (value is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Delegate d) return Retarget(d);
            if (depth > 10) return all ? value : null;
            if (value is Array a)
            {
                Type e = t.GetElementType();
                Array copy = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), e, all, depth), i);
                return copy;
            }
            if (Serial.ElementType(t) is Type le)
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)value) list.Add(Copy(x, le, all, depth));
                return list;
            }
            if (all && value is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry en in dict) copy[Copy(en.Key, typeof(object), true, depth)] = Copy(en.Value, typeof(object), true, depth);
                return copy;
            }
            if (Serial.IsData(t) && !(t.IsValueType && t.Namespace == "UnityEngine"))
            {
                object copy = Serial.New(t);
                CopyFields(value, copy, depth);
                return copy;
            }
            return value;
        }

        private Delegate Retarget(Delegate d)
        {
            Delegate result = null;
            foreach (Delegate x in d.GetInvocationList())
            {
                result = Delegate.Combine(result, x.Target is Object o && map.TryGetValue(o, out object target) ? Delegate.CreateDelegate(x.GetType(), target, x.Method) : x);
            }
            return result;
        }
    }
}
