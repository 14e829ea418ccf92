// Stand-in for the Unity engine's physics (Physics, Rigidbody, Collider, BoxCollider, Collision,
// ContactPoint, RaycastHit, ForceMode): axis-aligned boxes, unit mass, no rotation, no drag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum ForceMode {
        Acceleration,
        Impulse,
    }

    public class Rigidbody : Component {
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public void AddForce(Vector3 force, ForceMode mode) {
            velocity += mode == ForceMode.Impulse ? force : force * Time.deltaTime;
        }
    }

    public class Collider : Component {
        public bool enabled = true;
    }

    public class BoxCollider : Collider {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal float Low(int axis) {
            return transform.position[axis] + center[axis] - size[axis] / 2f;
        }

        internal float High(int axis) {
            return transform.position[axis] + center[axis] + size[axis] / 2f;
        }
    }

    public struct ContactPoint {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit {
        public Transform transform;
    }

    public static class Physics {
        internal static readonly HashSet<(BoxCollider, BoxCollider)> overlaps = new HashSet<(BoxCollider, BoxCollider)>();

        private static BoxCollider[] Boxes() {
            return Engine.Active<BoxCollider>().Where(b => b.enabled).ToArray();
        }

        // Moves the bodies, then sends OnCollisionEnter to both sides of each new overlap.
        internal static void Simulate(float dt) {
            foreach (Rigidbody body in Engine.Active<Rigidbody>()) {
                // Bodies move only by their velocity: no gravity is applied, and overlapping
                // bodies pass through each other, unlike Unity, which pulls rigidbodies down by
                // default and pushes colliding ones apart.
                body.transform.position += body.velocity * dt;
            }
            BoxCollider[] boxes = Boxes();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            var entered = new List<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Length; i++) {
                for (int j = i + 1; j < boxes.Length; j++) {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if (a.gameObject == b.gameObject || (a.gameObject.GetComponent<Rigidbody>() == null && b.gameObject.GetComponent<Rigidbody>() == null)
                        || Enumerable.Range(0, 3).Any(k => Math.Min(a.High(k), b.High(k)) <= Math.Max(a.Low(k), b.Low(k)))) {
                        continue;
                    }
                    now.Add((a, b));
                    if (!overlaps.Contains((a, b))) {
                        entered.Add((a, b));
                    }
                }
            }
            overlaps.Clear();
            overlaps.UnionWith(now);
            foreach ((BoxCollider a, BoxCollider b) in entered) {
                var point = new Vector3();
                var normal = new Vector3();
                float least = float.MaxValue;
                for (int k = 0; k < 3; k++) {
                    float low = Math.Max(a.Low(k), b.Low(k)), high = Math.Min(a.High(k), b.High(k));
                    point[k] = (low + high) / 2f;
                    if (high - low < least) {
                        least = high - low;
                        normal = new Vector3();
                        normal[k] = a.Low(k) + a.High(k) >= b.Low(k) + b.High(k) ? 1f : -1f;
                    }
                }
                // Only OnCollisionEnter is sent; Unity also sends OnCollisionStay while boxes keep
                // touching and OnCollisionExit when they part.
                a.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject, contacts = new[] { new ContactPoint { point = point, normal = normal } } });
                b.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = a.gameObject, contacts = new[] { new ContactPoint { point = point, normal = normal * -1f } } });
            }
        }

        // Hits the nearest box on the ray, within maxDistance, that doesn't hold the ray's start.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            Vector3 unit = direction * (1f / Vector3.Distance(direction, Vector3.zero));
            foreach (BoxCollider box in Boxes()) {
                float enter = 0f, exit = float.MaxValue;
                bool inside = true;
                for (int k = 0; k < 3; k++) {
                    float low = box.Low(k), high = box.High(k);
                    inside &= origin[k] >= low && origin[k] <= high;
                    if (unit[k] == 0f) {
                        if (origin[k] < low || origin[k] > high) {
                            exit = -1f;
                        }
                    } else {
                        float t1 = (low - origin[k]) / unit[k], t2 = (high - origin[k]) / unit[k];
                        enter = Math.Max(enter, Math.Min(t1, t2));
                        exit = Math.Min(exit, Math.Max(t1, t2));
                    }
                }
                if (!inside && enter <= exit && enter <= nearest) {
                    nearest = enter;
                    hitInfo.transform = box.transform;
                }
            }
            return hitInfo.transform != null;
        }
    }
}
