// Stand-in for the rest of the Unity engine that the scripts call: Time, Application, Screen,
// Input, PlayerPrefs (kept in a file), Camera, Animator (with clip events), SpriteRenderer,
// AudioSource and ParticleSystem (nothing is drawn or heard), Sprite, and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static double timeAsDouble { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>NotReachable when no network interface of the machine is up.</summary>
        public static NetworkReachability internetReachability =>
            System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum KeyCode { D }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => PlayerLoop.keys.Contains(key);
    }

    /// <summary>Kept in PlayerPrefs.txt in the working folder, or in the file the PLAYERPREFS variable names; read at first use, written on each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string path => Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        string key = Unescape(parts[0]), value = Unescape(parts[2]);
                        values[key] = parts[1] == "int" ? int.Parse(value) : parts[1] == "float" ? float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : (object)value;
                    }
                return values;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

        static void Save()
        {
            File.WriteAllLines(path, Values.Select(p => Escape(p.Key) + "\t" + (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t"
                + Escape(Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture))));
        }

        static void Set(string key, object value) { Values[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void DeleteAll() { values = new Dictionary<string, object>(); Save(); }
    }

    public class Sprite : Object { }

    public class Camera : Behaviour
    {
        public float aspect = 16f / 9f;
        public float orthographicSize = 5;

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main => PlayerLoop.ActiveObjects().Where(go => go.tag == "MainCamera")
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    /// <summary>Plays no clip: a state sends its clip events, and parameters are taken and not kept.</summary>
    public class Animator : Behaviour
    {
        /// <summary>Clip events by state: the methods that playing the state sends to this object.</summary>
        public Dictionary<string, string[]> events = new Dictionary<string, string[]>();

        public void Play(string stateName)
        {
            if (events.TryGetValue(stateName, out string[] methods))
                foreach (string method in methods) gameObject.SendMessage(method);
        }

        public void SetBool(string name, bool value) { }
        public void SetFloat(string name, float value) { }
        public void SetInteger(string name, int value) { }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class AudioSource : Behaviour
    {
        public void Play() { }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;

        public GameObject[] GetRootGameObjects() => PlayerLoop.roots.Select(t => t.gameObject).ToArray();
    }

    public static class SceneManager
    {
        /// <summary>At the end of the frame the scene's objects go and the builder registered under the name lays the new scene.</summary>
        public static void LoadScene(string sceneName) => PlayerLoop.LoadScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = PlayerLoop.activeScene };
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Camera pressEventCamera;
    }

    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}
