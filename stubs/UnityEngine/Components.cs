// Stand-in for the Unity engine's built-in components and assets: renderers, sprites, materials,
// text mesh, animator, audio, 2D colliders and raycasts, particles, camera, canvas.
// Their state is kept in public fields so that Instantiate copies it as Unity copies serialized state.
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Behaviour
    {
        public Material material;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    /// <summary>
    /// Records the state it was last told to play.
    /// </summary>
    public class Animator : Behaviour
    {
        public string CurrentState;

        public void Play(string stateName)
        {
            CurrentState = stateName;
        }
    }

    /// <summary>
    /// Has no clip: a play is counted and never keeps playing.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public int PlayCount;

        public bool isPlaying
        {
            get { return false; }
        }

        public void Play()
        {
            PlayCount++;
        }
    }

    /// <summary>
    /// Stops being alive a second of game time after it was made.
    /// </summary>
    public class ParticleSystem : Component
    {
        private readonly float birth = Time.time;

        public bool IsAlive()
        {
            return Time.time - birth < 1f;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        internal bool Contains(Vector2 point)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 centre = transform.position;
            return System.Math.Abs(point.x - centre.x - offset.x * scale.x) <= size.x * System.Math.Abs(scale.x) / 2
                && System.Math.Abs(point.y - centre.y - offset.y * scale.y) <= size.y * System.Math.Abs(scale.y) / 2;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    /// <summary>
    /// A ray along the view: the enabled box colliders of active objects that hold the point, the
    /// nearest to the camera (lowest z) first.
    /// </summary>
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            return Engine.LiveComponents().OfType<BoxCollider2D>()
                .Where(c => c.enabled && c.gameObject.activeInHierarchy && c.Contains(origin))
                .OrderBy(c => c.transform.position.z)
                .Select(c => new RaycastHit2D { collider = c })
                .ToArray();
        }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    /// <summary>
    /// Orthographic only, on the fixed screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get { return Engine.LiveComponents().OfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera") && c.gameObject.activeInHierarchy); }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (point.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                p.y + (point.y / Screen.height - 0.5f) * 2 * orthographicSize,
                p.z + point.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 p = transform.position;
            return new Vector3(((point.x - p.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((point.y - p.y) / (2 * orthographicSize) + 0.5f) * Screen.height,
                point.z - p.z);
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public Camera worldCamera;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }
}
