// Stand-in for the Unity engine: scene objects, components and the transform hierarchy. It draws
// nothing; it keeps the objects the game's scripts look up, switch on and off, clone and destroy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj) {
            return obj is not null && !obj.destroyed;
        }

        /// <summary>
        /// Only a GameObject can be copied here, as any other original fails in Clone; Unity also
        /// accepts a component and returns its copy on the new object.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            GameObject copy = Clone(original as GameObject, null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy as T;
        }

        static GameObject Clone(GameObject original, Transform parent) {
            GameObject copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (Component component in original.components.Skip(1)) {
                // A shallow copy: reference fields such as arrays stay shared with the original,
                // whereas Unity's copy points references within the copied hierarchy to the
                // copies.
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is Behaviour behaviour) {
                    behaviour.awoken = behaviour.started = false;
                }
                copy.components.Add(clone);
            }
            foreach (Transform child in original.transform.children) {
                Clone(child.gameObject, copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Acts at once and ignores anything but a GameObject; Unity waits until the end of the
        /// frame and can also remove a single component.
        /// </summary>
        public static void Destroy(Object obj) {
            if (obj is GameObject gameObject) {
                gameObject.transform.parent = null;
                foreach (GameObject part in gameObject.Tree(true).ToList()) {
                    part.destroyed = true;
                    Engine.objects.Remove(part);
                }
            }
        }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        internal bool active = true;
        internal List<Component> components = new List<Component>();

        public GameObject() : this("New Game Object") {
        }

        public GameObject(string name) {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public Component GetComponent(Type type) {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponent<T>() where T : Component {
            return GetComponent(typeof(T)) as T;
        }

        public T GetComponentInChildren<T>() where T : Component {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() where T : Component {
            return Tree(false).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        // This object, then its children depth first; only active children unless all are asked for.
        internal IEnumerable<GameObject> Tree(bool all) {
            yield return this;
            foreach (Transform child in transform.children) {
                if (all || child.gameObject.active) {
                    foreach (GameObject part in child.gameObject.Tree(all)) {
                        yield return part;
                    }
                }
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
        internal bool awoken;
        internal bool started;
    }

    public class MonoBehaviour : Behaviour {
    }

    public class Transform : Component {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localEulerAngles => localRotation.eulerAngles;

        public Transform parent {
            get => parentTransform;
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        /// <summary>
        /// World position is the parent's position plus the local offset, ignoring the parent's
        /// rotation, unlike Unity's Transform.
        /// </summary>
        public Vector3 position {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Quaternion rotation {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) {
            return children[index];
        }

        public Transform FindChild(string name) {
            return children.FirstOrDefault(child => child.gameObject.name == name);
        }
    }

    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) {
        }
    }

    public class RequireComponent : Attribute {
        public RequireComponent(Type type) {
        }
    }
}
