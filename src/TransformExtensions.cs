/*
 * Sets one component of a transform's local or world position, local Euler angles or local scale,
 * or resets all three local values at once. Vector3 is a struct and the Transform properties
 * return it by value, so a field cannot be set on the property itself. Each single-component
 * setter therefore copies the vector, changes one field and assigns the whole vector back, leaving
 * the other two components as they were.
 */
using UnityEngine;

/// <summary>
/// Sets single components of a transform's position, rotation or scale.
/// </summary>
public static class TransformExtensions {
    public static void SetLocalPositionX(this Transform t, float x) {
        Vector3 p = t.localPosition;
        p.x = x;
        t.localPosition = p;
    }

    public static void SetLocalPositionY(this Transform t, float y) {
        Vector3 p = t.localPosition;
        p.y = y;
        t.localPosition = p;
    }

    public static void SetLocalPositionZ(this Transform t, float z) {
        Vector3 p = t.localPosition;
        p.z = z;
        t.localPosition = p;
    }

    /// <summary>
    /// Keeps z.
    /// </summary>
    public static void SetLocalPositionXY(this Transform t, Vector2 xy) {
        t.localPosition = new Vector3(xy.x, xy.y, t.localPosition.z);
    }

    public static void SetPositionX(this Transform t, float x) {
        // This is world space. Under a parent that is rotated or scaled, changing world x alone
        // can change more than one component of localPosition.
        Vector3 p = t.position;
        p.x = x;
        t.position = p;
    }

    public static void SetPositionY(this Transform t, float y) {
        Vector3 p = t.position;
        p.y = y;
        t.position = p;
    }

    public static void SetPositionZ(this Transform t, float z) {
        Vector3 p = t.position;
        p.z = z;
        t.position = p;
    }

    public static void SetPositionXYZ(this Transform t, Vector3 position) {
        t.position = position;
    }

    public static void SetLocalEulerY(this Transform t, float y) {
        // Unity reads back Euler angles it derives itself, within 0..360, so x and z can come back
        // different from the values last written. For example, -90 is read as 270, though the
        // rotation is unchanged.
        Vector3 e = t.localEulerAngles;
        e.y = y;
        t.localEulerAngles = e;
    }

    public static void SetLocalEulerZ(this Transform t, float z) {
        Vector3 e = t.localEulerAngles;
        e.z = z;
        t.localEulerAngles = e;
    }

    public static void SetScaleX(this Transform t, float x) {
        Vector3 s = t.localScale;
        s.x = x;
        t.localScale = s;
    }

    /// <summary>
    /// Back to the parent's origin, unrotated, at scale one.
    /// </summary>
    public static void ResetLocal(this Transform t) {
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }
}
