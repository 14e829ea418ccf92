// Stand-in for the Unity engine's player loop: the host (the example, or a test) calls Step for
// each frame and registers a builder for each scene in Scenes, since Unity's scene files aren't here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
    public static class Engine {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string pendingLevel;
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        private class Routine {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wakeAt;
        }

        // One frame, in the order of Unity's player loop.
        public static void Step(float dt) {
            Time.deltaTime = dt;
            Time.time += dt;
            RunStarts();
            // FixedUpdate runs exactly once per Step with the frame's dt, unlike Unity, which runs
            // it zero or more times per frame at a fixed timestep.
            Broadcast("FixedUpdate");
            Physics.Simulate(dt);
            Broadcast("Update");
            foreach (Routine routine in routines.ToArray()) {
                if (!routine.owner.gameObject.activeInHierarchy || (Time.time >= routine.wakeAt && !Advance(routine))) {
                    routines.Remove(routine);
                }
            }
            foreach (Animation animation in Active<Animation>()) {
                animation.Advance(dt);
            }
            Broadcast("LateUpdate");
            CheckVisibility();
            if (pendingLevel != null) {
                string level = pendingLevel;
                Clear();
                Application.loadedLevelName = level;
                Scenes[level]();
                RunStarts();
            }
        }

        // Destroys everything and sets the engine back to its first state, for tests.
        public static void Reset() {
            Clear();
            Time.time = 0f;
            Input.acceleration = Vector3.zero;
            Input.touchCount = 0;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.loadedLevelName = null;
        }

        private static void Clear() {
            GameObject[] all = objects.ToArray();
            foreach (GameObject item in all.Where(g => g.activeInHierarchy).ToArray()) {
                item.SendMessage("OnDisable");
            }
            foreach (GameObject item in all) {
                item.SendMessage("OnDestroy");
                item.destroyed = true;
            }
            objects.Clear();
            routines.Clear();
            Physics.overlaps.Clear();
            pendingLevel = null;
        }

        internal static T[] Active<T>() where T : class {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        private static void RunStarts() {
            MonoBehaviour[] waiting;
            while ((waiting = Active<MonoBehaviour>().Where(b => !b.started && b.enabled).ToArray()).Length > 0) {
                foreach (MonoBehaviour behaviour in waiting) {
                    if (!behaviour.started && behaviour.gameObject.activeInHierarchy) {
                        behaviour.started = true;
                        Invoke(behaviour, "Start", null);
                    }
                }
            }
        }

        private static void Broadcast(string message) {
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>()) {
                if (behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
                    Invoke(behaviour, message, null);
                }
            }
        }

        // An object with a Renderer that stops being in front of every camera is told so.
        private static void CheckVisibility() {
            Camera[] cameras = Active<Camera>();
            foreach (GameObject item in objects.ToArray()) {
                if (item.renderer == null) {
                    continue;
                }
                // Only the sign of the dot product counts, so distance, field of view and renderer
                // bounds don't matter, unlike Unity, which reports a renderer as invisible once no
                // camera draws it.
                bool visible = item.activeInHierarchy && cameras.Any(c => Vector3.Dot(item.transform.position - c.transform.position,
                                                                                      c.transform.TransformDirection(Vector3.forward)) > 0);
                if (item.wasVisible && !visible && item.activeInHierarchy) {
                    item.SendMessage("OnBecameInvisible");
                }
                item.wasVisible = visible;
            }
        }

        private static MethodInfo Method(Type type, string name) {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            if (!methods.TryGetValue((type, name), out MethodInfo method)) {
                for (Type t = type; method == null && t != null; t = t.BaseType) {
                    method = t.GetMethod(name, flags);
                }
                methods[(type, name)] = method;
            }
            return method;
        }

        // Calls the script's method of that name, private or public, if it has one.
        internal static object Invoke(Component target, string name, object value) {
            MethodInfo method = Method(target.GetType(), name);
            if (method == null) {
                return null;
            }
            try {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
            } catch (TargetInvocationException e) {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, string name, object value) {
            var routine = new Routine { owner = owner, body = (IEnumerator)Invoke(owner, name, value) };
            if (Advance(routine)) {
                routines.Add(routine);
            }
        }

        private static bool Advance(Routine routine) {
            if (!routine.body.MoveNext()) {
                return false;
            }
            var wait = routine.body.Current as WaitForSeconds;
            routine.wakeAt = Time.time + (wait != null ? wait.seconds : 0f);
            return true;
        }
    }
}
