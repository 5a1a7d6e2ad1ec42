// Stand-in for the Unity engine, which cannot be had here: the object model that the game's scripts,
// the example and the tests call, written from those callers.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Copies the object into the running scene with its components and their fields; a field
        /// that points at the original or one of its components points at the copy's instead.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.localScale = original.transform.localScale;
            Dictionary<object, object> map = new Dictionary<object, object> { [original] = copy, [original.transform] = copy.transform };
            foreach (Component c in original.components.Where(c => c != original.transform))
            {
                Component k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                if (k is MonoBehaviour b)
                {
                    b.started = false;
                }
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (Component k in copy.components)
            {
                for (System.Type t = k.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(k) is Object v && map.TryGetValue(v, out object to))
                        {
                            f.SetValue(k, to);
                        }
                    }
                }
            }
            return copy;
        }

        /// <summary>Removes the object from the scene at the end of the frame, or after t seconds of game time.</summary>
        public static void Destroy(GameObject obj, float t = 0f)
        {
            Engine.doomed[obj] = t;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        /// <summary>A new object joins the scene being built or played.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.Where(o => o.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public bool CompareTag(string tag)
        {
            return gameObject.tag == tag;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    /// <summary>Positions are kept as they are set, in world space; a parent only groups its children.</summary>
    public class Transform : Component
    {
        public Vector3 position, localScale = new Vector3(1f, 1f, 1f);
        public Quaternion rotation;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string n)
        {
            return children.FirstOrDefault(c => c.gameObject.name == n);
        }
    }
}
