/*
 * Spawns a randomly chosen obstacle sprite that drifts along z and reports hits. Place stores a
 * horizontal centre and range, then calls Begin. Begin picks one of nine types, sets its atlas
 * region, size and hit radius, and puts it at a random x inside the range at the minimum z.
 * HandleUpdate moves it by a velocity until it passes the maximum z, where it is marked dead.
 * CheckCollision tests a point against one or three circles. Both HandleUpdate and CheckCollision
 * do nothing once the obstacle is dead.
 */
using UnityEngine;

public class SpriteObstacle : SpriteBase
{
	public enum Type { Hole1, Hole2, Hole3, Hole4, Hole5, Hole6, Shroom, RubberDucky, Angel }
	
	public Type type;
	public float realWidth;
	
	Vector3 m_offset;

	public bool  isAlive  = true;
	Vector3      m_position = Vector3.zero;
	/// <summary>
	/// The obstacle spawns at the z of the minimum position and dies once its z passes the maximum
	/// position.
	/// </summary>
	Vector3      m_minPosition = GameData.MIN_POSITION;
	Vector3      m_maxPosition = GameData.MAX_POSITION;
	
	float m_range; 
	float m_center;
	
	/// <summary>
	/// Hits are tested as sqrMagnitude &lt; m_radius * 19, not against the radius squared. For
	/// example, radius 6 gives a threshold of 114, a reach of about 10.7 units.
	/// </summary>
	float m_radius;
	
	void Start ()
	{
		this.gameObject.name = GameData.SPRITE_ENEMY;
		
		this.gameObject.transform.position = m_minPosition;
	}
	
	public void Place (float a_center, float a_range)
	{
		m_range = a_range;
		m_center = a_center;
		Begin ();
	}
	
	public void Begin ()
	{
		// With int arguments the upper bound is excluded, so rand is 0 to 8, one value per Type
		// member. The cast relies on the enum order matching the case numbers: 6 is Shroom, 7
		// RubberDucky and 8 Angel.
		int rand = Random.RandomRange(0, 9);
		
		type = (Type)rand;
		
		switch (rand) 
		{
			case 0:
				width  = 76;
				height = 45;
				
				m_radius = 6;
								
				Init (new UnityEngine.Vector2 (631, 16),
					  this.gameObject,
					  width,
					  height);
				
				break;
			case 1:
				width  = 111;
				height = 45;
				
				m_radius = 6;
				
				Init (new UnityEngine.Vector2 (716, 16),
					  this.gameObject,
					  width,
					  height);
				break;
			case 2:
				width  = 48;
				height = 45;
				
				m_radius = 7;
				
				Init (new UnityEngine.Vector2 (828, 16),
					  this.gameObject,
					  width,
					  height);
				
				break;
			case 3:
				width  = 53;
				height = 45;
				
				m_radius = 7.5f;
				
				Init (new UnityEngine.Vector2 (880, 16),
					  this.gameObject,
					  width,
					  height);
				break;
			case 4:
				width  = 50;
				height = 45;
				
				m_radius = 7.5f;
				
				Init (new UnityEngine.Vector2 (940, 16),
					  this.gameObject,
					  width,
					  height);
				break;
			case 5:
				width  = 31;
				height = 45;
				
				m_radius = 5.5f;
				
				Init (new UnityEngine.Vector2 (988, 16),
					  this.gameObject,
					  width,
					  height);
				break;
			case 6:
				width  = 36;
				height = 36;
				
				m_radius = 7 + 1;
				
				Init (new UnityEngine.Vector2 (142, 502),
					  this.gameObject,
					  width,
					  height);
				break;
			case 8:
				width  = 63;
				height = 40;
				
				m_radius = 14 + 1;
				
				Init (new UnityEngine.Vector2 (222, 500),
					  this.gameObject,
					  width,
					  height);
				break;
			case 7:
				width  = 42;
				height = 42;
				
				m_radius = 11 + 1;
				
				Init (new UnityEngine.Vector2 (181, 499),
					  this.gameObject,
					  width,
					  height);
				break;
		}
		
		// Scales the sprite width by m_scaleX and adds a 10% margin; m_width and m_height are then
		// used only for the gizmo box.
		m_width  = realWidth = width  * m_scaleX * 1.1f;
		m_height = height * m_scaleZ;
		
		// Keeps the whole sprite inside the range: x varies by half of (range minus realWidth) on
		// each side of the centre. For example, range 200 and realWidth 80 give centre ± 60.
		// Because m_range is changed in place, Place must run before each Begin.
		m_range -= realWidth; 
		m_range *= 0.5f;
		m_position.x = Random.RandomRange(-m_range, m_range) + m_center;
		m_position.y = GameData.HEIGHT_OBSTACLES;
		
		m_position.z = m_minPosition.z;
		
		transform.position = m_position;
	}
	
	public void Show (Vector3 a_position)
	{
		gameObject.active = true;
		// Updates m_position too, so movement and collision continue from the new spot.
		m_position = a_position;
		gameObject.transform.position = a_position;
	}
	
	public override void Hide ()
	{
		gameObject.active = false;
	}
	
	public bool CheckCollision (Vector3 a_position)
	{
		if (isAlive == false)
		{
			return false; 
		}
		
		// Hole1 and Hole2 are wide, so they test three circles: the centre and the centre ±
		// m_offset on x, with an offset of 6 or 11. The offset is kept in a field so the gizmos
		// draw the same circles.
		switch (type)
		{
			case Type.Hole1:
				m_offset =  new Vector3 (6, 0, 0);
				if ((m_position - a_position).sqrMagnitude < m_radius * 19)
				{
					return true;
				}
				if ((m_position + m_offset - a_position).sqrMagnitude < m_radius * 19)
				{
					return true;
				}
				if ((m_position - m_offset - a_position).sqrMagnitude < m_radius * 19)
				{
					return true;
				}
			break;
			case Type.Hole2:
				m_offset = new Vector3 (11, 0, 0);
				if ((m_position - a_position).sqrMagnitude < m_radius * 19)
				{
					return true;
				}
				if ((m_position + m_offset - a_position).sqrMagnitude < m_radius * 19)
				{
					return true;
				}
				if ((m_position - m_offset - a_position).sqrMagnitude < m_radius * 19)
				{
					return true;
				}
			break;
			default:
				return ((m_position - a_position).sqrMagnitude < m_radius * 19);
		}
		
		return false;
	}
	
	/// <summary>
	/// Draws red markers at the four corners of the width and height box and blue hit circles in
	/// the editor. The side circles appear only after CheckCollision has set m_offset.
	/// </summary>
	public void OnDrawGizmos ()
	{
		Gizmos.color = Color.red;
		
		Gizmos.DrawWireCube (m_position - new Vector3 (-m_width*0.5f, 0f, -m_height*0.5f), Vector3.one);
		Gizmos.DrawWireCube (m_position - new Vector3 (-m_width*0.5f, 0f,  m_height*0.5f), Vector3.one);
		
		Gizmos.DrawWireCube (m_position - new Vector3 ( m_width*0.5f, 0f,  m_height*0.5f), Vector3.one);
		Gizmos.DrawWireCube (m_position - new Vector3 ( m_width*0.5f, 0f, -m_height*0.5f), Vector3.one);
		
		Gizmos.color = Color.blue;
		
		switch (type)
		{
			case Type.Hole1:
				Gizmos.DrawWireSphere (m_position, m_radius);
				Gizmos.DrawWireSphere (m_position + m_offset, m_radius);
				Gizmos.DrawWireSphere (m_position - m_offset, m_radius);
			break;
			case Type.Hole2:
				Gizmos.DrawWireSphere (m_position, m_radius);
				Gizmos.DrawWireSphere (m_position + m_offset, m_radius);
				Gizmos.DrawWireSphere (m_position - m_offset, m_radius);
			break;
			default:
				Gizmos.DrawWireSphere (m_position, m_radius);
			break;
		}
	}
	
	public void HandleUpdate (Vector3 a_velocity)
	{
		if (isAlive == false)
		{
			return;
		}
		
		m_position += a_velocity;
		
		// Clamps z at the maximum and marks the obstacle dead. Nothing in this class sets isAlive
		// back to true, and Place and Begin do not reset it.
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
