// Stand-in for the Unity engine (UnityEngine): objects, components, transforms and the player loop
// that the host drives. Only what the game's scripts and the host call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of all the engine keeps: makes, finds and destroys objects.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        /// <summary>
        /// The rotation is ignored in this stub, unlike Unity, which applies it to the clone.
        /// </summary>
        public static GameObject Instantiate(GameObject _original, Vector3 _position, Quaternion _rotation)
        {
            GameObject clone = Instantiate(_original, (Transform)null);
            clone.transform.position = _position;
            return clone;
        }

        public static GameObject Instantiate(GameObject _original, Transform _parent)
        {
            GameObject clone = null;
            Engine.Build(() => clone = Engine.Clone(_original, _parent));
            return clone;
        }

        /// <summary>
        /// Destruction and OnDestroy happen at once in this stub, whereas Unity's Destroy takes
        /// effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object _object)
        {
            if (_object.destroyed)
            {
                return;
            }
            _object.destroyed = true;
            if (_object is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    Destroy(child.gameObject);
                }
                foreach (Component component in gameObject.components.ToArray())
                {
                    Destroy(component);
                }
                gameObject.transform.SetParent(null);
            }
            else if (_object is Component component)
            {
                Engine.live.Remove(component);
                component.gameObject.components.Remove(component);
                Engine.Send(component, "OnDestroy");
            }
        }

        /// <summary>
        /// This stub keeps the target's root whatever object it is given, while Unity's
        /// DontDestroyOnLoad works only on root objects.
        /// </summary>
        public static void DontDestroyOnLoad(Object _target)
        {
            Transform root = (_target as GameObject ?? ((Component)_target).gameObject).transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            root.gameObject.kept = true;
        }

        public static Object FindObjectOfType(Type _type)
        {
            return FindObjectsOfType(_type).FirstOrDefault();
        }

        public static Object[] FindObjectsOfType(Type _type)
        {
            return Engine.live.Where(c => _type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        public string name;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;
        internal bool asset;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string _name)
        {
            name = _name;
            transform = Add(new Transform());
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here. Unity also sends OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool _value)
        {
            active = _value;
        }

        public T AddComponent<T>() where T : Component
        {
            return Add(Activator.CreateInstance<T>());
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string _name)
        {
            return Engine.live.OfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == _name && g.activeInHierarchy);
        }

        internal T Add<T>(T _component) where T : Component
        {
            _component.gameObject = this;
            components.Add(_component);
            Engine.live.Add(_component);
            if (Engine.awaiting != null)
            {
                Engine.awaiting.Add(_component);
            }
            else
            {
                Engine.Send(_component, "Awake");
            }
            return _component;
        }
    }

    public class Component : Object
    {
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            // Fields are copied as they stand, so references into the prefab keep pointing at the
            // prefab. Unity's Instantiate redirects them to the matching parts of the clone.
            Component copy = (Component)MemberwiseClone();
            copy.started = false;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
    }

    /// <summary>
    /// Position without rotation: a child stands at its parent's position plus its localPosition.
    /// </summary>
    public class Transform : Component
    {
        /// <summary>
        /// A parent's rotation and scale play no part in position here, unlike Unity.
        /// </summary>
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform _parent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = _parent;
            parent?.children.Add(this);
            position = world;
        }

        public void Translate(Vector3 _translation)
        {
            position = position + _translation;
        }
    }

    /// <summary>
    /// The player loop: what the host calls to build scenes, mark prefabs and run frames.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<Component> live = new List<Component>();
        internal static List<Component> awaiting;
        private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Runs _build, then Awake on the live scripts it made, so that their fields are set first.
        /// </summary>
        public static void Build(Action _build)
        {
            List<Component> outer = awaiting;
            awaiting = new List<Component>();
            _build();
            List<Component> made = awaiting;
            awaiting = outer;
            foreach (Component component in made.Where(c => !c.destroyed && !c.gameObject.asset))
            {
                Send(component, "Awake");
            }
        }

        /// <summary>
        /// Makes _object and its children a prefab: never updated or found; only its clones are.
        /// </summary>
        public static GameObject Prefab(GameObject _object)
        {
            _object.asset = true;
            live.RemoveAll(c => c.gameObject == _object);
            foreach (Transform child in _object.transform.children)
            {
                Prefab(child.gameObject);
            }
            return _object;
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Input.Next();
            MonoBehaviour[] scripts = live.OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour script in scripts.Where(s => Runs(s) && !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            foreach (MonoBehaviour script in scripts.Where(s => Runs(s) && s.started))
            {
                Send(script, "Update");
            }
            Collider[] colliders = live.OfType<Collider>().Where(c => c.gameObject.activeInHierarchy).ToArray();
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    // Any two overlapping colliders get OnTriggerEnter in this stub, with no
                    // Rigidbody or trigger flag needed as Unity requires.
                    if (colliders[i].Overlaps(colliders[j]) && touching.Add((colliders[i], colliders[j])) && !_touching.Contains((colliders[i], colliders[j])))
                    {
                        Touch(colliders[i], colliders[j]);
                        Touch(colliders[j], colliders[i]);
                    }
                }
            }
            _touching = touching;
        }

        internal static GameObject Clone(GameObject _original, Transform _parent)
        {
            // The clone keeps the original's name in this stub, while Unity appends "(Clone)" to
            // it.
            GameObject clone = new GameObject(_original.name);
            clone.transform.SetParent(_parent);
            clone.transform.localPosition = _original.transform.localPosition;
            foreach (Component component in _original.components.Where(c => !(c is Transform)))
            {
                clone.Add(component.Copy());
            }
            foreach (Transform child in _original.transform.children)
            {
                Clone(child.gameObject, clone.transform);
            }
            return clone;
        }

        /// <summary>
        /// Calls the named message on _target, whether private or public, where it has one.
        /// </summary>
        internal static void Send(Component _target, string _message, params object[] _args)
        {
            _target.GetType().GetMethod(_message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(_target, _args);
        }

        private static bool Runs(MonoBehaviour _script)
        {
            return !_script.destroyed && _script.gameObject.activeInHierarchy;
        }

        private static void Touch(Collider _collider, Collider _other)
        {
            foreach (MonoBehaviour script in _collider.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                Send(script, "OnTriggerEnter", _other);
            }
        }
    }
}
