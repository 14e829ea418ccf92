// Stand-in for the Unity engine's runtime services (Time, Input, Screen, Application,
// RuntimePlatform, PlayerPrefs, WaitForSeconds, SendMessageOptions): the host sets the input and the
// platform; PlayerPrefs are kept in memory.
using System.Collections.Generic;

namespace UnityEngine {
    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Input {
        public static Vector3 acceleration;
        public static int touchCount;
    }

    public static class Screen {
        public static int width = 1024;
    }

    public enum RuntimePlatform {
        LinuxPlayer,
        Android,
        IPhonePlayer,
    }

    public static class Application {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

        public static string loadedLevelName { get; internal set; }

        // The level is loaded at the end of the frame.
        public static void LoadLevel(string name) {
            Engine.pendingLevel = name;
        }
    }

    public static class PlayerPrefs {
        private static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key) {
            return values.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value) {
            values[key] = value;
        }

        public static void DeleteAll() {
            values.Clear();
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public enum SendMessageOptions {
        DontRequireReceiver,
    }
}
