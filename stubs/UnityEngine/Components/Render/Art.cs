// Stand-in for Unity's art assets (Material, Mesh, Texture, Texture2D, Sprite): blank placeholders holding
// the state the game sets and reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        Dictionary<string, float> _floats = new Dictionary<string, float>();
        Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        internal Renderer owner;

        public Material() { }
        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
            _offsets = new Dictionary<string, Vector2>(source._offsets);
            _textures = new Dictionary<string, Texture>(source._textures);
        }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }

        public Color GetColor(string name) => _colors.TryGetValue(name, out var c) ? c : Color.white;
        public void SetColor(string name, Color value) => _colors[name] = value;
        public void SetFloat(string name, float value) => _floats[name] = value;
        public Vector2 GetTextureOffset(string name) => _offsets.TryGetValue(name, out var o) ? o : Vector2.zero;
        public void SetTextureOffset(string name, Vector2 value) => _offsets[name] = value;
    }

    public class Mesh : Object { }

    public class Texture : Object
    {
    }

    /// <summary>
    /// EncodeToPNG gives the same fixed bytes whatever the texture holds, unlike Unity, which
    /// encodes the texture's own pixels.
    /// </summary>
    public class Texture2D : Texture
    {
        public Texture2D() { }
        // A blank 1x1 PNG.
        public byte[] EncodeToPNG() => Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");
    }

    public class Sprite : Object
    {
    }
}
