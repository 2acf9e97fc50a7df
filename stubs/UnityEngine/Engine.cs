// Stand-in for the Unity engine: objects, components, transforms, plain box physics and the frame loop that the host drives.
// It lets the game's scripts run; it is not a game engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
    public string name;

    // A copy of the whole hierarchy, in the scene. Scripts keep the initial values of their private fields; every
    // reference that points inside the hierarchy points at the copy.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copies = new Dictionary<object, object>();
        var copy = Copy(original, null, copies);
        foreach (var (from, to) in copies)
            for (var type = from.GetType(); from is Component && type != typeof(Component); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.IsPublic || !(from is MonoBehaviour))
                    {
                        var value = field.GetValue(from);
                        field.SetValue(to, value != null && copies.TryGetValue(value, out var inside) ? inside : value);
                    }
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> copies)
    {
        var copy = new GameObject(original.name) { tag = original.tag };
        copy.SetActive(original.activeSelf);
        copy.transform.localScale = original.transform.localScale;
        copy.transform.position = original.transform.position;
        copy.transform.rotation = original.transform.rotation;
        copy.transform.parent = parent;
        copies[original] = copy;
        foreach (var component in original.components.Where(c => !(c is Transform)))
            copies[component] = copy.Add((Component)Activator.CreateInstance(component.GetType()));
        foreach (var child in original.transform.children)
            Copy(child.gameObject, copy.transform, copies);
        return copy;
    }

    // At the end of the frame, with its children.
    public static void Destroy(GameObject obj) => Engine.dying.Add(obj);
}

public class GameObject : Object
{
    public string tag = "Untagged";
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

    internal Component Add(Component component)
    {
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

    // Itself, then its children, on active objects.
    public T GetComponentInChildren<T>() where T : class => !activeInHierarchy ? null
        : GetComponent<T>() ?? transform.children.Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(found => found != null);

    /// <summary>
    /// A tag that matches nothing gives null here; Unity throws when the tag is not defined in its
    /// tag list.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.Find(o => o.tag == tag && o.activeInHierarchy);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    public void StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
}

public class Transform : Component
{
    Vector3 world;
    Quaternion turn = Quaternion.identity;
    Transform holder;
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localScale = new Vector3(1, 1, 1);

    // In the world; the children move with it.
    public Vector3 position
    {
        get => world;
        set
        {
            foreach (var child in children) child.position += value - world;
            world = value;
        }
    }

    /// <summary>
    /// Unlike Unity, turning a transform here moves and turns none of its children; only position
    /// changes reach them.
    /// </summary>
    public Quaternion rotation { get => turn; set => turn = value.normalized; }

    // Keeps the world position.
    public Transform parent
    {
        get => holder;
        set
        {
            holder?.children.Remove(this);
            holder = value;
            value?.children.Add(this);
        }
    }

    public void Rotate(Vector3 eulers) => rotation = turn * Quaternion.Euler(eulers);
    public void Translate(float x, float y, float z) => position += turn * new Vector3(x, y, z);
    public Vector3 TransformDirection(Vector3 direction) => turn * direction;
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    public bool useGravity = true;
    public bool isKinematic;

    // Mass 1.
    public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
}

// A box that does not turn, centred on its transform.
public class BoxCollider : Component
{
    public Vector3 size = new Vector3(1, 1, 1);

    internal Vector3 half
    {
        get
        {
            var half = size * 0.5f;
            for (var t = transform; t != null; t = t.parent)
                half = new Vector3(half.x * t.localScale.x, half.y * t.localScale.y, half.z * t.localScale.z);
            return half;
        }
    }

    // The Rigidbody on its object or the nearest parent.
    internal Rigidbody body
    {
        get
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponent<Rigidbody>() is Rigidbody found) return found;
            return null;
        }
    }
}

public record Collision(GameObject gameObject);

public record WaitForSeconds(float seconds);

// The host's entry: the objects of the scene, and one frame at a time at 60 frames a second.
public static class Engine
{
    public static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<GameObject> dying = new List<GameObject>();
    static readonly List<Routine> routines = new List<Routine>();
    static Dictionary<(BoxCollider, BoxCollider), (GameObject, GameObject)> contacts = new();
    static int frames;

    /// <summary>
    /// Only Start, Update, coroutines and collision messages run. Unlike Unity, Awake, OnEnable,
    /// FixedUpdate and LateUpdate are never called, and physics steps once a frame with the frame's
    /// time rather than at Unity's fixed step.
    /// </summary>
    public static void Frame()
    {
        var scene = objects.ToList();
        foreach (var script in Scripts(scene).Where(s => !s.started))
        {
            script.started = true;
            Call(script, "Start");
        }
        Physics(scene.Where(o => o.activeInHierarchy).ToList());
        foreach (var script in Scripts(scene))
            Call(script, "Update");
        foreach (var routine in routines.ToList())
            if (!objects.Contains(routine.owner.gameObject) || Time.time + 0.001f >= routine.at && !routine.Next())
                routines.Remove(routine);
        foreach (var o in dying)
        {
            o.transform.parent = null;
            KeepOut(o);
        }
        dying.Clear();
        if (SceneManager.next != null)
        {
            objects.Clear();
            contacts.Clear();
            SceneManager.current = SceneManager.next;
            SceneManager.next = null;
            SceneManager.scenes[SceneManager.current]();
        }
        Time.time = ++frames / 60f;
    }

    // Takes an object and its children out of the scene: a prefab, or what is destroyed.
    public static void KeepOut(GameObject o)
    {
        objects.Remove(o);
        foreach (var child in o.transform.children) KeepOut(child.gameObject);
    }

    // Calls a method, such as OnMouseDown, on the scripts of an object of the scene, as the engine does by name.
    public static void Send(GameObject o, string method, params object[] args)
    {
        if (objects.Contains(o))
            foreach (var script in o.components.OfType<MonoBehaviour>().ToList())
                Call(script, method, args);
    }

    static void Call(MonoBehaviour script, string method, params object[] args) =>
        script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);

    static IEnumerable<MonoBehaviour> Scripts(List<GameObject> scene) =>
        scene.SelectMany(o => o.components.OfType<MonoBehaviour>().ToList()).Where(s => s.enabled && s.gameObject.activeInHierarchy);

    // Falls and moves the bodies, pushes them out of the boxes they overlap, stopping those that move into them, then
    // sends the contacts that begin and end.
    static void Physics(List<GameObject> scene)
    {
        var boxes = scene.SelectMany(o => o.components.OfType<BoxCollider>()).ToList();
        foreach (var body in scene.SelectMany(o => o.components.OfType<Rigidbody>()).Where(b => !b.isKinematic))
        {
            if (body.useGravity) body.velocity += Vector3.up * (-9.81f * Time.deltaTime);
            body.transform.position += body.velocity * Time.deltaTime;
            foreach (var box in boxes.Where(b => b.body == body))
                foreach (var other in boxes.Where(b => b.body != body))
                {
                    var (overlap, axis) = Overlap(box, other);
                    if (overlap[axis] <= 0) continue;
                    var position = body.transform.position;
                    var push = box.transform.position[axis] < other.transform.position[axis] ? -overlap[axis] : overlap[axis];
                    position[axis] += push;
                    body.transform.position = position;
                    if (body.velocity[axis] * push <= 0) body.velocity = Vector3.zero;
                }
        }
        var touching = new Dictionary<(BoxCollider, BoxCollider), (GameObject, GameObject)>();
        for (int i = 0; i < boxes.Count; i++)
            for (int j = i + 1; j < boxes.Count; j++)
            {
                BoxCollider a = boxes[i], b = boxes[j];
                if (a.body == b.body || (a.body?.isKinematic ?? true) && (b.body?.isKinematic ?? true)) continue;
                var (overlap, axis) = Overlap(a, b);
                if (overlap[axis] < -0.01f) continue;
                touching[(a, b)] = (a.body?.gameObject ?? a.gameObject, b.body?.gameObject ?? b.gameObject);
                if (!contacts.ContainsKey((a, b))) Hit("OnCollisionEnter", touching[(a, b)]);
            }
        // Unlike Unity, no OnCollisionStay is sent while two boxes keep touching.
        foreach (var contact in contacts.Where(c => !touching.ContainsKey(c.Key)))
            Hit("OnCollisionExit", contact.Value);
        contacts = touching;
    }

    static void Hit(string method, (GameObject a, GameObject b) sides)
    {
        Send(sides.a, method, new Collision(sides.b));
        Send(sides.b, method, new Collision(sides.a));
    }

    // How far two boxes overlap on each axis, and the axis where they overlap least.
    static (Vector3, int) Overlap(BoxCollider a, BoxCollider b)
    {
        Vector3 overlap = default, ha = a.half, hb = b.half, pa = a.transform.position, pb = b.transform.position;
        int least = 0;
        for (int axis = 0; axis < 3; axis++)
        {
            overlap[axis] = ha[axis] + hb[axis] - Math.Abs(pa[axis] - pb[axis]);
            if (overlap[axis] < overlap[least]) least = axis;
        }
        return (overlap, least);
    }

    internal static void Start(MonoBehaviour owner, IEnumerator steps)
    {
        var routine = new Routine { owner = owner, steps = steps };
        if (routine.Next()) routines.Add(routine);
    }

    class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public float at;

        // Runs up to the next yield; false once it is over.
        public bool Next()
        {
            if (!steps.MoveNext()) return false;
            at = Time.time + ((steps.Current as WaitForSeconds)?.seconds ?? 0);
            return true;
        }
    }
}
