// Stand-in for the Unity engine's player loop, 2D physics and scene loading, driven by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    public static List<GameObject> objects = new List<GameObject>();
    public static List<string> scenes = new List<string>();
    public static Action<string> build;
    public static string scene;
    public static List<string> log = new List<string>();
    internal static string next;
    internal static int frame;
    internal static List<Object> destroyed = new List<Object>();
    internal static List<(MonoBehaviour behaviour, string method, int frame)> invokes = new List<(MonoBehaviour, string, int)>();
    private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Start(string sceneName)
    {
        destroyed.AddRange(objects);
        log.Clear();
        next = sceneName;
        EndFrame();
    }

    // Sets serialized fields, as a scene load does.
    public static T Set<T>(T target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
            target.GetType().GetField((string)fields[i], Members).SetValue(target, fields[i + 1]);
        return target;
    }

    // Instantiate builds a prefab again.
    public static GameObject Prefab(Func<GameObject> build)
    {
        int first = objects.Count;
        GameObject prefab = build();
        objects.RemoveRange(first, objects.Count - first);
        prefab.build = build;
        return prefab;
    }

    public static void Frame()
    {
        List<MonoBehaviour> live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        foreach (MonoBehaviour b in live.Where(b => !b.started))
        {
            b.started = true;
            Send(b, "Start");
        }
        // Here FixedUpdate runs exactly once per frame, with the same 0.02 s step as Update,
        // whereas Unity may run it zero or several times per frame at its own fixed timestep.
        Call(live, "FixedUpdate");
        Physics();
        Call(live, "Update");
        frame++;
        foreach (var invoke in invokes.Where(i => i.frame <= frame).ToList())
        {
            invokes.Remove(invoke);
            if (objects.Contains(invoke.behaviour.gameObject))
                Send(invoke.behaviour, invoke.method);
        }
        EndFrame();
    }

    private static void Call(List<MonoBehaviour> live, string method)
    {
        foreach (MonoBehaviour b in live.Where(b => b.enabled && b.gameObject.activeInHierarchy))
            Send(b, method);
    }

    private static void Send(Component target, string method, object argument = null)
    {
        MethodInfo m = target.GetType().GetMethod(method, Members);
        m?.Invoke(target, argument == null ? null : new[] { argument });
    }

    private static void EndFrame()
    {
        for (int i = 0; i < destroyed.Count; i++)
        {
            if (destroyed[i] is Component c && c.gameObject.components.Remove(c))
                Send(c, "OnDestroy");
            else if (destroyed[i] is GameObject g)
            {
                destroyed.AddRange(g.components);
                objects.RemoveAll(o => o.lineage.Contains(g));
            }
        }
        destroyed.Clear();
        if (next == null)
            return;
        scene = next;
        next = null;
        objects.RemoveAll(g => !g.lineage.Any(o => o.dontDestroy));
        contacts.Clear();
        int first = objects.Count;
        build(scene);
        Wake(first);
    }

    internal static void Wake(int first)
    {
        foreach (Component c in objects.Skip(first).SelectMany(g => g.components).ToList())
            Send(c, "Awake");
    }

    internal static List<Collider2D> Colliders() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).ToList();

    private static void Physics()
    {
        foreach (Rigidbody2D body in objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null))
        {
            body.velocity.y -= 9.81f * body.gravityScale * Time.deltaTime;
            body.transform.position += body.velocity * Time.deltaTime;
        }
        List<Collider2D> colliders = Colliders();
        HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Count; i++)
        {
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider2D a = colliders[i], b = colliders[j];
                if (a.GetComponent<Rigidbody2D>() == null)
                    (a, b) = (b, a);
                Rigidbody2D body = a.GetComponent<Rigidbody2D>();
                if (body == null || a.gameObject == b.gameObject || !a.bounds.Overlaps(b.bounds))
                    continue;
                touching.Add((a, b));
                if (!contacts.Contains((a, b)))
                {
                    Touch(a, b);
                    Touch(b, a);
                }
                // Only a, the side with a body, is pushed out, along one axis and without bounce
                // or friction, even when b also has a body; Unity's solver moves both dynamic
                // bodies.
                if (!a.isTrigger && !b.isTrigger)
                    PushOut(a, body, b.bounds);
            }
        }
        contacts = touching;
    }

    private static void Touch(Collider2D self, Collider2D other)
    {
        object message = self.isTrigger || other.isTrigger ? other : new Collision2D { gameObject = other.gameObject };
        foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            Send(b, message is Collision2D ? "OnCollisionEnter2D" : "OnTriggerEnter2D", message);
    }

    private static void PushOut(Collider2D self, Rigidbody2D body, Bounds wall)
    {
        Vector3 away = self.bounds.center - wall.center;
        float x = (self.bounds.size.x + wall.size.x) / 2 - Math.Abs(away.x);
        float y = (self.bounds.size.y + wall.size.y) / 2 - Math.Abs(away.y);
        if (x < y)
        {
            self.transform.position += new Vector3(Math.Sign(away.x) * x, 0, 0);
            body.velocity.x = 0;
        }
        else
        {
            self.transform.position += new Vector3(0, Math.Sign(away.y) * y, 0);
            body.velocity.y = 0;
        }
    }
}
