// Stand-in for Unity's renderers, MeshFilter and ParticleSystem: state holders; bounds are the world box of a
// unit mesh under the transform.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material _material;

        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Bounds bounds => Collider.WorldBounds(transform, Vector3.zero, Vector3.one);
        public Material sharedMaterial { get => _material; set => _material = value; }
        // As in Unity, the first read makes a copy of the shared material that only this renderer uses.
        public Material material
        {
            get
            {
                if (_material == null || _material.owner != this) _material = new Material(_material) { owner = this };
                return _material;
            }
            set { _material = value; if (value != null && value.owner == null) value.owner = this; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
        Vector3[] _positions = new Vector3[2];

        public int positionCount { get => _positions.Length; set => Array.Resize(ref _positions, value); }
        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
        public Vector3 GetPosition(int index) => _positions[index];
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        public int particleCount { get; private set; }
        public void Emit(int count) => particleCount += count;
    }
}
