// Stand-in for the Unity engine: objects, components, transforms and the messages the engine sends
// them by name. No rendering, no physics simulation and no sound device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original) => Instantiate(original, null);

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = original.Copy(parent);
            copy.name += "(Clone)";
            copy.SetActive(original.activeSelf);
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Instantiate(original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        // Destroyed after t seconds, else at the end of the frame.
        public static void Destroy(GameObject obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));

        public static T[] FindObjectsOfType<T>() => Engine.Active<T>();
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool prefab, destroyed;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = (Transform)Add(new Transform());
            all.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && !prefab && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => Engine.Change(this, () => activeSelf = value);
        public bool CompareTag(string tag) => this.tag == tag;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)Add((Component)Activator.CreateInstance(typeof(T)));

        /// <summary>
        /// Also searches inactive children, returning the first match in depth-first order; Unity's
        /// form without arguments returns only components on active objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null)
                    found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        // The host delivers OnTriggerEnter, OnCollisionEnter and the like through this.
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
                Engine.Call(mb, methodName, value);
        }

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => all.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour mb && activeInHierarchy)
                Engine.Wake(mb);
            return component;
        }

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

        // An inactive copy with copies of the components and children; Instantiate activates it.
        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, layer = layer, activeSelf = false };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            foreach (Component component in components.Skip(1))
                copy.Add(component.Clone());
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copy.transform).activeSelf = child.gameObject.activeSelf;
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        /// <summary>
        /// A shallow copy: fields that point into the original's objects keep pointing there, while
        /// Unity's Instantiate redirects references inside the copied hierarchy to the copies.
        /// </summary>
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            // The coroutine starts even on an inactive object, where Unity refuses with an error;
            // the next frame step then drops it.
            if (coroutine.MoveNext())
                Engine.coroutines.Add(coroutine);
            return coroutine;
        }

        internal override Component Clone()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Clone();
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float resumeAt;

        // Runs to the next yield: null waits for the next frame, WaitForSeconds for that much game time.
        internal bool MoveNext()
        {
            if (!routine.MoveNext())
                return false;
            frame = Time.frameCount;
            // Any other yielded value, such as a nested coroutine, waits only one frame, where
            // Unity waits for it to finish.
            resumeAt = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        // Keeps the world position and rotation, as Unity does.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 pos = position;
                Quaternion rot = rotation;
                Engine.Change(gameObject, () =>
                {
                    parentTransform?.children.Remove(this);
                    parentTransform = value;
                    value?.children.Add(this);
                });
                position = pos;
                rotation = rot;
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void Translate(Vector3 translation) => position += rotation * translation;
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
}
