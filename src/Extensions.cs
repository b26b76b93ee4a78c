using UnityEngine;

/// <summary>
/// Shorthand GetComponent wrappers for GameObject and Transform. Each returns null when the
/// component is missing.
/// </summary>
static class Extensions
{
    public static Animator Animator(this GameObject getAnimaatora)
    {
        return getAnimaatora.GetComponent<Animator>();
    }

    public static TextMesh TextMesh(this GameObject getAnimaatora)
    {
        return getAnimaatora.GetComponent<TextMesh>();
    }

    public static SpriteRenderer SpriteRenderer(this GameObject getAnimaatora)
    {
        return getAnimaatora.GetComponent<SpriteRenderer>();
    }

    public static FloorScript FloorScript(this GameObject getAnimaatora)
    {
        return getAnimaatora.GetComponent<FloorScript>();
    }

    public static CameraFollow CameraFollow(this GameObject getAnimaatora)
    {
        return getAnimaatora.GetComponent<CameraFollow>();
    }

    /// <summary>
    /// Transform overloads mirror the GameObject ones, so call sites can use either.
    /// </summary>
    public static Animator Animator(this Transform getAnimaatora)
    {
        return getAnimaatora.GetComponent<Animator>();
    }

    public static TextMesh TextMesh(this Transform getAnimaatora)
    {
        return getAnimaatora.GetComponent<TextMesh>();
    }

    public static SpriteRenderer SpriteRenderer(this Transform getAnimaatora)
    {
        return getAnimaatora.GetComponent<SpriteRenderer>();
    }

    public static FloorScript FloorScript(this Transform getAnimaatora)
    {
        return getAnimaatora.GetComponent<FloorScript>();
    }

    public static CameraFollow CameraFollow(this Transform getAnimaatora)
    {
        return getAnimaatora.GetComponent<CameraFollow>();
    }
}
