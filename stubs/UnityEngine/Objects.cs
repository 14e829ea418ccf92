// Stand-in for the Unity engine's scene objects (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): a plain replacement with only the members this project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public virtual string name { get; set; }

        public override string ToString() {
            // Returns the bare name, unlike Unity, whose ToString also appends the type in
            // parentheses.
            return name;
        }

        // Clones the whole hierarchy; references inside it are pointed at the clone.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            var map = new Dictionary<object, object>();
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            // The copy keeps the source's name, unlike Unity, which appends "(Clone)" to the name
            // of the instantiated root.
            GameObject copy = source.Clone(null, map);
            foreach (Component component in map.Values.OfType<Component>().ToArray()) {
                component.Remap(map);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (GameObject item in copy.Hierarchy().Where(g => g.activeInHierarchy).ToArray()) {
                item.SendMessage("OnEnable");
            }
            return (Object)map[original];
        }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool wasVisible;
        internal bool destroyed;
        public string tag = "Untagged";

        public GameObject(string name) {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour && activeInHierarchy) {
                Engine.Invoke(component, "OnEnable", null);
            }
            return component;
        }

        public T GetComponent<T>() where T : class {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() where T : class {
            return components.OfType<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>() where T : class {
            return Hierarchy().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public void SetActive(bool value) {
            if (active == value) {
                return;
            }
            GameObject[] tree = Hierarchy().ToArray();
            bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
            active = value;
            for (int i = 0; i < tree.Length; i++) {
                if (tree[i].activeInHierarchy != before[i]) {
                    tree[i].SendMessage(value ? "OnEnable" : "OnDisable");
                }
            }
        }

        // A destroyed object, still held by some reference, gets no messages.
        public void SendMessage(string methodName, object value = null) {
            if (destroyed) {
                return;
            }
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>()) {
                Engine.Invoke(behaviour, methodName, value);
            }
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) {
            foreach (GameObject item in Hierarchy().Where(g => g.activeInHierarchy).ToArray()) {
                item.SendMessage(methodName);
            }
        }

        public static GameObject Find(string name) {
            return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal IEnumerable<GameObject> Hierarchy() {
            yield return this;
            foreach (Transform child in transform.children.ToArray()) {
                foreach (GameObject item in child.gameObject.Hierarchy()) {
                    yield return item;
                }
            }
        }

        internal GameObject Clone(Transform parent, Dictionary<object, object> map) {
            var copy = new GameObject(name) { tag = tag, active = active };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            copy.transform.parent = parent;
            foreach (Component component in components.Where(c => !(c is Transform))) {
                Component clone = component.Copy();
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in transform.children.ToArray()) {
                child.gameObject.Clone(copy.transform, map);
            }
            return copy;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public AudioSource audio { get { return gameObject.audio; } }
        public Animation animation { get { return gameObject.animation; } }

        public override string name {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) {
            gameObject.BroadcastMessage(methodName, options);
        }

        internal virtual Component Copy() {
            // MemberwiseClone copies every field, private unserialized ones included, and leaves
            // lists and other references shared with the source, whereas Unity's Instantiate
            // copies only serialized fields and gives the clone its own serialized lists.
            return (Component)MemberwiseClone();
        }

        internal void Remap(Dictionary<object, object> map) {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = GetType(); type != typeof(Component); type = type.BaseType) {
                foreach (FieldInfo field in type.GetFields(flags)) {
                    object value = field.GetValue(this);
                    // Only fields holding an Object or an Object[] are remapped, so Objects inside
                    // a List keep pointing at the originals, unlike Unity, which also remaps
                    // serialized lists.
                    if (value is Object && map.TryGetValue(value, out object mapped)) {
                        field.SetValue(this, mapped);
                    } else if (value is Object[] items) {
                        var copy = (Object[])items.Clone();
                        for (int i = 0; i < copy.Length; i++) {
                            if (copy[i] != null && map.TryGetValue(copy[i], out mapped)) {
                                copy[i] = (Object)mapped;
                            }
                        }
                        field.SetValue(this, copy);
                    }
                }
            }
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;

        public void StartCoroutine(string methodName, object value) {
            Engine.StartCoroutine(this, methodName, value);
        }

        internal override Component Copy() {
            var copy = (MonoBehaviour)base.Copy();
            copy.started = false;
            return copy;
        }
    }

    // Positions are world positions: children don't follow their parent.
    public class Transform : Component {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent {
            get { return parentTransform; }
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform FindChild(string name) {
            return children.FirstOrDefault(c => c.name == name);
        }

        public Vector3 TransformDirection(Vector3 direction) {
            return rotation * direction;
        }
    }
}
