/*
 * Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
 * Behaviour, MonoBehaviour, ScriptableObject). Unity itself is not on these machines and is not
 * rebuilt: this keeps only what the game's scripts and the Player call, with Unity's rules for
 * activation, lifecycle messages, coroutines, Invoke, Destroy and destroyed objects equal to null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { EngineHost.toDestroy.Add(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            go.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineHost.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroy;
        bool active = true;

        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public Scene scene { get { return dontDestroy ? new Scene { name = "DontDestroyOnLoad" } : SceneManager.GetActiveScene(); } }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            // Every object gets a RectTransform, whereas in Unity a plain new GameObject has a
            // Transform.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            EngineHost.objects.Add(this);
        }

        /// <summary>
        /// The name is compared whole, whereas Unity reads a name that contains '/' as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) { return EngineHost.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name); }

        /// <summary>
        /// There is no list of tags here, so a tag that is not defined gives null, unlike Unity,
        /// which throws UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return EngineHost.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag); }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent need in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(need.m_Type0) == null)
                    AddComponent(need.m_Type0);
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                EngineHost.behaviours.Add(behaviour);
                if (activeInHierarchy)
                    behaviour.Wake();
            }
            return component;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() { return Subtree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray(); }

        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject> { this };
            foreach (Transform child in transform.children)
                list.AddRange(child.gameObject.Subtree());
            return list;
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            List<GameObject> subtree = Subtree();
            bool[] before = subtree.Select(g => g.activeInHierarchy).ToArray();
            active = value;
            for (int i = 0; i < subtree.Count; i++)
            {
                if (before[i] == subtree[i].activeInHierarchy) continue;
                foreach (MonoBehaviour behaviour in subtree[i].components.OfType<MonoBehaviour>().ToList())
                {
                    if (value) behaviour.Wake();
                    else behaviour.Sleep();
                }
            }
        }

        /// <summary>Calls the named method, with the argument where it takes one, on every script of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // If no script has the method, nothing happens here, whereas Unity's default for
            // SendMessage logs an error that there is no receiver.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                behaviour.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled here only stores the flag and calls neither OnEnable nor OnDisable, as
        /// Unity does.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal object waitingFor;
        internal int frame;
        internal double until;
        internal bool stopped;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Method(Type type, string methodName)
        {
            if (!methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == methodName);
                methods[(type, methodName)] = method;
            }
            return method;
        }

        /// <summary>Calls a message method by name, as Unity does: an exception is logged and the frame goes on.</summary>
        internal object Call(string methodName, object value = null)
        {
            MethodInfo method = Method(GetType(), methodName);
            if (method == null) return null;
            try
            {
                return method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.Write(e.InnerException.ToString(), LogType.Exception);
                return null;
            }
        }

        internal void Wake()
        {
            if (EngineHost.building) { EngineHost.deferred.Add(this); return; }
            if (destroyed || !gameObject.activeInHierarchy) return;
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (!onEnabled && enabled)
            {
                onEnabled = true;
                Call("OnEnable");
            }
        }

        internal void Sleep()
        {
            if (onEnabled)
            {
                onEnabled = false;
                Call("OnDisable");
            }
            foreach (Coroutine c in EngineHost.coroutines.Where(c => c.owner == this))
                c.stopped = true;
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Run(routine, null); }

        public Coroutine StartCoroutine(string methodName) { return Run((IEnumerator)Call(methodName), methodName); }

        public Coroutine StartCoroutine(string methodName, object value) { return Run((IEnumerator)Call(methodName, value), methodName); }

        Coroutine Run(IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = this, routine = routine, methodName = methodName };
            EngineHost.coroutines.Add(c);
            EngineHost.Step(c);
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in EngineHost.coroutines.Where(c => c.owner == this && c.methodName == methodName))
                c.stopped = true;
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add((this, methodName, EngineHost.time + time));
        }

        public void CancelInvoke(string methodName)
        {
            EngineHost.invokes.RemoveAll(i => i.owner == this && i.methodName == methodName);
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the object here; Unity's CreateInstance also calls Awake and OnEnable on
        /// the new instance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenu : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
