// Stand-in for Unity's rendering data holders: Texture2D, Sprite, renderers, TextMesh, Canvas, CanvasGroup.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D() : this(100, 100)
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // A blank (transparent) RGBA image of the texture's size, as a real PNG file.
        public byte[] EncodeToPNG()
        {
            // Each row is one filter byte of 0 followed by width × 4 zero bytes, so a 100×100
            // texture gives 40,100 raw bytes that decode to fully transparent pixels. Unity's
            // EncodeToPNG encodes the texture's own pixel data instead.
            byte[] raw = new byte[(width * 4 + 1) * height];
            byte[] compressed;
            using (var buffer = new MemoryStream())
            {
                using (var zlib = new ZLibStream(buffer, CompressionLevel.Optimal))
                {
                    zlib.Write(raw, 0, raw.Length);
                }
                compressed = buffer.ToArray();
            }
            using (var png = new MemoryStream())
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                byte[] header = new byte[13];
                WriteBigEndian(header, 0, (uint)width);
                WriteBigEndian(header, 4, (uint)height);
                header[8] = 8;
                header[9] = 6;
                WriteChunk(png, "IHDR", header);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] chunk = new byte[data.Length + 12];
            WriteBigEndian(chunk, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++)
            {
                chunk[4 + i] = (byte)type[i];
            }
            Array.Copy(data, 0, chunk, 8, data.Length);
            WriteBigEndian(chunk, data.Length + 8, Crc32(chunk, 4, data.Length + 4));
            stream.Write(chunk, 0, chunk.Length);
        }

        private static void WriteBigEndian(byte[] target, int offset, uint value)
        {
            target[offset] = (byte)(value >> 24);
            target[offset + 1] = (byte)(value >> 16);
            target[offset + 2] = (byte)(value >> 8);
            target[offset + 3] = (byte)value;
        }

        private static uint Crc32(byte[] data, int offset, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        // A blank placeholder: a 100x100 texture, centred pivot, 100 pixels per unit.
        public Sprite() : this(new Rect(0f, 0f, 100f, 100f), new Vector2(50f, 50f), 100f)
        {
        }

        private Sprite(Rect rect, Vector2 pivotInPixels, float pixelsPerUnit)
        {
            this.rect = rect;
            pivot = pivotInPixels;
            this.pixelsPerUnit = pixelsPerUnit;
        }

        public Rect textureRect { get { return rect; } }

        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingLayerID;
        public int sortingOrder;

        // World-space box of what is drawn, centred on the transform and scaled by lossyScale.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        /// <summary>
        /// Only position and lossyScale are applied, so a rotated object keeps an unrotated box.
        /// Unity's Renderer.bounds is the world-axis box around the rotated geometry.
        /// </summary>
        protected Bounds ScaledBounds(Bounds local)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 absoluteScale = new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z));
            return new Bounds(transform.position + Vector3.Scale(local.center, scale), Vector3.Scale(local.size, absoluteScale));
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get { return sprite == null ? base.bounds : ScaledBounds(sprite.bounds); }
        }
    }

    public class MeshRenderer : Renderer
    {
        // A TextMesh on the same object gives the mesh its size.
        public override Bounds bounds
        {
            get
            {
                TextMesh textMesh = GetComponent<TextMesh>();
                return textMesh == null ? base.bounds : ScaledBounds(textMesh.LocalBounds());
            }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
        public float characterSize = 1f;

        // Plain layout: each character 0.1 × characterSize wide, each line 0.2 × characterSize high, centred.
        internal Bounds LocalBounds()
        {
            string[] lines = (text ?? "").Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Math.Max(longest, line.Length);
            }
            // A fontSize of 0 counts as 13, and other sizes scale in proportion. For example,
            // "ab\nc" with characterSize 1 and fontSize 26 gives a factor of 2 and a 0.4 by 0.8
            // box. Unity measures the font's generated glyphs instead.
            float sizeFactor = characterSize * (fontSize > 0 ? fontSize / 13f : 1f);
            return new Bounds(Vector3.zero, new Vector3(longest * 0.1f * sizeFactor, lines.Length * 0.2f * sizeFactor, 0f));
        }
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        // Layout is not computed by the stand-in.
        public static void ForceUpdateCanvases()
        {
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
