/*
 * Turns an image path string into a Texture2D using the same prefix rules as the sprite converter:
 * "r:" for Resources, "ip:" for the asset index, "p:" for persistent data, and streaming assets
 * otherwise. Loaded textures are cached in StreamingAssetImageLoader.TextureCache under the
 * original path. For an "ip:" asset that is not yet available locally, it returns a
 * DeferredConverterResult at once and fills it later, when the asset index finishes verifying the
 * asset, with the loaded texture or with null. Exceptions raised during the call are logged and
 * give null.
 */
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Systems.Templatization.Interfaces;
using NortaTec.Core.Services;
using SimpleBind.DataBinding;
using System;
using System.IO;
using UnityEngine;

namespace Assets.Converters
{
    public class ImagePathToTextureStreamingConverter : IValueConverter {
        /// <summary>
        /// Resolved from Provider on the first "ip:" path and reused afterwards.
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
                Texture2D tex;
                if (!StreamingAssetImageLoader.TextureCache.TryGetValue(path, out tex))
                {
                    if (path.StartsWith("r:"))
                    {
                        var resourcePath = path.Substring(2);
                        tex = Resources.Load<Texture2D>(resourcePath);
                    }
                    else
                    {
                        string fullImagePath;
                        if (path.StartsWith("ip:"))
                        {
                            // The asset record's LocallyAvailable flag decides between loading
                            // from its LocalPath now and deferring until verification.
                            var asset = this.GetTemplatizationManager().AssetIndex.GetOrAddAsset(path.Substring(3), AssetType.Image);
                            if (!asset.LocallyAvailable)
                            {
                                // The deferred result carries the original value. The callback
                                // later sets its final value to the texture read from the verified
                                // local path, or to null when the asset is still not available
                                // locally.
                                var deferredResult = new DeferredConverterResult(value);
                                this.GetTemplatizationManager().AssetIndex.VerifyAsset(asset, (r) =>
                                {
                                    if (!r.LocallyAvailable)
                                    {
                                        // image failed to verify 
                                        Debug.LogError("Asset not found: " + r.ErrorMessage);
                                        deferredResult.SetFinalValue(null);
                                    }
                                    else
                                    {
                                        deferredResult.SetFinalValue(LoadTexture(r.LocalPath));
                                    }
                                });
                                // Textures loaded through this deferred branch are not added to
                                // TextureCache.
                                return deferredResult;
                            }
                            else
                            {
                                fullImagePath = asset.LocalPath;
                            }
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
                            tex = LoadTexture(fullImagePath); 
                        }
                    }
                    // The cache key is the prefixed input path, such as "ip:hero.png", not the
                    // resolved file path.
                    StreamingAssetImageLoader.TextureCache.Add(path, tex);
                }
                return tex;
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }

            return null;
        }

        /// <summary>
        /// Reads the whole file and decodes it into a new ARGB32 texture with clamped wrapping and
        /// trilinear filtering. It is shared by the immediate path and the deferred verification
        /// callback.
        /// </summary>
        private static Texture2D LoadTexture(string fullImagePath)
        {
            Texture2D targetTexture;
            Debug.Log("Loading file Image: " + fullImagePath);
            byte[] fileData = File.ReadAllBytes(fullImagePath);
            // The 0x0 size is replaced by the decoded image's size when LoadImage runs; false
            // means no mipmaps.
            targetTexture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
            targetTexture.filterMode = FilterMode.Trilinear;
            targetTexture.wrapMode = TextureWrapMode.Clamp;
            targetTexture.LoadImage(fileData);
            return targetTexture;
        }

        public object ConvertToSource(object value, Type sourceType, object parameter) {
            return null;
        }
    }
}
