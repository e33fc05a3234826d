/*
 * Filters UI raycasts on an Image so that only sprite pixels with alpha above zero accept clicks.
 * IsRaycastLocationValid maps the screen point into the RectTransform, converts it to a texel of
 * the sprite's texture region according to the image type, and reads that pixel. Start must have
 * cached the Image first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Filter for RaycastAll method of events
/// </summary>
[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter
{
    /// <summary>
    /// image component
    /// </summary>
    private Image _image;
    /// <summary>
    /// image sprite
    /// </summary>
    private Sprite _sprite;

    /// <summary>
    /// Метод вызывается в момент старта игры
    /// </summary>
    void Start()
    {
        _image = GetComponent<Image>();
    }

    /// <summary>
    /// Main method for raycasting
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // The sprite is re-read on every call so that a swapped sprite is honoured.
        _sprite = _image.sprite;

        // world position
        RectTransform rectTransform = (RectTransform)transform;
        Vector2 worldPoint, localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            (RectTransform)transform, sp, eventCamera, out localPoint
        );
        // The local point is relative to the pivot; adding pivot times size moves the origin to
        // the bottom-left corner, so with width 200 and pivot 0.5 a local x of -100 becomes 0.
        worldPoint = new Vector2(
            localPoint.x + rectTransform.pivot.x * rectTransform.rect.width, 
            localPoint.y + rectTransform.pivot.y * rectTransform.rect.height
        );

        Rect textureRect = _sprite.textureRect, rect = rectTransform.rect;
        int posx = 0, posy = 0;
        switch (_image.type)
        {
            // Types other than Sliced use the Simple mapping, which scales the rect linearly onto
            // the texture region; with rect width 256 and textureRect x 64, width 128, a point at
            // 128 maps to texel 128.
            default:
            case Image.Type.Simple:
                posx = Mathf.FloorToInt(textureRect.x + (textureRect.width * worldPoint.x / rect.width));
                posy = Mathf.FloorToInt(textureRect.y + (textureRect.height * worldPoint.y / rect.height));
                break;
            case Image.Type.Sliced:
                // Sliced border zones map one pixel to one texel and only the middle is stretched;
                // with rect width 300, texture width 100 and borders of 10, x 150 maps to 10 +
                // 140/280 × 80 = 50 past textureRect.x.
                Vector4 border = _sprite.border;
                if (worldPoint.x < border.x)
                    posx = Mathf.FloorToInt(textureRect.x + worldPoint.x);
                else if (worldPoint.x > rect.width - border.z)
                    posx = Mathf.FloorToInt(textureRect.x + textureRect.width - (rect.width - worldPoint.x));
                else
                    posx = Mathf.FloorToInt(textureRect.x + border.x + (worldPoint.x - border.x) / (rect.width - border.x - border.z) * (textureRect.width - border.x - border.z));
                if (worldPoint.y < border.y)
                    posy = Mathf.FloorToInt(textureRect.y + worldPoint.y);
                else if (worldPoint.y > rect.height - border.w)
                    posy = Mathf.FloorToInt(textureRect.y + textureRect.height - (rect.height - worldPoint.y));
                else
                    posy = Mathf.FloorToInt(textureRect.y + border.y + (worldPoint.y - border.y) / (rect.height - border.y - border.w) * (textureRect.height - border.y - border.w));
                break;
        }

        // GetPixel throws UnityException when the texture is not readable; the component then logs
        // the problem, removes itself and rejects this hit.
        try
        {
            Color pixel = _sprite.texture.GetPixel(posx, posy);
            return (pixel.a > 0.0f);
        }

        catch (UnityException)
        {
            Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
            Destroy(this); // disable script
            return false;
        }
    }
}
