/*
 * Extension helpers that replace a single component of a Transform's localPosition or an Image's
 * color, which cannot be assigned field by field because both are struct values returned by
 * properties. The file also holds a prefab instantiation helper and a small integer pair type used
 * for tile coordinates.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UnityUtil
{
  public static void SetLocalPositionX(this Transform transform, float f)
  {
    transform.localPosition = new Vector3(f, transform.localPosition.y, transform.localPosition.z);
  }

  public static void SetLocalPositionY(this Transform transform, float f)
  {
    transform.localPosition = new Vector3(transform.localPosition.x, f, transform.localPosition.z);
  }

  public static void SetLocalPositionZ(this Transform transform, float f)
  {
    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, f);
  }

  public static void SetImageR(this Image image, float f)
  {
    image.color = new Color(f, image.color.g, image.color.b, image.color.a);
  }

  public static void SetImageG(this Image image, float f)
  {
    image.color = new Color(image.color.r, f, image.color.b, image.color.a);
  }

  public static void SetImageB(this Image image, float f)
  {
    image.color = new Color(image.color.r, image.color.g, f, image.color.a);
  }

  public static void SetImageA(this Image image, float f)
  {
    image.color = new Color(image.color.r, image.color.g, image.color.b, f);
  }

  public static GameObject InstantiateChild(this GameObject gameObject, GameObject parent)
  {
    GameObject child = GameObject.Instantiate<GameObject>(gameObject);
    // worldPositionStays false keeps the prefab's local position, rotation and scale relative to
    // the new parent.
    child.transform.SetParent(parent.transform, false);
    return child;
  }
}

/// <summary>
/// BlockView sends one of these with the dropped tile's x and y.
/// </summary>
public struct Vector2Int
{
  public int x;
  public int y;

  public Vector2Int(int x, int y)
  {
    this.x = x;
    this.y = y;
  }
}
