/*
 * Textures and sprites already loaded by the image converters, keyed by the image path they were
 * bound with, so each image is read once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Converters
{
    public static class StreamingAssetImageLoader
    {
        public static readonly Dictionary<string, Texture2D> TextureCache = new Dictionary<string, Texture2D>();

        public static readonly Dictionary<string, Sprite> SpriteCache = new Dictionary<string, Sprite>();
    }
}
