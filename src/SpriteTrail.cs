using UnityEngine;

/// <summary>
/// One piece of the skid-mark trail. GameData.OFFSET moves the cut along the atlas: 0 for the
/// plain trail, 120 for the rainbow trail of mushroom mode.
/// </summary>
public class SpriteTrail : SpriteBase
{
	public bool  isAlive  = false;
	Vector3      m_position = Vector3.zero;
	Vector3      m_maxPosition = GameData.MAX_POSITION;
	
	/// <summary>
	/// The quad is set up on the first placement only; each placement after that re-cuts the UVs.
	/// </summary>
	public void Place (Vector3 a_position)
	{
		if (m_mesh == null)
		{
			this.gameObject.name = GameData.SPRITE_POO_TRAIL;
			
			width  = 30;
			height = 8;
			
			Init (new UnityEngine.Vector2 (300, 200),
				  this.gameObject,
				  width,
				  height);
		}
		
		// m_baseUV is already doubled on HD atlases, so the offset is doubled with it.
		CalcUVs (new UnityEngine.Vector2 (m_baseUV.x + GameData.OFFSET * (GameData.isHD ? 2 : 1), m_baseUV.y));
		
		m_position.x = a_position.x;
		m_position.y = GameData.HEIGHT_TRAIL;
		m_position.z = a_position.z;
		isAlive = true;
		
		transform.position = m_position;
	}
	
	public void HandleUpdate (Vector3 a_velocity)
	{
		if (isAlive == false)
		{
			return;
		}
		
		m_position += a_velocity;
		
		if (m_position.z > m_maxPosition.z)
		{
			m_position.z = m_maxPosition.z;
			isAlive = false;
		}
		
		transform.position = m_position;
	}
	
	public void Destroy ()
	{
		UnityEngine.Object.Destroy (gameObject);
	}
}
