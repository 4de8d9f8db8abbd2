/*
 * Sets one axis of a transform's local position or local scale, copying the vector, changing x and
 * writing it back so y and z stay unchanged.
 */
using UnityEngine;

public static class ExtensionsPosition
{
    public static void SetPositionX(this Transform transform, float x)
    {
        Vector3 position = transform.localPosition;
        position.x = x;
        transform.localPosition = position;
    }

    public static void SetScaleX(this Transform transform, float x)
    {
        Vector3 scale = transform.localScale;
        scale.x = x;
        transform.localScale = scale;
    }
}
