// Stand-in for the Unity engine's built-in components and assets: 2D box colliders and point
// queries, the camera, sprites, textures, materials, sprite renderers and audio (no sound device).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public abstract Bounds bounds { get; }

        public bool OverlapPoint(Vector3 point)
        {
            return bounds.Contains(point);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector3 size = new Vector3(1f, 1f, 0f);

        public override Bounds bounds => new Bounds(transform.position, size);
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapPointAll(Vector3 point)
        {
            return Engine.objects.Where(each => each.activeInHierarchy)
                .SelectMany(each => each.components.OfType<Collider2D>())
                .Where(each => each.OverlapPoint(point)).ToArray();
        }
    }

    /// <summary>
    /// Screen units are world units.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main => Engine.objects.Where(each => each.activeInHierarchy)
            .Select(each => each.GetComponent<Camera>()).FirstOrDefault(each => each != null);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    /// <summary>
    /// A blank placeholder known by its name.
    /// </summary>
    public class Sprite : Object
    {
    }

    /// <summary>
    /// A blank placeholder known by its name.
    /// </summary>
    public class Texture : Object
    {
    }

    /// <summary>
    /// Keeps what is set on it, to be read back.
    /// </summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> values;

        public Material()
        {
            values = new Dictionary<string, object>();
        }

        public Material(Material source)
        {
            values = new Dictionary<string, object>(source.values);
        }

        public void SetFloat(string name, float value) => values[name] = value;
        public void SetColor(string name, Color value) => values[name] = value;
        public void SetTexture(string name, Texture value) => values[name] = value;

        public float GetFloat(string name)
        {
            return values.TryGetValue(name, out object value) ? (float)value : 0f;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; }

        /// <summary>
        /// Each renderer has its own, copies included.
        /// </summary>
        public Material material { get; private set; } = new Material();

        internal override Component Clone()
        {
            var clone = (SpriteRenderer)base.Clone();
            clone.material = new Material(material);
            return clone;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
