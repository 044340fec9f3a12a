// Stands in for UnityEngine.GameObject, Component, Behaviour, MonoBehaviour and the coroutine yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal int sceneHandle;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object gets a RectTransform here, even one outside any canvas, whereas Unity
            // gives a new GameObject a plain Transform.
            transform = new RectTransform { go = this };
            this.components.Add(transform);
            Engine.Register(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT is null || transform.parentT.go.activeInHierarchy);
        public SceneManagement.Scene scene => new SceneManagement.Scene(Root.sceneHandle);
        internal GameObject Root { get { var t = transform; while (t.parentT is not null) t = t.parentT; return t.go; } }

        /// <summary>Activating runs Awake/OnEnable of what becomes active; deactivating runs OnDisable.</summary>
        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            active = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Ser.New(type);
            c.go = this;
            components.Add(c);
            Engine.comps.Add(c);
            Ser.ApplyDefaults(c);
            Engine.RefreshComp(c);
            return c;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, on, started, queued;
        internal override bool Alive => !destroyed && go is not null;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go is not null) go.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        internal bool en = true;
        public bool enabled
        {
            get => en;
            set { if (en == value) return; en = value; if (go is not null) Engine.RefreshComp(this); }
        }
        public bool isActiveAndEnabled => en && go is not null && go.activeInHierarchy;
    }

    /// <summary>Awake, OnEnable, Start, Update, OnDisable, OnDestroy and OnApplicationQuit are found by name, as Unity does.</summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal int frame;
        internal double until;
        internal object wait;
        internal bool done;
    }
}
