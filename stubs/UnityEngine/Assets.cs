// A stand-in for the Unity engine: renderers, meshes, materials, textures, text assets and audio as
// plain data holders. Nothing is drawn and nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Material : Object
    {
        public Texture mainTexture;
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
        }

        public void SetTextureOffset(string property, Vector2 offset) => offsets[property] = offset;
        public void SetTextureScale(string property, Vector2 scale) => scales[property] = scale;
        public Vector2 GetTextureOffset(string property) => offsets.TryGetValue(property, out Vector2 v) ? v : Vector2.zero;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        [EngineState] bool instanced;

        /// <summary>This renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!instanced && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial);
                instanced = true;
                return sharedMaterial;
            }
            set { sharedMaterial = value; instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];

        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [EngineState] bool instanced;

        /// <summary>This filter's own copy of its mesh, made on first use.</summary>
        public Mesh mesh
        {
            get
            {
                if (!instanced)
                    sharedMesh = sharedMesh == null ? new Mesh() : new Mesh { vertices = sharedMesh.vertices, uv = sharedMesh.uv, triangles = sharedMesh.triangles };
                instanced = true;
                return sharedMesh;
            }
            set { sharedMesh = value; instanced = true; }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds.</summary>
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        [EngineState] float playingUntil = -1;
        /// <summary>The clip last started, for a look from outside.</summary>
        [EngineState] public AudioClip lastPlayed;

        public bool isPlaying => playingUntil >= 0 && Time.time < playingUntil;

        public void Play()
        {
            lastPlayed = clip;
            playingUntil = clip == null ? -1 : loop ? float.PositiveInfinity : Time.time + clip.length;
        }

        public void Stop() => playingUntil = -1;

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot == null) return;
            lastPlayed = oneShot;
            playingUntil = System.Math.Max(playingUntil, Time.time + oneShot.length);
        }
    }
}
