// Stand-in for the Unity engine: textures (with real PNG encoding), sprites, materials, meshes, renderers, cameras.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    // Pixels are kept row by row from the bottom row up, as in the engine.
    public class Texture2D : Texture
    {
        Color32[] m_Pixels;

        public Texture2D(int width, int height)
        {
            m_Pixels = new Color32[Math.Max(0, width) * Math.Max(0, height)];
            this.width = width; this.height = height;
        }

        /// <summary>
        /// The mip level argument is ignored and the full image is always returned, unlike Unity,
        /// which returns the pixels of the requested mip level.
        /// </summary>
        public Color32[] GetPixels32(int miplevel) => (Color32[])m_Pixels.Clone();
        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Texture2D.SetPixels32: block out of range");
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(colors, j * blockWidth, m_Pixels, (y + j) * width + x, blockWidth);
        }

        // RGBA 8-bit PNG; an empty texture encodes as one transparent pixel.
        public byte[] EncodeToPNG()
        {
            int w = Math.Max(1, width), h = Math.Max(1, height);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + w * 4];
                for (int r = h - 1; r >= 0; r--)
                {
                    for (int c = 0; c < w; c++)
                    {
                        Color32 p = m_Pixels.Length == 0 ? default : m_Pixels[r * w + c];
                        row[1 + c * 4] = p.r; row[2 + c * 4] = p.g; row[3 + c * 4] = p.b; row[4 + c * 4] = p.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            BigEndian(ihdr, 0, w); BigEndian(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // Reads 8-bit RGB/RGBA non-interlaced PNGs (what EncodeToPNG writes); false for anything else.
        internal bool LoadPng(byte[] data)
        {
            try
            {
                if (data == null || data.Length < 33 || data[0] != 137 || data[1] != 80) return false;
                int pos = 8, w = 0, h = 0, type = 0;
                var idat = new MemoryStream();
                while (pos + 8 <= data.Length)
                {
                    int len = ReadBE(data, pos); string name = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                    if (name == "IHDR")
                    {
                        w = ReadBE(data, pos + 8); h = ReadBE(data, pos + 12); type = data[pos + 17];
                        if (data[pos + 16] != 8 || (type != 2 && type != 6) || data[pos + 20] != 0) return false;
                    }
                    else if (name == "IDAT") idat.Write(data, pos + 8, len);
                    else if (name == "IEND") break;
                    pos += 12 + len;
                }
                int bpp = type == 6 ? 4 : 3, stride = w * bpp;
                var raw = new MemoryStream();
                idat.Position = 0;
                using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
                byte[] src = raw.ToArray(), prev = new byte[stride], cur = new byte[stride];
                var px = new Color32[w * h];
                for (int r = 0; r < h; r++)
                {
                    int f = src[r * (stride + 1)];
                    for (int i = 0; i < stride; i++)
                    {
                        int x = src[r * (stride + 1) + 1 + i], a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                        int pred = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? Paeth(a, b, c) : 0;
                        cur[i] = (byte)(x + pred);
                    }
                    for (int col = 0; col < w; col++)
                        px[(h - 1 - r) * w + col] = new Color32(cur[col * bpp], cur[col * bpp + 1], cur[col * bpp + 2], bpp == 4 ? cur[col * bpp + 3] : (byte)255);
                    byte[] t = prev; prev = cur; cur = t;
                }
                m_Pixels = px; width = w; height = h;
                return true;
            }
            catch (Exception) { return false; }
        }

        static int Paeth(int a, int b, int c) { int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c); return pa <= pb && pa <= pc ? a : pb <= pc ? b : c; }
        static int ReadBE(byte[] d, int o) => (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3];
        static void BigEndian(byte[] d, int o, int v) { d[o] = (byte)(v >> 24); d[o + 1] = (byte)(v >> 16); d[o + 2] = (byte)(v >> 8); d[o + 3] = (byte)v; }

        static uint[] s_Crc;
        static void Chunk(Stream s, string type, byte[] body)
        {
            if (s_Crc == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
                s_Crc = t;
            }
            byte[] head = new byte[8];
            BigEndian(head, 0, body.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < 8; i++) crc = s_Crc[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
            foreach (byte b in body) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            crc ^= 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            BigEndian(tail, 0, (int)crc);
            s.Write(head, 0, 8); s.Write(body, 0, body.Length); s.Write(tail, 0, 4);
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture != null ? texture.name : "" };
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// The texture is ignored in this stub, unlike Unity, which assigns it to the named shader
        /// property of the material.
        /// </summary>
        public void SetTexture(string name, Texture value) { }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];

        // Joins the meshes into this one, each moved by its matrix (always merged into one sub-mesh).
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var v = new List<Vector3>(); var t = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                int baseIndex = v.Count;
                foreach (Vector3 p in ci.mesh.vertices) v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(p) : p);
                foreach (int i in ci.mesh.triangles) t.Add(baseIndex + i);
            }
            vertices = v.ToArray(); triangles = t.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        /// <summary>
        /// Here mesh and sharedMesh return the same object. In Unity, reading mesh gives the filter
        /// its own copy of the shared mesh on first access.
        /// </summary>
        public Mesh mesh { get => m_Mesh; set => m_Mesh = value; }
    }

    public class Renderer : Component
    {
        Material m_Material;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => m_Material; set => m_Material = value; }
        /// <summary>
        /// Reading material returns the stored material itself, so edits to it reach every holder
        /// of that material, whereas Unity instantiates a copy for this renderer on first access.
        /// </summary>
        public Material material { get => m_Material ??= new Material(); set => m_Material = value; }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public sealed class Canvas : Behaviour { }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        // The enabled camera tagged MainCamera, else the first camera in the scene.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                // Without an enabled camera tagged MainCamera, this falls back to any camera
                // found, unlike Unity, which returns null in that case.
                return (Camera)FindObjectOfType(typeof(Camera));
            }
        }

        float Aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
        // Half the view height at camera distance d.
        float HalfHeight(float d) => orthographic ? orthographicSize : d * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 p = Quaternion.Inverse(t.rotation) * (position - t.position);
            float hh = HalfHeight(p.z);
            if (hh == 0f) return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, p.z);
            return new Vector3((p.x / (hh * Aspect) + 1f) * 0.5f * Screen.width, (p.y / hh + 1f) * 0.5f * Screen.height, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float hh = HalfHeight(position.z);
            Vector3 p = new Vector3((position.x / Screen.width * 2f - 1f) * hh * Aspect, (position.y / Screen.height * 2f - 1f) * hh, position.z);
            return t.position + t.rotation * p;
        }
    }
}
