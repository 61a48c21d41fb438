// Stand-in for Unity's rendering (Camera, Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter,
// Mesh, Material, Texture, Texture2D, ImageConversion, CombineInstance). Nothing is drawn: these keep
// what the code sets, compute mesh and pixel data for real, and a camera gives the rays and the view
// of a perspective camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        // The ray from the near plane through a screen point, in pixels from the bottom left.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float w = Screen.width * rect.width, h = Screen.height * rect.height;
            float k = (float)Math.Tan(fieldOfView * Math.PI / 360);
            float sx = ((pos.x - Screen.width * rect.x) / w * 2 - 1) * k * w / h, sy = ((pos.y - Screen.height * rect.y) / h * 2 - 1) * k;
            Transform t = transform;
            Vector3 d = t.forward.normalized + sx * t.right.normalized + sy * t.up.normalized;
            return new Ray(t.position + nearClipPlane * d, d);
        }

        // Whether a point lies in this camera's view, between its clip planes.
        internal bool Sees(Vector3 p)
        {
            Transform t = transform;
            Vector3 v = p - t.position;
            float z = Vector3.Dot(v, t.forward.normalized);
            if (z < nearClipPlane || z > farClipPlane) return false;
            float k = (float)Math.Tan(fieldOfView * Math.PI / 360) * z, aspect = Screen.width * rect.width / (Screen.height * rect.height);
            return Math.Abs(Vector3.Dot(v, t.right.normalized)) <= k * aspect && Math.Abs(Vector3.Dot(v, t.up.normalized)) <= k;
        }
    }

    public class Renderer : Component
    {
        Material mat;

        // A renderer without a material gets a blank one on the first ask.
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }

        // Visible when some enabled camera on an active object has the object's position in view.
        public bool isVisible
        {
            get
            {
                if (!gameObject.activeInHierarchy) return false;
                foreach (GameObject g in GameObject.all)
                    if (g.activeInHierarchy) foreach (Component c in g.components) if (c is Camera cam && cam.enabled && cam.Sees(transform.position)) return true;
                return false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        Mesh m;
        // A filter without a mesh gets an empty one on the first ask of mesh.
        public Mesh mesh { get { return m ?? (m = new Mesh()); } set { m = value; } }
        public Mesh sharedMesh { get { return m; } }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];

        // Each vertex normal is the sum of the faces around it, made unit length.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 f = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = Vector3.Normalize(n[i]);
            normals = n;
        }

        // The bounds are never read by the code, so there is nothing to keep.
        public void RecalculateBounds() { }

        // Appends the meshes into this one (one sub-mesh), their vertices moved by their matrices.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
            List<Vector2> u = new List<Vector2>(), u2 = new List<Vector2>();
            List<int> t = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                Mesh m = ci.mesh;
                if (m == null) continue;
                foreach (int i in m.triangles) t.Add(i + v.Count);
                foreach (Vector3 p in m.vertices) v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(p) : p);
                foreach (Vector3 p in m.normals) n.Add(useMatrices ? Vector3.Normalize(ci.transform.MultiplyVector(p)) : p);
                u.AddRange(m.uv);
                u2.AddRange(m.uv2);
            }
            vertices = v.ToArray(); normals = n.ToArray(); uv = u.ToArray(); uv2 = u2.ToArray(); triangles = t.ToArray();
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Vector2 mainTextureOffset { get; set; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; floats.TryGetValue(name, out v); return v; }
        // Nothing is drawn, so the texture scale goes nowhere.
        public void SetTextureScale(string name, Vector2 value) { }
    }

    public class Texture : Object { }

    // Pixels are kept bottom row first, as Unity keeps them; all start blank.
    public class Texture2D : Texture
    {
        Color[] px;
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) { Resize(width, height); }

        internal void Resize(int w, int h) { width = w; height = h; px = new Color[w * h]; }

        // Pixels outside the texture read blank and are not written.
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] c = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    if (In(x + i, y + j)) c[j * blockWidth + i] = px[(y + j) * width + x + i];
            return c;
        }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    if (In(x + i, y + j)) px[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }
        // Nothing to upload to.
        public void Apply() { }

        bool In(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height; }
    }

    public static class ImageConversion
    {
        // Takes the size of a PNG or JPEG image; the pixels are not decoded, nothing shows them.
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                tex.Resize(BigEndian(data, 16, 4), BigEndian(data, 20, 4));
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                // The frame header (SOF0..SOF15 but DHT, JPG, DAC) holds height then width.
                for (int i = 2; i + 9 < data.Length && data[i] == 0xFF;)
                {
                    int m = data[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        tex.Resize(BigEndian(data, i + 7, 2), BigEndian(data, i + 5, 2));
                        return true;
                    }
                    i += 2 + BigEndian(data, i + 2, 2);
                }
            }
            return false;
        }

        static int BigEndian(byte[] d, int at, int n)
        {
            int v = 0;
            for (int i = 0; i < n; i++) v = v << 8 | d[at + i];
            return v;
        }
    }
}
