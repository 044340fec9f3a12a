// Stands in for UnityEngine.Object (Unity's null semantics, Instantiate, Destroy, Find) and ScriptableObject.
using System;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = Interlocked.Increment(ref nextId);
        string objectName = "";
        internal bool destroyed;

        internal virtual bool Alive => !destroyed;
        /// <summary>
        /// Reading name on a destroyed object returns the stored name here, unlike Unity, which
        /// throws MissingReferenceException.
        /// </summary>
        public virtual string name { get => objectName; set => objectName = value; }
        public int GetInstanceID() => id;
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && !Alive;

        /// <summary>False for null and for destroyed objects, as in Unity.</summary>
        public static implicit operator bool(Object o) => o is not null && o.Alive;
        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || !b.Alive;
            if (b is null) return !a.Alive;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>Clones a GameObject hierarchy (or a component's), or a ScriptableObject; the clone is named "(Clone)".</summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Ser.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Ser.Clone(original, parent);
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);
        public static T FindObjectOfType<T>() where T : Object => Engine.Find<T>().FirstOrDefault();
        public static T FindAnyObjectByType<T>() where T : Object => Engine.Find<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Find<T>().ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Ser.New(type);
            Ser.ApplyDefaults(so);
            Engine.Call(so, "Awake");
            Engine.Call(so, "OnEnable");
            return so;
        }
    }
}
