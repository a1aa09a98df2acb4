/*
 * Shows a texture in a RawImage and keeps the texture's aspect ratio, either through an
 * AspectRatioFitter or by setting the image size from the panel's RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleBind.Utilities;

[RequireComponent(typeof(RectTransform))]
public class RawImagePanel : MonoBehaviour
{
    public RawImage rawImage;
    public AspectRatioFitter aspectRatioFitter;

    private RectTransform m_rectTransform;
    private Texture m_texture;

    public Texture Texture
    {
        get { return m_texture; }
        // Assigning a texture resizes and applies it at once.
        set
        {
            m_texture = value;
            UpdateTexture();
        }
    }


    void Awake ()
    {
        m_rectTransform = GetComponent<RectTransform>();
    }
	
	void Update ()
    {
	}

    private void UpdateTexture()
    {
        if(rawImage != null)
        {
            if(Texture != null)
            {
                float textureRatio = (float)Texture.width / Texture.height;
                float rectRatio = m_rectTransform.GetWidth() / m_rectTransform.GetHeight();

                // With a fitter present, only its ratio is set. Otherwise a 400x200 panel with a
                // 100x100 texture is wider than the texture, so heightScale 2 gives a 200x200
                // image. A 200x400 panel takes the width branch, where widthScale 2 also gives
                // 200x200.
                if(aspectRatioFitter != null)
                {
                    aspectRatioFitter.aspectRatio = textureRatio;
                }
                else if (rectRatio > textureRatio)
                {
                    float heightScale = m_rectTransform.GetHeight() / Texture.height;
                    rawImage.rectTransform.SetWidth(Texture.width * heightScale);
                    rawImage.rectTransform.SetHeight(m_rectTransform.GetHeight());
                }
                else
                {
                    float widthScale = m_rectTransform.GetWidth() / Texture.width;
                    rawImage.rectTransform.SetWidth(Texture.width * widthScale);
                    rawImage.rectTransform.SetHeight(Texture.height * widthScale);
                }
            }

            // This runs even for a null texture, which clears the image.
            rawImage.texture = Texture;
        }
    }
}
