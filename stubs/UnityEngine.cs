// Stand-in for the Unity engine, the host: a scene of GameObjects whose messages EngineLoop sends
// frame by frame. Nothing is drawn; a Rigidbody only moves by its velocity, with no forces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    public static implicit operator bool(Object o) => o is not null && !o.destroyed;

    // Carried out at the end of the frame; a GameObject goes with its children.
    public static void Destroy(Object o) => EngineLoop.toDestroy.Add(o);

    public static T FindObjectOfType<T>() => EngineLoop.Active<T>().FirstOrDefault();
}

public class GameObject : Object
{
    public int layer;
    public readonly Transform transform;
    internal readonly List<Component> components = new();
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        EngineLoop.objects.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// Only sets the flag: no OnEnable or OnDisable is sent, unlike Unity.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        // Awake runs here even when the object is inactive, unlike Unity, which waits until the
        // object is first active.
        var component = new T { gameObject = this, name = name };
        components.Add(component);
        EngineLoop.Call(component, "Awake");
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    // Calls the method of that name, private ones too, on each component of this object.
    public void SendMessage(string methodName, object value = null)
    {
        foreach (var component in components.ToArray())
        {
            // Components without the method are skipped silently, while Unity's default
            // SendMessage reports an error when no component has the method.
            var method = component.GetType().GetMethods(EngineLoop.Flags).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
            method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public T GetComponentInChildren<T>() where T : class
    {
        T found = GetComponent<T>();
        for (int i = 0; found == null && i < transform.childCount; i++)
            found = transform.GetChild(i).GetComponentInChildren<T>();
        return found;
    }

    public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
}

public class MonoBehaviour : Component
{
    internal bool started;

    public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

    public void InvokeRepeating(string methodName, float time, float repeatRate) =>
        EngineLoop.invokes.Add(new EngineLoop.Invocation { target = this, method = methodName, due = EngineLoop.time + time, rate = repeatRate });

    public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => i.target == this && i.method == methodName);
}

public class Transform : Component
{
    internal Transform parentTransform;
    internal readonly List<Transform> children = new();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    // Keeps the world position and rotation, as Unity's parent setter does.
    public Transform parent
    {
        get => parentTransform;
        set
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }
    }

    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    /// <summary>
    /// Only direct children matched by exact name, while Unity's also accepts a path with slashes.
    /// </summary>
    public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

    public void SetSiblingIndex(int index)
    {
        if (parentTransform == null) return;
        parentTransform.children.Remove(this);
        parentTransform.children.Insert(index, this);
    }

    N.Matrix4x4 LocalToWorld()
    {
        var local = N.Matrix4x4.CreateScale(localScale) * N.Matrix4x4.CreateFromQuaternion(localRotation.q) * N.Matrix4x4.CreateTranslation(localPosition);
        return parentTransform == null ? local : local * parentTransform.LocalToWorld();
    }

    N.Matrix4x4 WorldToLocal()
    {
        N.Matrix4x4.Invert(LocalToWorld(), out var inverse);
        return inverse;
    }

    public Vector3 position
    {
        get => TransformPoint(Vector3.zero);
        set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
        get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
        set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
    }

    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 up => rotation * Vector3.up;

    public Vector3 TransformPoint(Vector3 point) => N.Vector3.Transform(point, LocalToWorld());
    public Vector3 InverseTransformPoint(Vector3 point) => N.Vector3.Transform(point, WorldToLocal());
    public Vector3 InverseTransformVector(Vector3 vector) => N.Vector3.TransformNormal(vector, WorldToLocal());

    // Turns the forward axis to the target, with the world's up kept up.
    public void LookAt(Transform target)
    {
        Vector3 d = target.position - position;
        if (d.magnitude > 0)
            rotation = Quaternion.Euler(new Vector3(-MathF.Asin(d.y / d.magnitude) * Mathf.Rad2Deg, MathF.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0));
    }
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 one => new(1, 1, 1);
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 right => new(1, 0, 0);

    public float magnitude => ((N.Vector3)this).Length();

    public static implicit operator N.Vector3(Vector3 v) => new(v.x, v.y, v.z);
    public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);

    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        float distance = Distance(current, target);
        return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
    }

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    internal N.Quaternion q;

    Quaternion(N.Quaternion q) { this.q = q; }

    public static Quaternion identity => new(N.Quaternion.Identity);

    // Rotates z degrees around the z axis, then x around the x axis, then y around the y axis.
    public static Quaternion Euler(Vector3 euler) =>
        new(N.Quaternion.CreateFromYawPitchRoll(euler.y / Mathf.Rad2Deg, euler.x / Mathf.Rad2Deg, euler.z / Mathf.Rad2Deg));

    public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);
    public static Vector3 operator *(Quaternion rotation, Vector3 point) => N.Vector3.Transform(point, rotation.q);

    public static Quaternion Inverse(Quaternion rotation) => new(N.Quaternion.Inverse(rotation.q));
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Lerp(a.q, b.q, Mathf.Clamp01(t)));

    public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
    {
        float angle = 2 * MathF.Acos(MathF.Min(MathF.Abs(N.Quaternion.Dot(from.q, to.q)), 1)) * Mathf.Rad2Deg;
        return angle == 0 ? to : new(N.Quaternion.Slerp(from.q, to.q, MathF.Min(1, maxDegreesDelta / angle)));
    }

    // The angles that Euler turns back into this rotation, each in 0..360.
    public Vector3 eulerAngles
    {
        get
        {
            Vector3 f = this * Vector3.forward, r = this * Vector3.right, u = this * Vector3.up;
            float x = MathF.Asin(Mathf.Clamp(-f.y, -1, 1)), y, z = 0;
            if (MathF.Abs(f.y) < 0.9999f)
            {
                y = MathF.Atan2(f.x, f.z);
                z = MathF.Atan2(r.y, u.y);
            }
            else y = MathF.Atan2(-r.z, r.x);
            return new Vector3(Wrap(x), Wrap(y), Wrap(z));
        }
    }

    static float Wrap(float radians) => (radians * Mathf.Rad2Deg % 360 + 360) % 360;
}

public static class Mathf
{
    public const float Rad2Deg = 180f / MathF.PI;

    public static int Max(int a, int b) => Math.Max(a, b);
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static float Clamp01(float value) => Clamp(value, 0, 1);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

    // Goes the short way round: from 350 to 10 is +20, not -340.
    public static float LerpAngle(float a, float b, float t) => a + (((b - a) % 360 + 540) % 360 - 180) * Clamp01(t);
}

public static class Time
{
    public static float deltaTime { get; internal set; }
}

public static class Random
{
    internal static readonly System.Random random = new();

    // The upper bound is excluded.
    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Screen
{
    /// <summary>
    /// Settable by the host, unlike Unity, where Screen.width is read-only.
    /// </summary>
    public static int width { get; set; } = 1280;
}

[AttributeUsage(AttributeTargets.Method)]
public class ContextMenu : Attribute
{
    public ContextMenu(string itemName) { }
}

public class Camera : Component { }

public class Rigidbody : Component
{
    public Vector3 velocity;

    /// <summary>
    /// An empty body in this stub: the force changes nothing, unlike Unity, where it changes the
    /// body's velocity.
    /// </summary>
    public void AddForce(Vector3 force) { }
}

public struct LayerMask
{
    int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new() { value = value };
}

public class BoxCollider : Component
{
    public Vector3 center;
    public Vector3 size = Vector3.one;
}

public struct RaycastHit
{
    public Vector3 point;
}

public static class Physics
{
    // Tests the active BoxColliders on the mask's layers as axis-aligned boxes; a line that
    // starts inside a box does not hit it. The nearest hit wins.
    public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
    {
        hitInfo = default;
        float nearest = float.MaxValue;
        N.Vector3 s = start, d = (N.Vector3)end - s;
        foreach (var box in EngineLoop.Active<BoxCollider>().Where(b => (layerMask & 1 << b.gameObject.layer) != 0))
        {
            // The size is used without the object's scale, while Unity scales a box collider by
            // its object's scale.
            N.Vector3 center = box.transform.TransformPoint(box.center), half = (N.Vector3)box.size / 2;
            N.Vector3 t1 = (center - half - s) / d, t2 = (center + half - s) / d;
            N.Vector3 near = N.Vector3.Min(t1, t2), far = N.Vector3.Max(t1, t2);
            float enter = MathF.Max(near.X, MathF.Max(near.Y, near.Z)), exit = MathF.Min(1, MathF.Min(far.X, MathF.Min(far.Y, far.Z)));
            if (enter >= 0 && enter <= exit && enter < nearest)
            {
                nearest = enter;
                hitInfo.point = s + d * enter;
            }
        }
        return nearest <= 1;
    }
}

// The frame loop that the host runs; Clear empties the scene.
public static class EngineLoop
{
    internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<Object> toDestroy = new();
    internal static readonly List<Invocation> invokes = new();
    internal static float time;

    internal class Invocation
    {
        public MonoBehaviour target;
        public string method;
        public float due, rate;
    }

    // Start once before the first update, FixedUpdate, bodies move, Update, due Invokes,
    // LateUpdate, then the destroys.
    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        time += deltaTime;
        foreach (var behaviour in Active<MonoBehaviour>().Where(b => !b.started))
        {
            behaviour.started = true;
            Call(behaviour, "Start");
        }
        // Runs exactly once per frame with the frame's deltaTime, unlike Unity, which runs it on a
        // fixed step zero or more times a frame.
        Send("FixedUpdate");
        foreach (var body in Active<Rigidbody>())
            body.transform.position += body.velocity * deltaTime;
        Send("Update");
        invokes.RemoveAll(i => !i.target);
        foreach (var invocation in invokes.Where(i => i.due <= time).ToList())
        {
            if (invocation.rate > 0) invocation.due += invocation.rate;
            else invokes.Remove(invocation);
            Call(invocation.target, invocation.method);
        }
        Send("LateUpdate");
        foreach (var o in toDestroy.ToList()) DestroyNow(o);
        toDestroy.Clear();
    }

    public static void Clear()
    {
        foreach (var o in objects.ToList()) DestroyNow(o);
        invokes.Clear();
        toDestroy.Clear();
        time = 0;
    }

    // Runs a method marked [ContextMenu], as the editor does when its menu item is chosen.
    public static void RunContextMenu(Component component, string methodName) =>
        component.GetType().GetMethods(Flags).Single(m => m.Name == methodName && m.IsDefined(typeof(ContextMenu))).Invoke(component, null);

    internal static List<T> Active<T>() =>
        objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToList();

    internal static void Call(Component component, string method) =>
        component.GetType().GetMethod(method, Flags, Type.EmptyTypes)?.Invoke(component, null);

    static void Send(string message)
    {
        foreach (var behaviour in Active<MonoBehaviour>())
            if (behaviour.gameObject.activeInHierarchy) Call(behaviour, message);
    }

    static void DestroyNow(Object o)
    {
        if (!o) return;
        // No OnDestroy message is sent, unlike Unity.
        o.destroyed = true;
        if (o is Component component) component.gameObject.components.Remove(component);
        if (o is not GameObject gameObject) return;
        objects.Remove(gameObject);
        gameObject.transform.parentTransform?.children.Remove(gameObject.transform);
        foreach (var c in gameObject.components) c.destroyed = true;
        foreach (var child in gameObject.transform.children.ToList()) DestroyNow(child.gameObject);
    }
}
