/*
 * Turns an image path string into a Sprite, choosing the source by prefix. "r:" loads from
 * Resources, "ip:" asks the templatization manager for a local asset path, "p:" is relative to
 * persistent data, and anything else is relative to streaming assets. Textures and sprites go into
 * the shared StreamingAssetImageLoader caches, keyed by the original prefixed path, so each path
 * is loaded once. Any exception is logged and the result is null.
 */
namespace Assets.Converters
{
    using NortaTec.Adventures.Data.DataPersistance;
    using NortaTec.Adventures.Systems.Templatization.Interfaces;
    using NortaTec.Core.Services;
    using SimpleBind.DataBinding;
    using System;
    using System.IO;
    using System.Linq;
    using UnityEngine;

    public class ImagePathToSpriteStreamingConverter : IValueConverter {
        /// <summary>
        /// Resolved from Provider on the first load that needs it and reused afterwards.
        /// </summary>
        private ITemplatizationManager m_templatizationManager;

        private ITemplatizationManager GetTemplatizationManager() {
            return this.m_templatizationManager ?? (this.m_templatizationManager = Provider.Get<ITemplatizationManager>());
        }


        public object ConvertToTarget(object value, Type targetType, object parameter) {
            var path = value as string;
            if (string.IsNullOrEmpty(path))
                return null;

            try
            {
                Sprite sprite;
                // A sprite cache hit skips all loading. On a miss the texture cache is checked
                // before any IO, so a texture already cached under the same path by another
                // converter is reused here.
                if (!StreamingAssetImageLoader.SpriteCache.TryGetValue(path, out sprite))
                {
                    Texture2D tex;
                    if (!StreamingAssetImageLoader.TextureCache.TryGetValue(path, out tex))
                    {
                        if (path.StartsWith("r:"))
                        {
                            string resourcePath = path.Substring(2);
                            tex = Resources.Load<Texture2D>(resourcePath);
                        }
                        else
                        {
                            string fullImagePath;
                            if (path.StartsWith("ip:"))
                            {
                                fullImagePath = this.GetTemplatizationManager().GetLocalAssetPath(path.Substring(3));
                            }
                            else if (path.StartsWith("p:"))
                            {
                                var imagePath = path.Substring(2);
                                fullImagePath = Path.Combine(Application.persistentDataPath, imagePath);
                            }
                            else
                            {
                                fullImagePath = Path.Combine(Application.streamingAssetsPath, path);
                            }

                            if (fullImagePath.Contains("://"))
                            {
                                Debug.Log("Loading WWW Image: " + fullImagePath);
                                var www = new WWW(fullImagePath);
                                while (!www.isDone)
                                {

                                }
                                tex = www.texture;
                                tex.wrapMode = TextureWrapMode.Clamp;
                            }
                            else
                            {
                                Debug.Log("Loading file Image: " + fullImagePath);
                                byte[] fileData = File.ReadAllBytes(fullImagePath);
                                // The 0x0 size is replaced by the decoded image's size when
                                // LoadImage runs; false means no mipmaps.
                                tex = new Texture2D(0, 0, TextureFormat.ARGB32, false);
                                tex.filterMode = FilterMode.Trilinear;
                                tex.wrapMode = TextureWrapMode.Clamp;
                                tex.LoadImage(fileData);
                            }
                        }
                        // The key is the prefixed input path, such as "p:icons/a.png", not the
                        // resolved full path.
                        StreamingAssetImageLoader.TextureCache.Add(path, tex);
                    }
                    // Pivot (0.5, 0) anchors the sprite at its bottom centre. One pixel per unit
                    // makes a 256x128 texture 256 by 128 world units.
                    sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0), 1.0f);
                    StreamingAssetImageLoader.SpriteCache.Add(path, sprite);
                }

                return sprite;
            }
            catch (Exception e)
            {
                // A failure at any step, such as an unreadable file, ends here and null is
                // returned.
                Debug.Log(e.ToString());
            }

            return null;
        }

        public object ConvertToSource(object value, Type sourceType, object parameter) {
            return null;
        }
    }
}
