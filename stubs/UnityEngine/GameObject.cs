// Stand-in for the Unity engine (UnityEngine): GameObject and Transform. Every GameObject has a
// RectTransform; objects without a parent are the scene's roots, walked by the host each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new RectTransform());
            roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return !destroyed && activeSelfValue && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            ApplyActivation(wasActive);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Attach((Component)Activator.CreateInstance(typeof(T)));
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && activeInHierarchy)
            {
                behaviour.Activate();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        /// <summary>
        /// This object first, then its children depth first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            // Inactive children are searched too; Unity's GetComponentInChildren by default
            // returns only components on active objects.
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        internal Component Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
            return component;
        }

        internal void ApplyActivation(bool wasActive)
        {
            bool isActive = activeInHierarchy;
            if (!wasActive && isActive)
            {
                Activate();
            }
            else if (wasActive && !isActive)
            {
                Deactivate();
            }
        }

        /// <summary>
        /// Awake and OnEnable for each behaviour of this object, then for the children, checking
        /// again at each step since a message may switch objects off.
        /// </summary>
        private void Activate()
        {
            foreach (Component component in components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null && !behaviour.destroyed && activeInHierarchy)
                {
                    behaviour.Activate();
                }
            }
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    child.gameObject.Activate();
                }
            }
        }

        private void Deactivate()
        {
            foreach (Component component in components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    behaviour.Deactivate();
                }
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Deactivate();
            }
        }

        internal void DestroyTree()
        {
            if (destroyed)
            {
                return;
            }
            Deactivate();
            MarkDestroyed();
            transform.SetParent(null);
        }

        private void MarkDestroyed()
        {
            foreach (Component component in components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null && behaviour.awoken)
                {
                    behaviour.SendMessage("OnDestroy");
                }
                component.destroyed = true;
            }
            destroyed = true;
            foreach (Transform child in transform)
            {
                child.gameObject.MarkDestroyed();
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            get
            {
                Vector3 origin = parentTransform == null ? new Vector3(0, 0, 0) : parentTransform.position;
                // World position is the plain sum of local positions up the chain; Unity also
                // applies each parent's rotation and scale.
                return new Vector3(origin.x + localPosition.x, origin.y + localPosition.y, origin.z + localPosition.z);
            }
            set
            {
                Vector3 origin = parentTransform == null ? new Vector3(0, 0, 0) : parentTransform.position;
                localPosition = new Vector3(value.x - origin.x, value.y - origin.y, value.z - origin.z);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            bool wasActive = gameObject.activeInHierarchy;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                GameObject.roots.Remove(gameObject);
            }
            // The local position is kept, so the world position moves with the new parent; Unity's
            // SetParent by default keeps the world position instead.
            parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else if (!gameObject.destroyed)
            {
                GameObject.roots.Add(gameObject);
            }
            gameObject.ApplyActivation(wasActive);
        }

        /// <summary>
        /// Nothing is drawn here, so a rotation has nothing to turn.
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            // The size comes from sizeDelta alone; in Unity, sizeDelta matches the rect's size
            // only when the anchors meet at one point.
            get { return new Rect(sizeDelta.x, sizeDelta.y); }
        }
    }
}
