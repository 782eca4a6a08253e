// Stand-in for the Unity engine (UnityEngine): renderers, materials, textures and meshes. Nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public Material[] sharedMaterials = new Material[0];

        public Material material
        {
            // Gives back the shared material itself, making one only when there is none. Unity
            // instead copies the shared material on first access, so each renderer gets its own.
            get { return sharedMaterial ?? (sharedMaterial = new Material((Shader)null)); }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            // Gives the shared array itself, where Unity gives per-renderer copies.
            get { return sharedMaterials; }
            set { sharedMaterials = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;

        Material()
        {
        }

        public Material(Shader shader)
        {
        }

        /// <summary>
        /// Copies only the color and the main texture, where Unity copies the shader and every
        /// property.
        /// </summary>
        public Material(Material source)
        {
            color = source.color;
            mainTexture = source.mainTexture;
        }

        public void SetColor(string propertyName, Color color)
        {
            if (propertyName == "_Color")
            {
                this.color = color;
            }
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            if (propertyName == "_MainTex")
            {
                mainTexture = texture;
            }
        }

        public void SetFloat(string propertyName, float value)
        {
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        Texture2D()
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
        }

        public void Apply()
        {
        }

        // Nothing is drawn here, so there is no image to encode.
        public byte[] EncodeToPNG()
        {
            return new byte[0];
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture GetTemporary(int width, int height)
        {
            // Makes a new texture on each call. Unlike Unity, there is no pool, and
            // ReleaseTemporary does nothing.
            return new RenderTexture(width, height, 0);
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public class Light : Behaviour
    {
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }
    }
}
