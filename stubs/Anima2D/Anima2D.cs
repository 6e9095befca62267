// Stand-in for Anima2D: sprite-mesh skins as data holders.
using UnityEngine;

namespace Anima2D
{
    public class SpriteMesh : ScriptableObject
    {
    }

    /// <summary>
    /// Stores values only; Anima2D applies them to rendering.
    /// </summary>
    public class SpriteMeshInstance : MonoBehaviour
    {
        public SpriteMesh spriteMesh { get; set; }
        public Color color { get; set; } = Color.white;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }
}
