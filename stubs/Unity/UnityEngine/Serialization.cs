// Stands in for Unity's serializer rules: which fields are serialized, their non-null defaults, and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

#pragma warning disable SYSLIB0050 // Unity honours [Serializable] and [NonSerialized]
namespace UnityEngine
{
    internal static class Ser
    {
        /// <summary>
        /// Serializable objects nested deeper than MaxDepth are left unfilled by ApplyDefaults and,
        /// on Instantiate, shared by reference rather than copied, while Unity's serializer stops
        /// at a nesting depth of 10.
        /// </summary>
        const int MaxDepth = 7;
        static readonly ConcurrentDictionary<Type, FieldInfo[]> cache = new ConcurrentDictionary<Type, FieldInfo[]>();

        /// <summary>Public or [SerializeField] instance fields of serializable types, base class fields first.</summary>
        internal static FieldInfo[] Fields(Type t) => cache.GetOrAdd(t, type =>
        {
            var chain = new List<Type>();
            for (var k = type; k is not null && k != typeof(object) && k != typeof(Object); k = k.BaseType) chain.Insert(0, k);
            return chain.SelectMany(k => k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType))
                .ToArray();
        });

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (IsList(t)) return IsElement(t.GetGenericArguments()[0]);
            return IsSerializableClass(t);
        }

        static bool IsElement(Type e) => !e.IsArray && !IsList(e) && IsSerializable(e);

        internal static bool IsSerializableClass(Type t) =>
            (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
            && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;

        internal static object New(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is not null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>Null strings, lists, arrays and [Serializable] class fields get empty values, as Unity's serializer leaves them;
        /// deep also fills inside the instances, lists and arrays already there (as loading a scene or cloning does).</summary>
        internal static void ApplyDefaults(object o, bool deep = false, int depth = 0)
        {
            if (depth > MaxDepth) return;
            foreach (var f in Fields(o.GetType()))
            {
                var v = f.GetValue(o);
                if (v is null && Empty(f.FieldType, depth) is object e) f.SetValue(o, e);
                else if (deep && v is not null) Deepen(v, depth);
            }
        }

        static object Empty(Type t, int depth)
        {
            if (t.IsValueType || typeof(Object).IsAssignableFrom(t)) return null;
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            var v = New(t);
            ApplyDefaults(v, false, depth + 1);
            return v;
        }

        static void Deepen(object v, int depth)
        {
            if (v is IList l && (v is Array || IsList(v.GetType())))
            {
                var et = v is Array ? v.GetType().GetElementType() : v.GetType().GetGenericArguments()[0];
                for (int i = 0; i < l.Count; i++)
                    if (l[i] is null) l[i] = Empty(et, depth);
                    else Deepen(l[i], depth);
            }
            else if (v is not string && v is not Object && !v.GetType().IsValueType && IsSerializableClass(v.GetType()))
                ApplyDefaults(v, true, depth + 1);
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
        }

        /// <summary>Deep copy of serialized data; references to objects inside the cloned hierarchy point at their clones.</summary>
        static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string: return v;
                case Array a:
                {
                    var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) r.SetValue(CloneValue(a.GetValue(i), map, depth), i);
                    return r;
                }
                case UnityEventBase e: return e.Clone(map);
                case IList l when IsList(v.GetType()):
                {
                    var r = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) r.Add(CloneValue(x, map, depth));
                    return r;
                }
            }
            var t = v.GetType();
            if (t.IsValueType || depth > MaxDepth || !IsSerializableClass(t)) return v;
            var c = New(t);
            CopyFields(v, c, map, depth + 1);
            return c;
        }

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is not GameObject && original is not Component)
            {
                var copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var src = original as GameObject ?? ((Component)original).go;
            var pairs = new List<(Component, Component)>();
            GameObject root;
            Engine.suspend++;
            try
            {
                root = CloneTree(src, parent, map, pairs);
                foreach (var (a, b) in pairs)
                {
                    CopyFields(a, b, map);
                    if (a is Behaviour ba) ((Behaviour)b).en = ba.en;
                    ApplyDefaults(b, true);
                }
            }
            finally { Engine.suspend--; }
            root.name = src.name + "(Clone)";
            Engine.Refresh(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject s, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(s.name) { active = s.active, tag = s.tag };
            var kids = s.transform.children.ToArray();
            RectTransform st = (RectTransform)s.transform, gt = (RectTransform)g.transform;
            map[s] = g;
            map[st] = gt;
            gt.lp = st.lp; gt.lr = st.lr; gt.ls = st.ls;
            gt.sizeDelta = st.sizeDelta; gt.anchorMin = st.anchorMin; gt.anchorMax = st.anchorMax;
            if (parent is not null) { gt.parentT = parent; parent.children.Add(gt); }
            foreach (var c in s.components)
            {
                if (c is Transform) continue;
                var n = (Component)New(c.GetType());
                n.go = g;
                g.components.Add(n);
                Engine.comps.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in kids) CloneTree(child.go, gt, map, pairs);
            return g;
        }
    }
}
