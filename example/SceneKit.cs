// Helpers that lay out placeholder objects for the two scenes.
using UnityEngine;

public static class SceneKit
{
    public static GameObject Obj(string name, float x = 0, float y = 0, float z = 0, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>A tappable button: a sprite, an animator and a box collider of w x h.</summary>
    public static GameObject Button(string name, float x, float y, float w = 2f, float h = 1f, Transform parent = null)
    {
        var go = Obj(name, x, y, 0, parent);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
        return go;
    }

    public static GameObject Text(string name, float x, float y, float z, Transform parent, string text)
    {
        var go = Obj(name, x, y, z, parent);
        go.AddComponent<TextMesh>().text = text;
        go.AddComponent<MeshRenderer>();
        return go;
    }

    public static BoxCollider2D Trigger(GameObject go, Vector2 center, Vector2 size)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.center = center;
        box.size = size;
        box.isTrigger = true;
        return box;
    }

    public static ParticleSystem Particle(string name, Transform parent) => Obj(name, 0, 0, 0, parent).AddComponent<ParticleSystem>();

    /// <summary>Sets a serialized private field, as the scene file does.</summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);

    public static GameObject Sound(string name)
    {
        var go = Obj(name);
        go.AddComponent<AudioSource>();
        return go;
    }

    /// <summary>The system message box: SystemMessaging, child 0 with an Animator, its child 0 a text.</summary>
    public static GameObject MessageBox()
    {
        var box = Obj("SystemMessage", 0, -3, -5);
        box.AddComponent<SystemMessaging>();
        var panel = Obj("Message panel", 0, 0, 0, box.transform);
        panel.AddComponent<Animator>();
        Text("Message text", 0, 0, 0, panel.transform, "");
        return box;
    }
}
