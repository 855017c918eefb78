// Stand-in for the UnityEngine object model and player loop: objects, components, messages,
// coroutines and deferred destroys, driven by a host through Player. No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj)
        {
            if (obj)
                Player.destroyQueue.Add(obj);
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Prefabs.Clone(original, parent);

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Player.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>())
                .Where(c => !(c is Behaviour b) || b.enabled).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool asset;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            Player.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed &&
            (transform.parent == null ? !asset : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active != value)
                Player.ChangeHierarchy(this, () => active = value);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            foreach (var field in Prefabs.SerializedFields(type))
                if (field.GetValue(component) == null && !field.FieldType.IsSubclassOf(typeof(Object)) &&
                    field.FieldType.IsDefined(typeof(SerializableAttribute)) && !field.FieldType.IsAbstract)
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
            components.Add(component);
            if (component is Behaviour behaviour)
            {
                Player.behaviours.Add(behaviour);
                if (activeInHierarchy)
                    Player.Activate(this);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return default;
            var own = GetComponent<T>();
            if (own != null)
                return own;
            foreach (var child in transform.children)
            {
                var found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                    return found;
            }
            return default;
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            results.Clear();
            foreach (var go in Player.Subtree(this).Where(g => g.activeInHierarchy))
                results.AddRange(go.components.OfType<T>());
        }

        /// <summary>
        /// Only whole names match, so a name containing '/' is not followed as a path the way
        /// Unity's GameObject.Find does.
        /// </summary>
        public static GameObject Find(string name) =>
            Player.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => gameObject.GetComponentsInChildren(results);

        public T GetComponentInParent<T>()
        {
            // Inactive objects are searched too here, whereas Unity's GetComponentInParent without
            // includeInactive returns only components on active objects.
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool awoken, live, started;

        public bool enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                if (value && gameObject.activeInHierarchy)
                    Player.Activate(gameObject);
                else if (!value && live)
                {
                    live = false;
                    Player.Send(this, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // No inactive-object check is made, so the routine starts here, whereas Unity refuses
            // to start a coroutine on an inactive object and logs an error.
            var coroutine = new Coroutine { routine = routine, owner = this };
            Player.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine) => coroutine.done = true;
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal float wakeAt;
        internal int frame;

        internal void Step()
        {
            frame = Player.frameCount;
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            // Any yielded value other than WaitForSeconds, including a Coroutine, resumes next
            // frame, while Unity waits for a yielded Coroutine to finish.
            wakeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : Time.time;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent { get => _parent; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            // Parent scale plays no part here, since this stub has no scale, whereas in Unity a
            // parent's scale also multiplies the child's local position.
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var (worldPosition, worldRotation) = (position, rotation);
            Player.ChangeHierarchy(gameObject, () =>
            {
                _parent?.children.Remove(this);
                _parent = newParent;
                newParent?.children.Add(this);
            });
            if (worldPositionStays)
                (position, rotation) = (worldPosition, worldRotation);
        }

        public void SetSiblingIndex(int index)
        {
            if (_parent == null)
                return;
            _parent.children.Remove(this);
            _parent.children.Insert(Math.Min(index, _parent.children.Count), this);
        }

        public Transform Find(string path)
        {
            var current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }
    }

    /// <summary>The player loop, run by a host: Start, Update, coroutines, deferred destroys.</summary>
    public static class Player
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static int frameCount;
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.BeginFrame();
            foreach (var b in behaviours.ToArray())
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            // Update is the only per-frame message. FixedUpdate and LateUpdate, which Unity also
            // calls, are never sent.
            foreach (var b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled)
                    Send(b, "Update");
            foreach (var c in coroutines.ToArray())
            {
                // Only the object's activity is checked, so a coroutine whose own component was
                // destroyed keeps running here, while Unity stops it.
                if (!c.done && !c.owner.gameObject.activeInHierarchy)
                    c.done = true;
                if (!c.done && c.frame < frameCount && Time.time >= c.wakeAt)
                    c.Step();
            }
            coroutines.RemoveAll(c => c.done);
            FlushDestroys();
            Input.EndFrame();
        }

        public static void Run(float seconds, float step = 1f / 60)
        {
            for (var elapsed = 0f; elapsed < seconds - 1e-4f; elapsed += step)
                Frame(step);
        }

        /// <summary>Empties the scene at once and restarts the clock.</summary>
        public static void Clear()
        {
            destroyQueue.AddRange(objects.Where(g => g.transform.parent == null));
            FlushDestroys();
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            Time.time = 0;
        }

        /// <summary>Delivers a message a host raises, such as OnTriggerEnter or OnCollisionEnter.</summary>
        public static void Send(GameObject target, string message, object arg)
        {
            foreach (var b in target.components.OfType<Behaviour>().ToArray())
                if (b.isActiveAndEnabled)
                    Send(b, message, arg);
        }

        internal static void Send(Behaviour target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = target.GetType(); method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            try
            {
                method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static IEnumerable<GameObject> Subtree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToArray().SelectMany(c => Subtree(c.gameObject)));

        internal static void ChangeHierarchy(GameObject root, Action change)
        {
            var subtree = Subtree(root).ToList();
            var was = subtree.Select(g => g.activeInHierarchy).ToList();
            change();
            for (var i = 0; i < subtree.Count; i++)
            {
                var now = subtree[i].activeInHierarchy;
                if (now && !was[i])
                    Activate(subtree[i]);
                else if (!now && was[i])
                    Deactivate(subtree[i]);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToArray())
            {
                if (!go.activeInHierarchy)
                    return;
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                if (b.enabled && !b.live && go.activeInHierarchy)
                {
                    b.live = true;
                    Send(b, "OnEnable");
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToArray())
                if (b.live)
                {
                    b.live = false;
                    Send(b, "OnDisable");
                }
        }

        private static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (!obj)
                    continue;
                var components = obj is GameObject go
                    ? Subtree(go).SelectMany(g => g.components).ToList()
                    : new List<Component> { (Component)obj };
                foreach (var b in components.OfType<Behaviour>().Where(b => b.live))
                {
                    b.live = false;
                    Send(b, "OnDisable");
                }
                foreach (var b in components.OfType<Behaviour>().Where(b => b.awoken))
                    Send(b, "OnDestroy");
                foreach (var c in components)
                {
                    c.destroyed = true;
                    behaviours.Remove(c as Behaviour);
                    if (obj is GameObject)
                    {
                        c.gameObject.destroyed = true;
                        objects.Remove(c.gameObject);
                    }
                    else
                        c.gameObject.components.Remove(c);
                }
                if (obj is GameObject root)
                    root.transform.parent?.children.Remove(root.transform);
            }
        }
    }
}
