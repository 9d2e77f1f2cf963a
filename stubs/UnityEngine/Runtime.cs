// Stand-in for the Unity engine (UnityEngine): Time, Debug, Application, Resources, PlayerPrefs,
// Random and the plain components (Rigidbody, Camera, Renderer) the scripts touch.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("[Error] " + message);
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static void LoadLevel(int index)
        {
            Engine.RequestLoadLevel(index);
        }

        public static void OpenURL(string url)
        {
            // The URL is only logged, while Unity opens it in the system browser.
            Debug.Log("[Application] OpenURL " + url);
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            return Engine.resources.TryGetValue(path, out asset) ? asset as T : null;
        }
    }

    // Values live in a JSON file that outlives the process (PlayerPrefs.json unless path is set).
    public static class PlayerPrefs
    {
        static string file = "PlayerPrefs.json";
        static Dictionary<string, string> values;

        public static string path
        {
            get { return file; }
            set
            {
                file = value;
                values = null;
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) : null;
                    values = values ?? new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        /// <summary>
        /// Changes reach the file only through this call, while Unity also writes preferences to
        /// disk when the application quits.
        /// </summary>
        public static void Save()
        {
            File.WriteAllText(file, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        // Both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * (generator.Next(0, 16777217) / 16777216f);
        }

        // max excluded.
        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (point.magnitude <= 1f)
                    {
                        return point;
                    }
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                // Dropping z from a point in the sphere puts more points near the centre than
                // Unity's even spread over the disc.
                Vector3 point = insideUnitSphere;
                return new Vector2(point.x, point.y);
            }
        }
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    // No physics runs here: forces are accepted and nothing moves.
    public class Rigidbody : Component
    {
        public bool useGravity = true;

        public void AddForce(Vector3 force, ForceMode mode)
        {
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
        }
    }

    // Nothing is drawn: screen and world points are the same.
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (go.tag == "MainCamera" && go.activeInHierarchy && camera != null)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
