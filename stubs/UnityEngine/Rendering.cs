// Stand-in for the Unity engine (headless): rendering keeps values only.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture?.name };
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public byte[] data { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Keeps the bytes; nothing is decoded.</summary>
        public bool LoadImage(byte[] bytes)
        {
            data = bytes;
            // Any non-empty bytes give true, and width and height stay as constructed, unlike
            // Unity, which resizes the texture to the image and returns false for data it cannot
            // decode.
            return bytes != null && bytes.Length > 0;
        }
    }

    public class Gradient { }

    public class Renderer : Behaviour { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, value); } }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        internal override Component CloneComponent() { var c = (LineRenderer)base.CloneComponent(); c.positions = (Vector3[])positions.Clone(); return c; }
    }

    public class TrailRenderer : Renderer
    {
        public Gradient colorGradient;
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
