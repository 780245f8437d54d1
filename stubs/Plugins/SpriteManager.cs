// Stand-in of the third-party sprite batcher (SpriteManager and Sprite) for running the game here: it keeps the sprites and their atlas UVs; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Atlas pixel coordinates count y down from the top; UV v counts up from the bottom.
/// </summary>
public class SpriteManager : MonoBehaviour {
	public Material material;

	private List<Sprite> m_sprites = new List<Sprite>();

	public IList<Sprite> sprites {
		get { return m_sprites.AsReadOnly(); }
	}

	public Sprite AddSprite(GameObject a_client, float a_width, float a_height, int a_leftPixelX, int a_bottomPixelY, int a_pixelWidth, int a_pixelHeight, bool a_billboarded){
		Sprite sprite = new Sprite();
		sprite.client = a_client;
		sprite.lowerLeftUV = PixelCoordToUVCoord(new Vector2(a_leftPixelX, a_bottomPixelY));
		m_sprites.Add(sprite);
		return sprite;
	}

	public void RemoveSprite(Sprite a_sprite){
		m_sprites.Remove(a_sprite);
	}

	public Vector2 PixelCoordToUVCoord(Vector2 a_pixel){
		return new Vector2(a_pixel.x / material.mainTexture.width, 1f - a_pixel.y / material.mainTexture.height);
	}
}

/// <summary>
/// One quad of the batch, drawn where its client object stands.
/// </summary>
public class Sprite {
	public GameObject client;
	public Vector2 lowerLeftUV;
}
