// Stand-in for Unity's engine API: Camera (world units are screen pixels), Renderer, SpriteRenderer, SortingLayer and the image assets.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// The camera's transform and projection are ignored, so every camera maps a point the same
        /// way, while in Unity the result depends on the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        public Vector3 ViewportToWorldPoint(Vector3 position) => new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingOrder;
        [SerializeField] int m_SortingLayerID;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public int sortingLayerID { get => m_SortingLayerID; set => m_SortingLayerID = value; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    /// <summary>The project has only the "Default" layer, whose ID is 0.</summary>
    public static class SortingLayer
    {
        public static int NameToID(string name) => 0;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object { }
}
