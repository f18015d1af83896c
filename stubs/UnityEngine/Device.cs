// Stand-in for the Unity engine's device, sound, rendering, storage and leaderboard services. Nothing is
// drawn or heard: the sensors are set by the caller, sounds are printed, and the saved data, the
// Resources folder and the leaderboard (a plain stand-in for Google Play Games) live in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public class Gyroscope {
        public bool enabled;
        public Quaternion attitude = Quaternion.identity;
    }

    public static class Input {
        public static Gyroscope gyro = new Gyroscope();
        public static Vector3 acceleration;
    }

    public static class SystemInfo {
        public static bool supportsGyroscope;
    }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
    }

    public static class Screen {
        public static int sleepTimeout;
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);

        public static void DrawRay(Vector3 start, Vector3 dir) {
        }
    }

    public static class PlayerPrefs {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => values.GetValueOrDefault(key, defaultValue);
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Social {
        // The highest score reported to each leaderboard.
        public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public static void ReportScore(long score, string board, Action<bool> callback) {
            scores[board] = Math.Max(score, scores.GetValueOrDefault(board, long.MinValue));
            callback(true);
        }
    }

    public static class Resources {
        // One AudioClip for each file in the build output's Resources/<path>, named without its extension.
        public static Object[] LoadAll(string path) {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            return Directory.Exists(folder)
                ? Directory.GetFiles(folder).Order().Select(f => new AudioClip { name = Path.GetFileNameWithoutExtension(f) }).ToArray()
                : new Object[0];
        }
    }

    public static class AudioListener {
        public static float volume = 1;
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float pitch = 1;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
            Print("play", clip);
        }

        public void Stop() {
            isPlaying = false;
            Print("stop", clip);
        }

        public void PlayOneShot(AudioClip oneShot) {
            Print("one-shot", oneShot);
        }

        void Print(string what, AudioClip sound) {
            Console.WriteLine($"audio: {gameObject.name} {what} {sound?.name ?? "nothing"}{(mute ? " (muted)" : "")}");
        }
    }

    public class Sprite : Object {
    }

    public class Renderer : Component {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer {
        public bool isVisible => enabled;
    }
}
