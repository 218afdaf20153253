// Stand-in for the Unity engine (UnityEngine): the object model. Plain C# that keeps Unity's rules
// where the game leans on them: messages found by name, a destroyed Object equals null, and
// Instantiate copies a whole tree the way a prefab is copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            // worldPositionStays is ignored, and the copy keeps the original's local position and
            // scale under the new parent; when the flag is true, Unity keeps the world position
            // instead.
            return new Cloner().Clone(original, parent);
        }

        public static void Destroy(Object obj)
        {
            // Destruction happens at once and only for GameObjects; Unity delays it until after
            // the current Update loop, and it also removes a component passed on its own.
            GameObject go = obj as GameObject;
            if (go != null)
            {
                go.DestroyTree();
            }
        }

        /// <summary>
        /// This does nothing here, unlike Unity, which keeps the object alive when a new scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                MonoBehaviour behaviour = this as MonoBehaviour;
                if (behaviour != null && owner.activeInHierarchy)
                {
                    if (value)
                    {
                        behaviour.Activate();
                    }
                    else
                    {
                        behaviour.Deactivate();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Receives the engine's messages: Awake once on first activation, OnEnable and OnDisable on
    /// each change, Start before the first Update, Update, FixedUpdate and OnGUI each frame,
    /// OnDestroy, OnApplicationPause and OnApplicationQuit.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal bool awoken;
        internal bool started;
        internal bool enableSent;

        internal bool IsActiveAndEnabled
        {
            get { return !destroyed && enabled && owner.activeInHierarchy; }
        }

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                SendMessage("Awake");
            }
            if (enabled && !enableSent && IsActiveAndEnabled)
            {
                enableSent = true;
                SendMessage("OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (enableSent)
            {
                enableSent = false;
                SendMessage("OnDisable");
            }
        }

        /// <summary>
        /// Calls the message on the most derived class that declares it, private ones too.
        /// </summary>
        internal void SendMessage(string message, params object[] args)
        {
            Type type = GetType();
            string key = type.FullName + ":" + message;
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == message && m.GetParameters().Length == args.Length)
                        {
                            method = m;
                        }
                    }
                }
                methods[key] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                // The exception reaches the caller and stops the rest of the frame; Unity logs an
                // exception thrown from a script message and goes on with the other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    /// <summary>
    /// Copies a tree of GameObjects: a new instance of each component, its public fields copied,
    /// and references into the copied tree pointed at the copies. Private fields of the game's
    /// classes are not copied; the engine's own components copy all their state.
    /// </summary>
    internal class Cloner
    {
        private readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>();

        public T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject;
            if (source == null)
            {
                source = ((Component)(Object)original).gameObject;
            }
            GameObject copy = CopyTree(source, null);
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (pair.Key is Component)
                {
                    CopyFields((Component)pair.Key, (Component)pair.Value);
                }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent);
            copy.SetActive(source.activeSelf);
            return (T)map[original];
        }

        private GameObject CopyTree(GameObject source, Transform parent)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelfValue = parent == null ? false : source.activeSelf;
            copy.transform.SetParent(parent);
            map[source] = copy;
            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    map[component] = copy.transform;
                    continue;
                }
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            }
            foreach (Transform child in source.transform)
            {
                CopyTree(child.gameObject, copy.transform);
            }
            return copy;
        }

        private void CopyFields(Component from, Component to)
        {
            Transform fromTransform = from as Transform;
            if (fromTransform != null)
            {
                RectTransform toTransform = (RectTransform)to;
                toTransform.localPosition = fromTransform.localPosition;
                toTransform.localScale = fromTransform.localScale;
                toTransform.sizeDelta = ((RectTransform)fromTransform).sizeDelta;
                return;
            }
            Behaviour behaviour = from as Behaviour;
            if (behaviour != null)
            {
                ((Behaviour)to).enabled = behaviour.enabled;
            }
            bool isEngine = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Any public field is copied, and it is shared by reference unless it is an
                    // Object, array, generic list or UnityEvent; Unity copies only serializable
                    // fields, including private ones marked SerializeField, and copies
                    // serializable class values rather than sharing them.
                    if ((field.IsPublic || isEngine) && !field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(to, Map(field.GetValue(from)));
                    }
                }
            }
        }

        private object Map(object value)
        {
            Object obj = value as Object;
            if (obj != null)
            {
                Object copy;
                return map.TryGetValue(obj, out copy) ? copy : obj;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(Map(array.GetValue(i)), i);
                }
                return result;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    result.Add(Map(item));
                }
                return result;
            }
            UnityEventBase unityEvent = value as UnityEventBase;
            if (unityEvent != null)
            {
                return unityEvent.CloneWith(MapTarget);
            }
            return value;
        }

        private Delegate MapTarget(Delegate call)
        {
            Object target = call.Target as Object;
            Object copy;
            if (target != null && map.TryGetValue(target, out copy))
            {
                return Delegate.CreateDelegate(call.GetType(), copy, call.Method);
            }
            return call;
        }
    }
}
