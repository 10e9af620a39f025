// Stand-in for the Unity engine's platform services (Unity is not on this machine): PlayerPrefs in a
// file, Application, scenes, Resources, screenshots, and the platform's leaderboard service (Social),
// which is not rebuilt: it keeps reported scores in memory and prints them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {

    public static class Application {
        /// <summary>$PERSISTENT_DATA_PATH, else ./playerdata under the working directory.</summary>
        public static string persistentDataPath {
            get {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "playerdata");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static int loadedLevel { get { return 0; } }

        /// <summary>The phone's browser or mail app is the host's: the URL is printed.</summary>
        public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }

        /// <summary>Reloads the scene at the end of the frame.</summary>
        public static void LoadLevel(int index) { Host.reloadPending = true; }
    }

    /// <summary>Kept in PlayerPrefs.txt under Application.persistentDataPath, one "key TAB value" a line.</summary>
    public static class PlayerPrefs {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values {
            get {
                if (values == null) {
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static void Set(string key, string value) {
            Values[key] = value;
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0) {
            return Values.TryGetValue(key, out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0) {
            return Values.TryGetValue(key, out string s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "") {
            return Values.TryGetValue(key, out string s) ? s : defaultValue;
        }

        public static void DeleteAll() {
            values = new Dictionary<string, string>();
            File.Delete(FilePath);
        }
    }

    /// <summary>Assets that the scene registered through Host.Register.</summary>
    public static class Resources {
        public static Object Load(string path) {
            return Host.resources.TryGetValue(path, out Object asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object {
            Object asset = Load(path);
            return asset as T ?? (asset as GameObject)?.GetComponent<T>();
        }
    }

    /// <summary>Writes a blank placeholder image: nothing is drawn here.</summary>
    public static class ScreenCapture {
        public static void CaptureScreenshot(string filename) {
            File.WriteAllBytes(filename, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC"));
        }
    }

    /// <summary>The platform's leaderboard service, not rebuilt: scores kept in memory and printed.</summary>
    public static class Social {
        static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public static void ReportScore(long score, string board, Action<bool> callback) {
            scores[board] = score;
            Console.WriteLine("[leaderboard] " + board + " reported " + score);
            callback(true);
        }

        public static void ShowLeaderboardUI() {
            Console.WriteLine("[leaderboard] shown: " + string.Join(", ", scores.Select(p => p.Key + " " + p.Value)));
        }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name;
    }

    public static class SceneManager {
        public static Scene GetActiveScene() { return new Scene { name = Host.sceneName }; }
    }
}
