// 替身：Unity 引擎（并非重建：没有渲染和刚体物理），只含脚本调用的成员。
// Engine.Frame 跑一帧（Unity 播放器每帧做的事），Engine.Clear 清空场景，供 example/ 与测试调用。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    /// <summary>与 Unity 相同：已销毁的对象等于 null</summary>
    public static bool operator ==(Object a, Object b)
    {
        bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
        return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    internal Object Copy() => (Object)MemberwiseClone();

    /// <summary>
    /// Uses the original's local position and rotation as world values, unlike Unity, which copies
    /// its world pose; the two agree when the parent sits unrotated at the origin.
    /// </summary>
    public static GameObject Instantiate(GameObject original) =>
        Instantiate(original, original.transform.localPosition, original.transform.localRotation);

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject clone = original.Clone(null);
        clone.name = original.name + "(Clone)";
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        clone.Awaken();
        return clone;
    }

    public static void Destroy(GameObject obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));

    public static T[] FindObjectsOfType<T>() where T : Object =>
        GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    internal static List<GameObject> all = new();
    internal List<Component> components = new();
    public Transform transform { get; private set; }
    public GameObject gameObject => this;
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name = "New Game Object", params Type[] components)
    {
        this.name = name;
        all.Add(this);
        transform = Add(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
        foreach (Type type in components.Where(t => t != typeof(RectTransform)))
        {
            AddComponent(type);
        }
    }

    public bool activeInHierarchy =>
        activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        // No OnEnable or OnDisable is sent here, unlike Unity; activating only runs any pending
        // Awake.
        activeSelf = value;
        Awaken();
    }

    public Component AddComponent(Type type)
    {
        Component component = Add((Component)Activator.CreateInstance(type));
        Awaken();
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public bool CompareTag(string tag) => this.tag == tag;

    private T Add<T>(T component) where T : Component
    {
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    /// <summary>物体在层级中激活时，对尚未唤醒的脚本调用 Awake</summary>
    internal void Awaken()
    {
        if (!activeInHierarchy) return;
        foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
        {
            if (!b.awoken) { b.awoken = true; Engine.Send(b, "Awake"); }
        }
        foreach (Transform child in transform.children.ToArray()) child.gameObject.Awaken();
    }

    internal GameObject Clone(Transform parent)
    {
        GameObject clone = (GameObject)Copy();
        clone.components = new();
        all.Add(clone);
        foreach (Component component in components)
        {
            // Components are shallow field copies, so a clone shares lists and other reference
            // fields with the original. Unity instead copies serialized fields and gives other
            // fields fresh initial values.
            Component copy = clone.Add((Component)component.Copy());
            if (copy is Transform t) { clone.transform = t; t.children = new(); t.parent = null; }
            if (copy is MonoBehaviour b) b.awoken = b.started = false;
        }
        clone.transform.SetParent(parent, false);
        foreach (Transform child in transform.children) child.gameObject.Clone(clone.transform);
        return clone;
    }

    internal void Kill()
    {
        if (destroyed) return;
        foreach (Transform child in transform.children.ToArray()) child.gameObject.Kill();
        foreach (MonoBehaviour b in components.OfType<MonoBehaviour>())
        {
            if (b.awoken) Engine.Send(b, "OnDestroy");
        }
        foreach (Component component in components) component.destroyed = true;
        destroyed = true;
        transform.parent?.children.Remove(transform);
        all.Remove(this);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled { get; set; } = true;
    public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;

    public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, body = routine });
    public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
}

public class Transform : Component
{
    internal List<Transform> children = new();
    public Transform parent { get; internal set; }
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 right => rotation * Vector3.right;

    public void SetParent(Transform newParent, bool worldPositionStays = true)
    {
        Vector3 pos = position;
        Quaternion rot = rotation;
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
        if (worldPositionStays) { position = pos; rotation = rot; }
    }

    /// <summary>
    /// Matches only a direct child's exact name, unlike Unity, which also follows paths such as
    /// "a/b".
    /// </summary>
    public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
    public void Translate(Vector3 translation) => position += rotation * translation;
    public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
    public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
}

public class RectTransform : Transform
{
    public Vector2 anchoredPosition
    {
        get => localPosition;
        set => localPosition = new Vector3(value.x, value.y, localPosition.z);
    }
}

public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

/// <summary>透视相机：垂直视角 60°，屏幕 1280×720</summary>
public class Camera : Behaviour
{
    internal const float Width = 1280, Height = 720, TanHalfFov = 0.57735f;
    public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

    public static Camera main =>
        FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));

    public Vector3 WorldToViewportPoint(Vector3 position)
    {
        Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
        float half = local.z * TanHalfFov;
        return new Vector3(0.5f + local.x / (half * Width / Height) / 2, 0.5f + local.y / half / 2, local.z);
    }

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        Vector3 v = WorldToViewportPoint(position);
        return new Vector3(v.x * Width, v.y * Height, v.z);
    }
}

public static class RectTransformUtility
{
    /// <summary>从相机穿过屏幕点的射线与矩形所在平面的交点</summary>
    public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
    {
        Transform eye = cam.transform;
        Vector3 ray = eye.rotation * new Vector3((screenPoint.x / Camera.Width * 2 - 1) * Camera.TanHalfFov * Camera.Width / Camera.Height,
            (screenPoint.y / Camera.Height * 2 - 1) * Camera.TanHalfFov, 1);
        float facing = Vector3.Dot(ray, rect.forward);
        worldPoint = eye.position + ray * (Vector3.Dot(rect.position - eye.position, rect.forward) / facing);
        return facing != 0;
    }
}

public class Skybox : Behaviour { public Material material; }
public class Material : Object { }
public class Texture : Object { }
public class AudioClip : Object { }
public class CanvasGroup : Behaviour { public float alpha = 1; }
public class ParticleSystem : Component { public float startSize = 1, startSpeed = 5; }
public class SphereCollider : Component { public float radius = 0.5f; }

/// <summary>扬声器是设备：替身只打印所播放的音效名</summary>
public class AudioSource : Behaviour
{
    public void PlayOneShot(AudioClip clip) => Console.WriteLine($"[{Time.time,6:0.00}] sound: {clip.name}");
}

public struct ContactPoint { public Vector3 point; }

public class Collision
{
    public GameObject gameObject;
    public ContactPoint[] contacts;
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
}

public static class Random
{
    private static readonly System.Random random = new System.Random();
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
}

public class SerializeField : Attribute { }
public class HideInInspector : Attribute { }
public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

public static class Engine
{
    internal class Routine { public MonoBehaviour owner; public IEnumerator body; public float until; public int frame; }

    internal static List<(MonoBehaviour target, string method, float time)> invokes = new();
    internal static List<(GameObject obj, float time)> destroys = new();
    private static List<Routine> routines = new();
    private static HashSet<(SphereCollider, SphereCollider)> touching = new();
    private static int frameCount;

    public static void Clear()
    {
        GameObject.all.Clear();
        invokes.Clear();
        destroys.Clear();
        routines.Clear();
        touching.Clear();
        Time.time = 0;
        frameCount = 0;
    }

    /// <summary>跑一帧：Start、Update、到期的 Invoke 与协程、碰撞，帧末销毁</summary>
    public static void Frame(float deltaTime)
    {
        frameCount++;
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        foreach (MonoBehaviour b in Live())
        {
            if (!b.started) { b.started = true; Send(b, "Start"); }
        }
        foreach (MonoBehaviour b in Live())
        {
            if (b.started) Send(b, "Update");
        }
        foreach (var call in invokes.Where(i => i.time <= Time.time).ToArray())
        {
            invokes.Remove(call);
            if (call.target != null) Send(call.target, call.method);
        }
        foreach (Routine r in routines.Where(r => r.frame < frameCount && r.until <= Time.time).ToArray())
        {
            routines.Remove(r);
            if (r.owner != null && r.owner.gameObject.activeInHierarchy) Resume(r);
        }
        Collide();
        foreach (var d in destroys.Where(d => d.time <= Time.time).ToArray())
        {
            destroys.Remove(d);
            d.obj.Kill();
        }
    }

    internal static void Resume(Routine r)
    {
        if (!r.body.MoveNext()) return;
        r.until = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        r.frame = frameCount;
        routines.Add(r);
    }

    internal static void Send(MonoBehaviour target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);

    private static MonoBehaviour[] Live() =>
        Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled).ToArray();

    /// <summary>两个球体碰撞体开始重叠时，向双方发送 OnCollisionEnter</summary>
    private static void Collide()
    {
        SphereCollider[] colliders = Object.FindObjectsOfType<SphereCollider>();
        HashSet<(SphereCollider, SphereCollider)> now = new();
        for (int i = 0; i < colliders.Length; i++)
        {
            for (int j = i + 1; j < colliders.Length; j++)
            {
                SphereCollider a = colliders[i], b = colliders[j];
                Vector3 between = b.transform.position - a.transform.position;
                // Any two overlapping spheres collide here, without the Rigidbody Unity requires
                // on one of them, and nothing pushes them apart.
                if (between.magnitude > a.radius + b.radius) continue;
                now.Add((a, b));
                if (touching.Contains((a, b))) continue;
                Vector3 point = a.transform.position + between.normalized * a.radius;
                foreach (var (self, other) in new[] { (a, b), (b, a) })
                {
                    var collision = new Collision { gameObject = other.gameObject, contacts = new[] { new ContactPoint { point = point } } };
                    foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToArray()) Send(m, "OnCollisionEnter", collision);
                }
            }
        }
        touching = now;
    }
}
