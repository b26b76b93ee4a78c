/*
 * Shorthand accessors that fetch a component of the named type from a GameObject or a Transform
 * through GetComponent. This lets callers write gameObject.Animator() or
 * transform.SpriteRenderer(). Each returns null when the component is absent, which callers such
 * as KillThis rely on when they test gameObject.Animator() before using it.
 */
using UnityEngine;

static class Extensions
{
    public static Animator Animator(this GameObject gameObject)
    {
        return gameObject.GetComponent<Animator>();
    }

    public static TextMesh TextMesh(this GameObject gameObject)
    {
        return gameObject.GetComponent<TextMesh>();
    }

    public static SpriteRenderer SpriteRenderer(this GameObject gameObject)
    {
        return gameObject.GetComponent<SpriteRenderer>();
    }

    public static FloorScript FloorScript(this GameObject gameObject)
    {
        return gameObject.GetComponent<FloorScript>();
    }

    public static CameraFollow CameraFollow(this GameObject gameObject)
    {
        return gameObject.GetComponent<CameraFollow>();
    }

    /// <summary>
    /// The Transform overloads mirror the GameObject ones and search the Transform's own
    /// GameObject.
    /// </summary>
    public static Animator Animator(this Transform transform)
    {
        return transform.GetComponent<Animator>();
    }

    public static TextMesh TextMesh(this Transform transform)
    {
        return transform.GetComponent<TextMesh>();
    }

    public static SpriteRenderer SpriteRenderer(this Transform transform)
    {
        return transform.GetComponent<SpriteRenderer>();
    }

    public static FloorScript FloorScript(this Transform transform)
    {
        return transform.GetComponent<FloorScript>();
    }

    public static CameraFollow CameraFollow(this Transform transform)
    {
        return transform.GetComponent<CameraFollow>();
    }
}
