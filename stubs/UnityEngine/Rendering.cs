// Stand-in for Unity's drawing parts (Camera, Renderer, SpriteRenderer, Sprite, Texture2D, RenderTexture,
// ParticleSystem, Canvas, CanvasGroup, colliders, audio): they hold the values the scripts set and draw nothing.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }


    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Texture : Object { public int width = 2, height = 2; }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>Reads a PNG or JPEG header for the size; the pixels are not decoded.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
                return true;
            }
            for (var i = 2; i + 9 < data.Length; i++)
                if (data[i] == 0xFF && (data[i + 1] == 0xC0 || data[i + 1] == 0xC2))
                {
                    height = data[i + 5] << 8 | data[i + 6];
                    width = data[i + 7] << 8 | data[i + 8];
                    return true;
                }
            return data[0] == 0xFF && data[1] == 0xD8;
        }
    }

    public enum RenderTextureFormat { ARGB32, Default }
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default) { this.width = width; this.height = height; }
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;
        /// <summary>
        /// The pixelsPerUnit argument is ignored and only texture, rect, pivot and name are stored,
        /// whereas Unity uses pixelsPerUnit to set the sprite's size in world units.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? "" : texture.name };
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any Camera found is returned, whatever its tag, whereas Unity's Camera.main returns the
        /// first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
        public RenderTexture targetTexture;
        /// <summary>
        /// The conversion only shifts by the camera position and half the screen size, with no
        /// projection, rotation or zoom, and drops p.z; Unity uses the camera's projection and
        /// treats z as the distance from the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x, p.y, 0) + transform.position - new Vector3(Screen.width / 2f, Screen.height / 2f, 0); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return p - transform.position + new Vector3(Screen.width / 2f, Screen.height / 2f, 0); }
        public void Render() { }
    }

    /// <summary>Draws nothing; after Play it counts as emitting for its duration of game time (for ever when it loops).</summary>
    public class ParticleSystem : Component
    {
        float playedAt = float.NegativeInfinity;
        public bool isPlaying { get { return loop ? playedAt > float.NegativeInfinity : Time.time < playedAt + duration; } }
        public bool loop;
        public float duration = 1;
        public uint randomSeed;
        public int particleCount { get { return isPlaying ? 1 : 0; } }
        public bool IsAlive(bool withChildren = true) { return isPlaying; }
        public void Play() { playedAt = Time.time; }
        public void Play(bool withChildren) { Play(); }
        public void Stop() { playedAt = float.NegativeInfinity; }
        public void Stop(bool withChildren) { Stop(); }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public int sortingOrder;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual Vector3 Size { get { return Vector3.Scale(Vector3.one, transform.lossyScale); } }
    }
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
        internal override Vector3 Size { get { var s = transform.lossyScale; return new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)); } }
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect == null ? screenPoint : (Vector2)rect.InverseTransformPoint(new Vector3(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f, 0));
            return true;
        }
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f, 0);
            return true;
        }
    }

    /// <summary>No on-screen keyboard here.</summary>
    public class TouchScreenKeyboard
    {
        public static TouchScreenKeyboard Open(string text) { return new TouchScreenKeyboard(); }
    }
}
