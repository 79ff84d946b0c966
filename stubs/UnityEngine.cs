// Stand-in for the Unity engine's core types.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class SerializeField : Attribute
{
}

public class Object
{
    public static void Destroy(Object obj) => Engine.destroyed.Add(obj);

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        int first = Engine.objects.Count;
        // Calls the prefab's build function instead of cloning, so changes made to the original
        // after Prefab are not copied, unlike Unity's Instantiate.
        GameObject copy = original.build();
        copy.transform.position = position;
        Engine.Wake(first);
        return copy;
    }
}

public class GameObject : Object
{
    public string name;
    public string tag = "Untagged";
    public int layer;
    public bool activeSelf = true;
    public Transform transform;
    public Func<GameObject> build;
    internal bool dontDestroy;
    internal List<Component> components = new List<Component>();

    public GameObject(string name, Transform parent = null)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        transform.parent = parent;
        Engine.objects.Add(this);
    }

    internal IEnumerable<GameObject> lineage
    {
        get
        {
            for (Transform t = transform; t != null; t = t.parent)
                yield return t.gameObject;
        }
    }

    public bool activeInHierarchy => lineage.All(g => g.activeSelf);

    public T AddComponent<T>() where T : Component, new()
    {
        // Sends no Awake, whereas Unity's AddComponent calls it at once; here new objects wake
        // only after a scene build or Instantiate.
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Sets the flag only. Unity would also send OnEnable or OnDisable.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public bool CompareTag(string value) => tag == value;

    public static GameObject FindGameObjectWithTag(string value) => Engine.objects.FirstOrDefault(g => g.tag == value && g.activeInHierarchy);
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public string name => gameObject.name;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    public bool enabled = true;
    internal bool started;

    public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.frame + (int)Math.Round(time / Time.deltaTime)));
}

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Quaternion rotation;
    /// <summary>
    /// Always (1, 0, 0) here, while Unity's right turns with the rotation.
    /// </summary>
    public Vector3 right => new Vector3(1, 0, 0);

    public Vector3 position
    {
        // Ignores parent rotation and scale, which Unity's world position applies.
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }

    public void SetParent(Transform newParent)
    {
        Vector3 world = position;
        parent = newParent;
        position = world;
    }
}

public struct Quaternion
{
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static Vector2 up => new Vector2(0, 1);
    public static Vector2 down => new Vector2(0, -1);

    public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 left => new Vector3(-1, 0, 0);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    public override string ToString() => $"({x:F2}, {y:F2})";
}

public struct Bounds
{
    public Vector3 center, size;

    internal bool Overlaps(Bounds o) => Math.Abs(center.x - o.center.x) * 2 < size.x + o.size.x && Math.Abs(center.y - o.center.y) * 2 < size.y + o.size.y;
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float gravityScale = 1;
}

// A box.
public class Collider2D : Component
{
    public Vector2 size = new Vector2(1, 1);
    public bool isTrigger;

    public Bounds bounds => new Bounds { center = transform.position, size = size };
}

// Its bounds stand for the circle.
public class CircleCollider2D : Collider2D
{
}

public class Collision2D
{
    public GameObject gameObject;
}

public struct LayerMask
{
    public int value;
}

public static class Physics2D
{
    // The box that the circle sweeps.
    public static bool CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, LayerMask layerMask)
    {
        Vector3 move = direction * distance;
        Bounds swept = new Bounds { center = origin + move * 0.5f, size = new Vector2(2 * radius + Math.Abs(move.x), 2 * radius + Math.Abs(move.y)) };
        return Engine.Colliders().Any(c => (layerMask.value >> c.gameObject.layer & 1) == 1 && c.bounds.Overlaps(swept));
    }
}

public class Animator : Component
{
    public void SetTrigger(string trigger) => Engine.log.Add(name + " " + trigger);
}

public class AudioSource : Component
{
    public void Play() => Engine.log.Add(name);
}

public enum KeyCode
{
    Space, W, A, S, D, Escape
}

// Set by the host.
public static class Input
{
    public static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
    public static HashSet<KeyCode> held = new HashSet<KeyCode>();

    public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

    /// <summary>
    /// Ignores axisName and reads only A and D, while Unity looks the axis up in its input
    /// settings.
    /// </summary>
    public static float GetAxisRaw(string axisName) => (held.Contains(KeyCode.D) ? 1 : 0) - (held.Contains(KeyCode.A) ? 1 : 0);
}

public static class Time
{
    /// <summary>
    /// Fixed at 0.02 s, so every frame lasts the same, unlike Unity's measured frame time.
    /// </summary>
    public const float deltaTime = 0.02f;
}

public static class Random
{
    private static System.Random random = new System.Random();

    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}
