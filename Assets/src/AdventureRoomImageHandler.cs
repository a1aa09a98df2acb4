/*
 * Shows a room image in a RawImage and cross-fades to a new one whenever SpritePath changes.
 * Setting the path loads the new image at once into m_nextTexture and raises m_nextSpriteUpdated.
 * Update then either fades the first image straight in or starts an iTween fade-out. After the
 * fade-out, FadeOutComplete swaps the textures, refits the aspect ratio and fades back in after
 * ImageFadeInDelay seconds. The path's prefix picks the source: "r:" for Resources, "ip:" for an
 * asset cached by the templatization manager, "p:" for the persistent data folder, and anything
 * else for streaming assets. Two textures built in Awake take turns as load targets, so the image
 * on screen is not overwritten.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Assets.ViewModels;

using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Systems.Templatization;
using NortaTec.Adventures.Systems.Templatization.Interfaces;
using NortaTec.Core.Services;

using UnityEngine;
using UnityEngine.UI;

public class AdventureRoomImageHandler : MonoBehaviour
{
    string m_spritePath;

    public float ImageFadeInDelay;
    public float ImageFadeOutDelay;

    public float ImageFadeInTime = .5F;
    public float ImageFadeOutTime = .5F;

    public RawImage rawImage;
    public RectTransform referenceTransform;

    public AspectRatioFitter aspectRatioFitter;

    /// <summary>
    /// True from a load until the swap that puts the loaded texture on screen; Update starts a
    /// transition while it is set.
    /// </summary>
    bool m_nextSpriteUpdated;
    private Texture2D m_texture;
    private Texture2D m_nextTexture;
    private Texture2D m_emptyTexture;
    // The two textures made in Awake, that file and web images are loaded into.
    private Texture2D[] m_loadTextures;

    private bool m_isFadingOut;
    private bool m_isFadingIn;

    /// <summary>
    /// The asset last looked up through an "ip:" path; both the status callback and the failure
    /// retry work on it.
    /// </summary>
    CachedAssetInfo m_currentAsset;
    ITemplatizationManager m_templatizationManager;

    public string SpritePath
    {
        get { return m_spritePath; }
        set
        {
            // Assigning the current path again does nothing, so an image is only reloaded on a
            // real change; null and empty compare as different here, but both end on the empty
            // texture.
            if (m_spritePath != value)
            {
                m_spritePath = value;
                SpritePathUpdated();
            }
        }
    }

    private ITemplatizationManager GetTemplatizationManager()
    {
        return m_templatizationManager ?? (m_templatizationManager = Provider.Get<ITemplatizationManager>());
    }

    void Awake()
    {
        m_templatizationManager = Provider.Get<ITemplatizationManager>();

        // Created at 0x0 because LoadImage and LoadImageIntoTexture resize a texture to the
        // decoded image.
        m_texture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
        m_texture.filterMode = FilterMode.Bilinear;
        m_texture.wrapMode = TextureWrapMode.Clamp;

        m_nextTexture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
        m_nextTexture.filterMode = FilterMode.Bilinear;
        m_nextTexture.wrapMode = TextureWrapMode.Clamp;

        m_emptyTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        m_emptyTexture.filterMode = FilterMode.Bilinear;
        m_emptyTexture.wrapMode = TextureWrapMode.Clamp;

        m_loadTextures = new[] { m_texture, m_nextTexture };
    }

    void Update()
    {
        // While a fade-out runs, m_isFadingOut holds this off, and the flag stays set until
        // FadeOutComplete swaps, so a pending image starts only one fade-out. A change during a
        // fade-in starts the fade-out from the current partial alpha.
        if (!m_isFadingOut && m_nextSpriteUpdated)
        {
            if (rawImage.texture == null)
            {
                FadeUpdate(0);
                SwapTextureAndNextTexture();
                UpdateAspectRatio();

                rawImage.texture = m_texture;
                BeginFadeIn();
            }
            else
            {
                BeginFadeOut();
            }
        }
    }

    void OnDestroy()
    {
        rawImage.texture = null;

        Destroy(m_loadTextures[0]);
        Destroy(m_loadTextures[1]);
        Destroy(m_emptyTexture);
    }

    void SwapTextureAndNextTexture()
    {
        Texture2D temp = m_texture;
        m_texture = m_nextTexture;
        m_nextTexture = temp;

        // Clearing the flag here keeps Update from starting another transition for the same image.
        m_nextSpriteUpdated = false;
    }

    void SpritePathUpdated()
    {
        LoadNextSprite(m_spritePath);
        m_nextSpriteUpdated = true;
    }

    void BeginFadeIn()
    {
        m_isFadingIn = true;
        m_isFadingOut = false;

        // iTween calls FadeUpdate and FadeInComplete by name on this GameObject, so those methods
        // must keep these names and stay public. The tween starts from the current alpha, so an
        // interrupted fade continues from where it stopped.
        iTween.ValueTo(rawImage.gameObject, iTween.Hash(
        "from", rawImage.color.a,
        "to", 1f,
        "time", ImageFadeInTime,
        "onupdatetarget", gameObject, //This Object
        "onupdate", "FadeUpdate",
        "oncompletetarget", gameObject, //This Object
        "oncomplete", "FadeInComplete"
        ));
    }

    void BeginFadeOut()
    {
        m_isFadingIn = false;
        m_isFadingOut = true;

        iTween.ValueTo(rawImage.gameObject, iTween.Hash(
        "from", rawImage.color.a,
        "to", 0f,
        "time", ImageFadeOutTime,
        "onupdatetarget", gameObject, //This Object
        "onupdate", "FadeUpdate",
        "oncompletetarget", gameObject, //This Object
        "oncomplete", "FadeOutComplete"
        ));
    }

    public void FadeUpdate(float newValue)
    {
        rawImage.color = new Color(rawImage.color.r, rawImage.color.g, rawImage.color.b, newValue);
    }

    public void FadeInComplete()
    {
        m_isFadingIn = false;
    }

    public void FadeOutComplete()
    {
        m_isFadingOut = false;
        SwapTextureAndNextTexture();
        UpdateAspectRatio();

        rawImage.texture = m_texture;
        StartCoroutine(FadeInDelay());
    }

    void UpdateAspectRatio()
    {
        // Width over height of the texture now on screen; a 1920x1080 image gives 1.777..., and
        // the 1x1 empty texture gives 1.
        float aspectRatio = m_texture.width / (float)m_texture.height;
        aspectRatioFitter.aspectRatio = aspectRatio;
    }

    IEnumerator FadeInDelay()
    {
        yield return new WaitForSeconds(ImageFadeInDelay);
        BeginFadeIn();
    }

    public void LoadNextSprite(string imagePath)
    {
        if (string.IsNullOrEmpty(imagePath))
        {
            m_nextTexture = m_emptyTexture;
            return;
        }

        try
        {
            if (imagePath.StartsWith("r:"))
            {
                string resourceString = imagePath.Substring("r:".Length);

                m_nextTexture = Resources.Load<Texture2D>(resourceString);
            }

            else
            {
                string baseImageDirectoryFilePath;

                if (imagePath.StartsWith("ip:"))
                {
                    // Looks up or registers the image asset. If the asset is not yet on the
                    // device, verification reports back through CurrentAssetStatusChangedHandler,
                    // which reloads it. A null LocalPath becomes an empty string, which
                    // File.ReadAllBytes rejects with an exception, so control lands in the catch
                    // block.
                    m_currentAsset = GetTemplatizationManager().GetOrAddAsset(imagePath.Substring("ip:".Length), AssetType.Image);
                    if (!m_currentAsset.LocallyAvailable)
                    {
                        GetTemplatizationManager().AssetIndex.VerifyAsset(m_currentAsset, CurrentAssetStatusChangedHandler);
                    }
                    baseImageDirectoryFilePath = m_currentAsset.LocalPath ?? string.Empty;
                }
                else if (imagePath.StartsWith("p:"))
                {
                    string persistantString = imagePath.Substring("p:".Length);
                    baseImageDirectoryFilePath = System.IO.Path.Combine(Application.persistentDataPath, persistantString);
                }
                else
                {
                    baseImageDirectoryFilePath = System.IO.Path.Combine(Application.streamingAssetsPath, imagePath);
                }

                // Loads into whichever of the two textures is not on screen, never into the empty or a resource texture.
                m_nextTexture = m_loadTextures[m_texture == m_loadTextures[0] ? 1 : 0];

                // Paths with a scheme, such as a streaming assets folder that is a URL on some
                // platforms, are fetched through WWW; plain paths are read from disk.
                if (baseImageDirectoryFilePath.Contains("://"))
                {
                    Debug.Log("Loading WWW Image: " + baseImageDirectoryFilePath);
                    WWW www = new WWW(baseImageDirectoryFilePath);
                    while (!www.isDone)
                    {
                    }
                    www.LoadImageIntoTexture(m_nextTexture);
                }
                else
                {
                    Debug.Log("Loading file Image: " + baseImageDirectoryFilePath);
                    var bytes = System.IO.File.ReadAllBytes(baseImageDirectoryFilePath);
                    m_nextTexture.LoadImage(bytes);
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            // On any failure the empty texture is shown. For an asset path, a forced local check
            // follows; if the file is still absent, an update runs whose status callback reloads
            // the image once it is available.
            m_nextTexture = m_emptyTexture;
            if (m_currentAsset != null)
            {
                GetTemplatizationManager().AssetIndex.ForceLocallyVerifyAsset(m_currentAsset, (c) =>
                {
                    if (!c.LocallyAvailable)
                    {
                        GetTemplatizationManager().AssetIndex.UpdateAsset(m_currentAsset, CurrentAssetStatusChangedHandler);
                    }
                });
            }
        }
    }

    private void CurrentAssetStatusChangedHandler(CachedAssetInfo asset)
    {
        // Callbacks for an asset other than the one last requested are ignored, so a late download
        // for an earlier path does not replace the current image.
        if (m_currentAsset == asset && m_currentAsset.LocallyAvailable)
        {
            SpritePathUpdated();
        }
    }
}
