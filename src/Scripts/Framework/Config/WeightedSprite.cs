using System;

namespace UnityEngine.Tilemaps
{
    /// <summary>
    /// This attribute lets Unity store the public Sprite and Weight fields in assets and show them
    /// in the Inspector.
    /// </summary>
    [Serializable]
    public struct WeightedSprite
    {
        /// <summary>
        /// Sprite.
        /// </summary>
        public Sprite Sprite;

        /// <summary>
        /// Weight of the sprite.
        /// </summary>
        public int Weight;
    }

    /// <summary>
    /// Type of value for an entry in a GridInformationArray.
    /// </summary>
    [Serializable]
    internal enum GridInformationType
    {
        /// <summary>
        /// Entry is an integer value.
        /// </summary>
        Integer,

        /// <summary>
        /// Entry is a string identifier.
        /// </summary>
        String,

        /// <summary>
        /// Entry is a floating point decimal value.
        /// </summary>
        Float,

        /// <summary>
        /// Entry is a double precision decimal value.
        /// </summary>
        Double,

        /// <summary>
        /// Entry is a UnityEngine.Object value. Can contain Sprites, Textures, or any kind of Unity Objects.
        /// </summary>
        UnityObject,

        /// <summary>
        /// Entry is a UnityEngine.Color value.
        /// </summary>
        Color

    }
}
