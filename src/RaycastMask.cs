/*
 * Lets UI raycasts hit this Image only where its sprite is not fully transparent. For each
 * raycast, IsRaycastLocationValid turns the screen point into a position measured from the rect's
 * bottom-left corner. It maps that position to a texel in the sprite's texture rect and reports a
 * hit when that texel's alpha is above zero.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter
{
	private Image _image;
	private Sprite _sprite;

	// Use this for initialization
	void Start () {
		_image = GetComponent<Image>();
	}

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
	{
		_sprite = _image.sprite;
		var raycastRect = transform as RectTransform;
		Vector2 localPos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, sp, eventCamera, out localPos);
		// Adding pivot times size moves the origin to the bottom-left corner: with pivot 0.5 and
		// width 100, a local x of -50 becomes 0.
		Vector2 normCoord = new Vector2(localPos.x + raycastRect.pivot.x * raycastRect.rect.width,
		                                localPos.y + raycastRect.pivot.y * raycastRect.rect.height);
		
		var spriteRect = _sprite.textureRect; 
		var localRect = raycastRect.rect;
		
		int u = 0;  
		int v = 0;  
		
		switch (_image.type)
		{
		case Image.Type.Sliced:
		{
			// Border holds left, bottom, right and top; points inside a border map one-to-one to
			// sprite pixels, while the centre stretches proportionally.
			Vector4 border = _sprite.border;
			
			if(normCoord.x < border.x) 
			{
				u = Mathf.FloorToInt(spriteRect.x + normCoord.x);
			}
			else 
			{
				if(normCoord.x > localRect.width - border.z)
				{
					u = Mathf.FloorToInt(spriteRect.x + spriteRect.width - (localRect.width - normCoord.x));
				}
				else
				{
					u = Mathf.FloorToInt(spriteRect.x + border.x + ((normCoord.x - border.x) 
					                                                / (localRect.width - border.x - border.z)
					                                                * (spriteRect.width - border.x - border.z)));
				}
			}
			
			if(normCoord.y < border.y)
			{
				v = Mathf.FloorToInt(spriteRect.y + normCoord.y);
			}
			else 
			{
				if(normCoord.y > localRect.height - border.w)
				{
					v = Mathf.FloorToInt(spriteRect.y + spriteRect.height - (localRect.height - normCoord.y));
				}
				else
				{
					v = Mathf.FloorToInt(spriteRect.y + border.y + (normCoord.y - border.y)
					                     / (localRect.height - border.y - border.w)
					                     * (spriteRect.height - border.y - border.w));
				}
			}
			break;
		}
		default:
		{
			// Stretches the whole rect over the sprite: a 200-wide rect on a 100-pixel sprite maps
			// x 150 to texel 75 past the sprite's left edge.
			u = Mathf.FloorToInt(spriteRect.x + spriteRect.width * normCoord.x / localRect.width);
			v = Mathf.FloorToInt(spriteRect.y + spriteRect.height * normCoord.y / localRect.height);
			break;
		}
		}
		
		// Reading an unreadable texture throws, so the component removes itself and no longer
		// filters raycasts.
		try
		{
			var color = _sprite.texture.GetPixel(u, v);
			return color.a > 0;
		}
		catch(UnityException)
		{
			Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
			Destroy(this);
			return false;
		}
		
	}
}
