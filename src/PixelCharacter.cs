/*
 * Wraps one glyph as a sprite on its own GameObject; setCharacter swaps only the sprite's UV, so
 * the object is reused.
 */
using UnityEngine;

public class PixelCharacter {
	private SpriteManager m_spriteManager;
	private PixelFont m_font;
	private Sprite m_sprite;
	private GameObject m_gameObject;
	private Vector2 m_uv;
	
	public PixelCharacter(char a_char, PixelFont a_font, SpriteManager a_spriteManager, Vector3 a_position, float a_width, float a_height){
		m_font = a_font;
		m_spriteManager = a_spriteManager;
		m_gameObject = new GameObject(m_font.name + " " + a_char);
		m_gameObject.transform.position = a_position;
		m_uv = m_font.GetCharacter(a_char);
		m_sprite = m_spriteManager.AddSprite(m_gameObject, a_width, a_height, (int)m_uv.x, (int)m_uv.y,m_font.characterWidth, m_font.characterHeight,true);
	}
	
	public void setCharacter(char a_char){
		m_uv = m_font.GetCharacter(a_char);
		m_sprite.lowerLeftUV = m_spriteManager.PixelCoordToUVCoord(m_uv); 
	}
	
	/// <summary>
	/// Removes the sprite from the manager as well as destroying the object, and clears both
	/// references, so later calls on this instance fail.
	/// </summary>
	public void Destroy(){
		GameObject.Destroy(m_gameObject);
		if(m_sprite != null){
			m_spriteManager.RemoveSprite(m_sprite);
		}
		m_sprite = null;
		m_spriteManager = null;
	}
	
}
