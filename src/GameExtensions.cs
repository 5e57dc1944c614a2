/*
 * Extension helpers that return a copy of a vector or color with one component set, added to or
 * scaled; the struct arrives by value, so the caller's original is untouched. Also a Rigidbody
 * constraint toggle and a null-or-empty string test.
 */
using UnityEngine;

public static class GameExtensions
{
    public static Vector3 WithX(this Vector3 v, float x)
    {
        v.x = x;
        return v;
    }

    public static Vector3 WithY(this Vector3 v, float y)
    {
        v.y = y;
        return v;
    }

    public static Vector3 WithZ(this Vector3 v, float z)
    {
        v.z = z;
        return v;
    }

    public static Vector2 WithY(this Vector2 v, float y)
    {
        v.y = y;
        return v;
    }

    public static Vector3 PlusX(this Vector3 v, float x)
    {
        v.x += x;
        return v;
    }

    public static Vector3 PlusY(this Vector3 v, float y)
    {
        v.y += y;
        return v;
    }

    public static Vector3 MultiplyY(this Vector3 v, float m)
    {
        v.y *= m;
        return v;
    }

    public static Color WithAlpha(this Color c, float a)
    {
        c.a = a;
        return c;
    }

    public static void SetConstraint(this Rigidbody rigidbody, RigidbodyConstraints constraint, bool on)
    {
        // Sets or clears only the given flag bits and keeps the rest, so freezing position Z
        // leaves any frozen rotations in place.
        if (on)
            rigidbody.constraints |= constraint;
        else
            rigidbody.constraints &= ~constraint;
    }

    public static bool IsNullOrEmpty(this string s)
    {
        return string.IsNullOrEmpty(s);
    }
}
