// A stand-in for the Unity engine, not Unity itself: only the types and members that src/ uses,
// a scene held as a list of objects, and a frame step that sends Start and Update as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Clones a prefab GameObject with copies of its components into the scene, at the given world
        /// position, under the given parent.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var prefab = (GameObject)original;
            var clone = new GameObject(prefab.name + "(Clone)");
            foreach(Component component in prefab.components) {
                if(!(component is Transform)) {
                    clone.components.Add(component.CopyTo(clone));
                }
            }
            clone.transform.parent = parent;
            clone.transform.position = position;
            return clone;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate(original, position, rotation, null);
        }

        /// <summary>
        /// Takes a GameObject and its children out of the scene.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var transform = ((GameObject)obj).transform;
            transform.parent = null;
            TakeOut(transform);
        }

        static void TakeOut(Transform transform)
        {
            GameObject.scene.Remove(transform.gameObject);
            foreach(Transform child in transform) {
                TakeOut(child);
            }
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Every object in the scene, children included; prefabs are not in it.
        /// </summary>
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if(inScene) {
                scene.Add(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return scene.Find(obj => obj.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component CopyTo(GameObject obj)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = obj;
            return copy;
        }
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;

        public Transform parent {
            get => parentTransform;
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        /// <summary>
        /// The world position: the local one added up through the parent chain.
        /// </summary>
        public Vector3 position {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform Find(string name)
        {
            return children.Find(child => child.gameObject.name == name);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
        public int pixelWidth = 800;
        public int pixelHeight = 600;

        public static Camera main => GameObject.scene.Select(obj => obj.GetComponent<Camera>()).FirstOrDefault(camera => camera != null);

        /// <summary>
        /// For an orthographic camera: the screen's pixels span twice the orthographic size in height,
        /// centred on the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            var centre = transform.position;
            float halfWidth = orthographicSize * pixelWidth / pixelHeight;
            return new Vector3(centre.x + (2 * point.x / pixelWidth - 1) * halfWidth,
                               centre.y + (2 * point.y / pixelHeight - 1) * orthographicSize,
                               centre.z + point.z);
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public static class Input
    {
        /// <summary>
        /// The keys that went down in this frame; the frame step empties it.
        /// </summary>
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        /// <summary>
        /// Axis values, which stay until changed.
        /// </summary>
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
    }

    public enum KeyCode
    {
        JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
        JoystickButton19, Q, W
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Application
    {
        public static string dataPath;
    }

    /// <summary>
    /// The engine's frame step: Start once for each behaviour new to the scene, then Update for every
    /// behaviour, sent by name to the most derived class that declares it.
    /// </summary>
    public static class Engine
    {
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var behaviours = GameObject.scene.SelectMany(obj => obj.components.OfType<MonoBehaviour>()).ToList();
            foreach(MonoBehaviour behaviour in behaviours) {
                if(GameObject.scene.Contains(behaviour.gameObject) && started.Add(behaviour)) {
                    Send(behaviour, "Start");
                }
            }
            foreach(MonoBehaviour behaviour in behaviours) {
                if(GameObject.scene.Contains(behaviour.gameObject)) {
                    Send(behaviour, "Update");
                }
            }
            Input.keysDown.Clear();
        }

        static void Send(MonoBehaviour behaviour, string message)
        {
            for(Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType) {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public
                                            | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if(method != null) {
                    method.Invoke(behaviour, null);
                    return;
                }
            }
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion { }

    public record struct Color(float r, float g, float b, float a = 1)
    {
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color white => new Color(1, 1, 1);
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
    }

    public class Text : Component
    {
        public string text;
    }
}
