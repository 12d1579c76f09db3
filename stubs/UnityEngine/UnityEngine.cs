// Stand-in for the Unity engine, which can't be had here: only the members that the scripts under
// src/Assets/Scripts and the game's start in example/ call, doing their work in one scene a process.
// It draws nothing and plays no sound.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // the object leaves the scene: Find no longer finds it and its scripts no longer run
        public static void Destroy(Object obj)
        {
            // Only a GameObject is removed, and at once. Unity delays destruction to the end of
            // the frame and also destroys a component passed here, which this stub ignores.
            if (obj is GameObject gameObject)
                Scene.objects.Remove(gameObject);
        }

        public static Object[] FindObjectsOfType(Type type) =>
            Scene.objects.SelectMany(g => g.components.Prepend<Object>(g)).Where(type.IsInstanceOfType).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Scene.objects.Add(this);
        }

        public Transform transform { get; }
        public Renderer renderer => (Renderer)GetComponent(typeof(Renderer));

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // a class of UnityEngine, or of the scripts' assembly
        public Component AddComponent(string className) =>
            AddComponent(Type.GetType("UnityEngine." + className) ?? Type.GetType(className + ", Assembly-CSharp", true));

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour script)
                Scene.scripts.Add(script);
            return component;
        }

        public static GameObject Find(string name) => Scene.objects.FirstOrDefault(g => g.name == name);

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var primitive = new GameObject(type.ToString());
            primitive.AddComponent<Renderer>();
            return primitive;
        }
    }

    public enum PrimitiveType { Sphere, Cube }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Unlike Unity, setting enabled to false on a script does not stop its Start or Update
        /// here. Scene.Frame sends them to every script whose object is still in the scene.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;

        // nothing is parented: the local position is the position
        public Vector3 localPosition { get => position; set => position = value; }

        /// <summary>
        /// Adds the angles straight to eulerAngles. Unity composes the rotation in local space,
        /// which differs once more than one axis turns.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => eulerAngles += new Vector3(xAngle, yAngle, zAngle);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    // no art ships: a blank placeholder
    public class Texture : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public bool orthographic;
        public float orthographicSize = 5;
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public float volume = 1;

        // no sound ships: a line says what would be heard
        public void Play() => Console.WriteLine($"{name}: AudioSource.Play, volume {volume}");
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }

    public enum KeyCode { H }

    public static class Input
    {
        internal static List<string> keys = new List<string>();
        internal static float scrollWheel;
        internal static int buttonUp = -1;

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey(string name) => keys.Contains(name);
        /// <summary>
        /// True on every frame whose input line names the key, just like GetKey. Unity's GetKeyDown
        /// is true only on the frame the key goes down.
        /// </summary>
        public static bool GetKeyDown(string name) => keys.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLowerInvariant());
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scrollWheel : 0;
        public static bool GetMouseButtonUp(int button) => button == buttonUp;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1600 by 900 screen, where Unity reports the real window size.
        /// </summary>
        public static int width => 1600;
        public static int height => 900;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Mathf
    {
        public static float Sin(float f) => (float)Math.Sin(f);
    }

    // The engine's side of the host: the one scene of the process and its frames.
    public static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();

        // loading a scene starts from an empty one
        public static void New()
        {
            objects.Clear();
            scripts.Clear();
        }

        // One frame of that length, with the input of that frame in words: key names,
        // "wheel N", "right X Y" (the right button goes up at that pixel), "left X Y" (the left one goes down).
        public static void Frame(float deltaTime, string input)
        {
            Time.deltaTime = deltaTime;
            Input.keys = new List<string>();
            Input.scrollWheel = 0;
            Input.buttonUp = -1;
            bool leftDown = false;
            string[] words = input.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < words.Length; i++)
            {
                if (words[i] == "wheel")
                    Input.scrollWheel = Number(words[++i]);
                else if (words[i] == "right" || words[i] == "left")
                {
                    Input.mousePosition = new Vector3(Number(words[i + 1]), Number(words[i + 2]), 0);
                    if (words[i] == "right")
                        Input.buttonUp = 1;
                    else
                        leftDown = true;
                    i += 2;
                }
                else
                    Input.keys.Add(words[i]);
            }

            // a script added during this frame starts in the next one
            List<MonoBehaviour> frameScripts = scripts.ToList();
            foreach (MonoBehaviour script in frameScripts.Where(s => !s.started && Live(s)))
            {
                script.started = true;
                Send(script, "Start");
            }
            if (leftDown)
                Click();
            foreach (MonoBehaviour script in frameScripts.Where(Live))
                Send(script, "Update");
        }

        // OnMouseDown to the object under the pointer, seen through the enabled orthographic camera
        static void Click()
        {
            Camera camera = Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.orthographic);
            if (camera == null)
                return;
            Vector3 eye = camera.transform.position, pointer = Input.mousePosition;
            float size = camera.orthographicSize;
            float x = eye.x + (pointer.x / Screen.width - 0.5f) * 2 * size * Screen.width / Screen.height;
            float y = eye.y + (pointer.y / Screen.height - 0.5f) * 2 * size;
            // Picks without colliders or raycasts, unlike Unity: any object with a renderer whose
            // x/y square of its scale covers the point, the nearest in z to the camera winning.
            GameObject hit = objects
                .Where(g => g.renderer != null
                    && Math.Abs(g.transform.position.x - x) <= g.transform.localScale.x / 2
                    && Math.Abs(g.transform.position.y - y) <= g.transform.localScale.y / 2)
                .OrderBy(g => Math.Abs(g.transform.position.z - eye.z))
                .FirstOrDefault();
            if (hit != null)
                foreach (MonoBehaviour script in hit.components.OfType<MonoBehaviour>().ToList())
                    Send(script, "OnMouseDown");
        }

        static bool Live(MonoBehaviour script) => objects.Contains(script.gameObject);

        // Unity calls these methods by name, private or not
        static void Send(MonoBehaviour script, string message) =>
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, null);

        static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);
    }
}
