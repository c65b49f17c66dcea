// Stand-in for the 2D toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSpriteCollectionData,
// tk2dSpriteCollectionSize), not the toolkit: nothing is drawn; a sprite keeps its colour, its
// sprite name and its local size (spriteSize, centre spriteCenter), which GetBounds reports.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public string spriteName = "";
	public Vector3 spriteSize = new Vector3(1, 1, 0);
	public Vector3 spriteCenter = Vector3.zero;

	// The toolkit's sprites draw through a renderer on their own object.
	protected void Awake()
	{
		if (GetComponent<Renderer>() == null)
		{
			gameObject.AddComponent<Renderer>();
		}
	}

	/// Local-space bounds of the current sprite (the object's scale is not applied).
	public Bounds GetBounds()
	{
		return new Bounds(spriteCenter, spriteSize);
	}

	public bool SetSprite(string name)
	{
		spriteName = name;
		return true;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
	/// A new object named after the texture, with a sprite the size of `region` in world units;
	/// `anchor` is the pixel point of the region that sits on the object's origin.
	public static GameObject CreateFromTexture(Texture2D texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
	{
		GameObject go = new GameObject(texture.name);
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		float unitsPerPixel = size.UnitsPerPixel;
		sprite.spriteName = texture.name;
		sprite.spriteSize = new Vector3(region.width * unitsPerPixel, region.height * unitsPerPixel, 0);
		sprite.spriteCenter = new Vector3((region.width / 2 - anchor.x) * unitsPerPixel, (region.height / 2 - anchor.y) * unitsPerPixel, 0);
		return go;
	}
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
}

/// How pixels map to world units: `height` pixels fill an orthographic camera of size `orthoSize`.
public class tk2dSpriteCollectionSize
{
	public float orthoSize = 1, height = 1;

	public static tk2dSpriteCollectionSize ForResolution(float orthoSize, float width, float height)
	{
		tk2dSpriteCollectionSize s = new tk2dSpriteCollectionSize();
		s.orthoSize = orthoSize;
		s.height = height;
		return s;
	}

	public float UnitsPerPixel { get { return 2 * orthoSize / height; } }
}
