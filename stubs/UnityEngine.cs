// A stand-in for the Unity engine's API, not Unity: only the members that src/UnityScript.cs calls,
// plus the few that the example and the tests use to play the engine's part. There is no renderer,
// no sound device and no scene file: a scene is the list of live GameObjects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        internal static readonly List<GameObject> scene = new List<GameObject>();

        public static void Destroy(Object obj)
        {
            // A component passed here gives null from the cast, so nothing is removed, unlike
            // Unity, which destroys that component; a GameObject also leaves the list at once,
            // where Unity waits until the end of the frame.
            scene.Remove(obj as GameObject);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            ((GameObject)obj).keptOnLoad = true;
        }
    }

    public class GameObject : Object
    {
        public string tag;
        public Transform transform;
        internal bool keptOnLoad;
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)components.Find(component => component is T);
        }

        /// <summary>
        /// Calls the parameterless method of that name, public or not, on every component that has one.
        /// </summary>
        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (Component component in components)
            {
                MethodInfo method = component.GetType().GetMethod(methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(component, null);
                    received = true;
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return scene.Find(obj => obj.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public AudioSource audio
        {
            get { return gameObject.GetComponent<AudioSource>(); }
        }

        public GUITexture guiTexture
        {
            get { return gameObject.GetComponent<GUITexture>(); }
        }

        public void SendMessage(string methodName)
        {
            gameObject.SendMessage(methodName);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public void Translate(float x, float y, float z)
        {
            position = new Vector3(position.x + x, position.y + y, position.z + z);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class AudioClip : Object
    {
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// There is no sound device here: one line names the clip and the volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Console.WriteLine("PlayOneShot " + clip.name + " at volume " + volumeScale);
        }
    }

    public class Camera : Behaviour
    {
        public int pixelWidth;
        public int pixelHeight;

        public static Camera main
        {
            // With no object tagged MainCamera this throws a NullReferenceException, unlike Unity,
            // which returns null.
            get { return GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>(); }
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }
    }

    public static class Application
    {
        public static string loadedLevelName;

        /// <summary>
        /// No scene files exist, so nothing new is loaded: the objects that DontDestroyOnLoad did not
        /// keep are destroyed.
        /// </summary>
        public static void LoadLevel(string name)
        {
            loadedLevelName = name;
            Console.WriteLine("LoadLevel " + name);
            Object.scene.RemoveAll(obj => !obj.keptOnLoad);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Time
    {
        /// <summary>
        /// This is a settable field that holds whatever the caller sets, zero until then, unlike
        /// Unity, where it is read-only and measured each frame.
        /// </summary>
        public static float deltaTime;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
    }
}
