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
        // The sprite is read on every call, so sprite swaps on the Image are honoured.
        _sprite = _image.sprite;

        // world position
        RectTransform _r = (RectTransform)transform;
        Vector2 worldPoint, localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            (RectTransform)transform, sp, eventCamera, out localPoint
        );
        // Shifting by the pivot makes the coordinates start at the rect's lower-left corner,
        // running from 0 to the width and from 0 to the height.
        worldPoint = new Vector2(
            localPoint.x + _r.pivot.x * _r.rect.width, 
            localPoint.y + _r.pivot.y * _r.rect.height
        );

        Rect _tr = _sprite.textureRect, _wr = _r.rect;
        int posx = 0, posy = 0;
        switch (_image.type)
        {
            default:
            case Image.Type.Simple:
                // The point is scaled into the sprite's texture rect. For example, a 200-wide rect
                // over a 100-wide sprite maps x=50 to texel 25, plus the rect's x.
                posx = Mathf.FloorToInt(_tr.x + (_tr.width * worldPoint.x / _wr.width));
                posy = Mathf.FloorToInt(_tr.y + (_tr.height * worldPoint.y / _wr.height));
                break;
            case Image.Type.Sliced:
                Vector4 _b = _sprite.border;
                // Sliced borders map one to one in pixels, while only the centre section is
                // stretched between the borders.
                if (worldPoint.x < _b.x)
                    posx = Mathf.FloorToInt(_tr.x + worldPoint.x);
                else if (worldPoint.x > _wr.width - _b.z)
                    posx = Mathf.FloorToInt(_tr.x + _tr.width - (_wr.width - worldPoint.x));
                else
                    posx = Mathf.FloorToInt(_tr.x + _b.x + (worldPoint.x - _b.x) / (_wr.width - _b.x - _b.z) * (_tr.width - _b.x - _b.z));
                if (worldPoint.y < _b.y)
                    posy = Mathf.FloorToInt(_tr.y + worldPoint.y);
                else if (worldPoint.y > _wr.height - _b.w)
                    posy = Mathf.FloorToInt(_tr.y + _tr.height - (_wr.height - worldPoint.y));
                else
                    posy = Mathf.FloorToInt(_tr.y + _b.y + (worldPoint.y - _b.y) / (_wr.height - _b.y - _b.w) * (_tr.height - _b.y - _b.w));
                break;
        }

        // GetPixel throws when the texture is not readable. The component then removes itself and
        // rejects hits from then on.
        try
        {
            Color _c = _sprite.texture.GetPixel(posx, posy);
            // Any non-zero alpha counts as a hit, so fully transparent pixels let clicks through.
            return (_c.a > 0.0f);
        }

        catch (UnityException)
        {
            Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
            Destroy(this); // disable script
            return false;
        }
    }
}
