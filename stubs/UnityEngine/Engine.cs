// Stand-in for the Unity engine: the frame loop that sends the scripts their messages, game time, and
// box colliders that report when they begin to touch and what a ray crosses. No forces, no response.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Vec = System.Numerics.Vector3;

namespace UnityEngine {
    public static class Engine {
        public static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static float fixedTimeLeft;

        // Empties the scene and puts time, the device and the saved data back as at a first start.
        public static void Reset() {
            objects.Clear();
            touching.Clear();
            fixedTimeLeft = 0;
            Time.timeScale = 1;
            Input.gyro = new Gyroscope();
            Input.acceleration = default;
            SystemInfo.supportsGyroscope = false;
            PlayerPrefs.values.Clear();
            Social.scores.Clear();
        }

        // Runs one frame of the given length in real seconds.
        public static void Step(float seconds) {
            // Awake waits for the next Step here, while Unity calls it as soon as an active object
            // is created or activated.
            foreach (MonoBehaviour behaviour in Behaviours()) {
                if (!behaviour.awoken && behaviour.gameObject.activeInHierarchy) {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            }
            foreach (MonoBehaviour behaviour in Behaviours()) {
                if (!behaviour.started && behaviour.awoken && Running(behaviour)) {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            float gameSeconds = seconds * Time.timeScale;
            for (fixedTimeLeft += gameSeconds; fixedTimeLeft >= Time.fixedDeltaTime - 1e-5f; fixedTimeLeft -= Time.fixedDeltaTime) {
                Time.deltaTime = Time.fixedDeltaTime;
                SendAll("FixedUpdate");
                Collide();
            }
            Time.deltaTime = gameSeconds;
            SendAll("Update");
        }

        public static void Quit() {
            SendAll("OnApplicationQuit");
        }

        static List<MonoBehaviour> Behaviours() {
            return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        static bool Running(Behaviour behaviour) {
            return behaviour.enabled && behaviour.gameObject.activeInHierarchy && !behaviour.gameObject.destroyed;
        }

        static void SendAll(string message) {
            foreach (MonoBehaviour behaviour in Behaviours()) {
                if (behaviour.started && Running(behaviour)) {
                    Send(behaviour, message);
                }
            }
        }

        static void Send(MonoBehaviour behaviour, string message, params object[] args) {
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static List<Collider> Colliders() {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToList();
        }

        // Sends OnCollisionEnter to the behaviours of both objects when two colliders begin to overlap.
        static void Collide() {
            List<Collider> colliders = Colliders();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider a = colliders[i], b = colliders[j];
                    // Any two overlapping box colliders report here, with no Rigidbody needed as
                    // in Unity, and nothing pushes them apart.
                    if (!a.Overlaps(b)) {
                        touching.Remove((a, b));
                    }
                    else if (touching.Add((a, b))) {
                        Touch(a, b);
                        Touch(b, a);
                    }
                }
            }
        }

        static void Touch(Collider collider, Collider other) {
            foreach (MonoBehaviour behaviour in collider.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                Send(behaviour, "OnCollisionEnter", new Collision { gameObject = other.gameObject });
            }
        }
    }

    public static class Time {
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
    }

    public abstract class Collider : Component {
        public bool enabled = true;

        internal abstract bool Overlaps(Collider other);

        internal abstract float? Hit(Vector3 origin, Vector3 direction);
    }

    public class BoxCollider : Collider {
        public Vector3 size = new Vector3(1, 1, 1);

        Vec Min => transform.position - size * 0.5f;
        Vec Max => transform.position + size * 0.5f;

        internal override bool Overlaps(Collider other) {
            return other is BoxCollider box
                && Min.X < box.Max.X && box.Min.X < Max.X
                && Min.Y < box.Max.Y && box.Min.Y < Max.Y
                && Min.Z < box.Max.Z && box.Min.Z < Max.Z;
        }

        // The distance along the ray at which it enters this box, by the slab method.
        internal override float? Hit(Vector3 origin, Vector3 direction) {
            Vec near = (Min - origin) / direction;
            Vec far = (Max - origin) / direction;
            Vec low = Vec.Min(near, far), high = Vec.Max(near, far);
            float enter = Math.Max(Math.Max(low.X, low.Y), low.Z), exit = Math.Min(Math.Min(high.X, high.Y), high.Z);
            // A ray that starts inside a box hits it at distance 0 here, whereas Unity's raycasts
            // skip colliders that contain the origin.
            return enter <= exit && exit >= 0 ? Math.Max(enter, 0) : null;
        }
    }

    public class Collision {
        public GameObject gameObject;
    }

    public struct RaycastHit {
        public Collider collider;
    }

    public static class Physics {
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) {
            Vector3 unit = direction.normalized;
            return Engine.Colliders().Where(c => c.Hit(origin, unit) <= maxDistance).Select(c => new RaycastHit { collider = c }).ToArray();
        }
    }
}
