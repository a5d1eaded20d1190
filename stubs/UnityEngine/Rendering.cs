// Stand-in for the Unity engine's renderer side, which is not rebuilt: meshes, materials, textures,
// renderers and the camera keep what they are given so that it can be read back. Also the
// attributes, Debug and Handheld (the device: vibration is only printed).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum MeshTopology { Triangles }

    public class Mesh : Object
    {
        List<Vector3> _vertices = new List<Vector3>();
        List<Vector2> _uvs = new List<Vector2>();
        int[] _triangles = new int[0];

        public Vector3[] vertices { get { return _vertices.ToArray(); } }
        public int[] triangles { get { return (int[])_triangles.Clone(); } }
        public void SetVertices(List<Vector3> inVertices) { _vertices = new List<Vector3>(inVertices); }
        public void SetUVs(int channel, List<Vector2> uvs) { _uvs = new List<Vector2>(uvs); }
        public void SetTriangles(int[] triangles, int submesh) { _triangles = (int[])triangles.Clone(); }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { SetTriangles(indices, submesh); }

        public void Clear(bool keepVertexLayout = true)
        {
            _vertices.Clear();
            _uvs.Clear();
            _triangles = new int[0];
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, whereas Unity returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        /// <summary>Nothing draws here, so the value has no effect.</summary>
        public static void SetGlobalFloat(string name, float value) { }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { name = shader.name; }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : new Color(0, 0, 0, 0); }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }

        internal override Object CloneAsset()
        {
            var copy = (Material)MemberwiseClone();
            copy.colors = new Dictionary<string, Color>(colors);
            copy.textures = new Dictionary<string, Texture>(textures);
            return copy;
        }
    }

    public class Texture : Object { }

    /// <summary>A blank placeholder of one colour.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
        /// <summary>
        /// Returns white for every coordinate and ignores the size, where a Unity texture returns
        /// its stored pixels.
        /// </summary>
        public Color GetPixel(int x, int y) { return Color.white; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[1];
        public Material material { get { return materials[0]; } set { materials[0] = value; } }
        public Material sharedMaterial { get { return materials[0]; } }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystemRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 1;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("[device] the phone would vibrate now"); }
    }
}
