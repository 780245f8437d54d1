/*
 * Runs one recycled strip of scrolling paper. Place sets it up, and HandleUpdate moves it each
 * step along Z. When it passes its off-screen limit it jumps back by a fixed offset, takes new
 * corner X positions from PaperManager and picks a new segment type, shown by changing the UV
 * region. Static fields shared by all strips drive the type sequence, so each strip continues from
 * the previous strip's choice. HandleUpdate also records which strip sits at the bottom bound and
 * which lies under the player.
 */
using UnityEngine;
using System;

public class SpritePaper : SpriteBase
{


	public enum Type {roll = 0, plain = 1, gap = 2, tearBottom = 3, tearTop = 4, perforation = 5, display = 6};

	/// <summary>
	/// Incremented by every Begin and SetType call across all strips; counter % m_separator makes
	/// every fourth solid segment a perforation.
	/// </summary>
	public static int counter = 0;

	/// <summary>
	/// Static, so only the first strip ever built gets the extra UV override in Begin.
	/// </summary>
	public static bool isFirstpaper = true;

	public static float frequencyGap = 0.8f;

	public static int gapMax = 1;

	public static int gapCounter = 0;

	public static int solidCounter = 0;

	public static Type lastType = Type.plain;

	public static SpritePaper offScreen;

	public static SpritePaper underPlayer;
	
	public Type type;

	public Vector4 bounds;
	private Vector3 m_position = Vector3.zero;

	private Vector3 m_offScreen;

	private int m_separator = 4;

	private float m_offset;

	public float realHeight;

	/// <summary>
	/// The off-screen vector is negated before storing, and Y is forced to the paper height
	/// whatever position is passed.
	/// </summary>
	public void Place(Vector3 a_position, float a_height, float a_offset, Vector3 a_offscreen, float a_realHeight)
	{
		m_offset = a_offset;
		m_offScreen = -a_offscreen;
		height = a_height;
		realHeight = a_realHeight;
		a_position.y = GameData.HEIGHT_PAPER;
		transform.position = m_position = a_position;

		Begin ();
	}

	public void Begin()
	{
		// Width is fixed at 320 pixels; Init rebuilds the mesh, which HD doubles.
		width = 320;



		if(counter % m_separator == 0)
		{
			Init(new Vector2(648f , 605f), gameObject, width, height);
		}
		else 
		{
			Init(new Vector2(648f , 705f), gameObject, width, height);
		}

		if(isFirstpaper)
		{
			isFirstpaper = false;
			if (GameData.isHD) {
				CalcUVs(new Vector2(1296f, 1010f));
			} else {
				CalcUVs(new Vector2(648f, 505f));
			}
		}



		counter++;
	}

	/// <summary>
	/// Components map to corners as follows: 0 top-left, 1 top-right, 2 bottom-left and 3
	/// bottom-right. Only X changes, so a strip can become a trapezoid.
	/// </summary>
	public void SetVertices(Vector4 vertices)
	{
		m_vertices[0].x = vertices[0];
		m_vertices[3].x = vertices[1];
		
		m_vertices[1].x = vertices[2];
		m_vertices[2].x = vertices[3];
		

		bounds = vertices;

		Recalculate();
	}

	public void HandleUpdate(Vector3 a_velocity)
	{

		m_position += a_velocity;

		// A strip counts as at a boundary while its centre is within half of realHeight of it.
		if(m_position.z > GameData.BOUNDS_BOTTOM_RIGHT.z - (realHeight * 0.5f ) && m_position.z < GameData.BOUNDS_BOTTOM_RIGHT.z + (realHeight * 0.5f ))
		{
			offScreen = this;
		}




		// Player.ON_PAPER is only ever set to true here.
		if(m_position.z > GameData.BOUNDS_PLAYER_COLLIDE.z - (realHeight * 0.5f ) && m_position.z < GameData.BOUNDS_PLAYER_COLLIDE.z + (realHeight * 0.5f ))
		{
			underPlayer = this;
			Player.ON_PAPER = true;
		}

		// Recycles the strip by pulling it back one cycle and giving it new edges and a new type.
		if(m_position.z > m_offScreen.z)
		{
			m_position.z -= m_offset ;
			
			SetVertices(PaperManager.instance.Vertices());
			
			SetType();

		}

		gameObject.transform.position = m_position;

	
	}


	/// <summary>
	/// After a tearTop always comes a gap. After a gap, gapCounter rises, and a tearBottom follows
	/// once it exceeds gapMax or on a coin flip. With gapMax 1 that allows at most two gaps in a
	/// row. While the player is dead, strips alternate between tearTop and gap.
	/// </summary>
	void SetType()
	{
		if(GameData.PLAYER_DEAD)
		{

			if(lastType != Type.tearTop && lastType != Type.gap)
			{
				if (GameData.isHD) {
					CalcUVs(new Vector2(1296 , 1110));
				} else {
					CalcUVs(new Vector2(648f , 555f));
				}
				type = lastType = Type.tearTop;
			} else
			{
				if (GameData.isHD) {
					CalcUVs(new Vector2(1296 , 868));
				} else {
					CalcUVs(new Vector2(648 , 434));
				}
				type = lastType = Type.gap;
			}
		} 
		else 
		{
			if(lastType == Type.tearTop)
			{
				if (GameData.isHD) {
					CalcUVs(new Vector2(1296 , 868));
				} else {
					CalcUVs(new Vector2(648 , 434));
				}
				type = lastType = Type.gap;
			}
			else if(lastType == Type.gap)
			{
				gapCounter++;
				
				if(gapCounter > gapMax || UnityEngine.Random.value > 0.5f)
				{
					type = lastType = Type.tearBottom;
					if (GameData.isHD) {
						CalcUVs(new Vector2(1296 , 1010));
					} else {
						CalcUVs(new Vector2(648 , 505));
					}
					gapCounter = 0;
					solidCounter = 0;
				} else {
					if (GameData.isHD) {
						CalcUVs(new Vector2(1296 , 868));
					} else {
						CalcUVs(new Vector2(648 , 434));
					}
					type = lastType = Type.gap;

				}
			}		
			else if(UnityEngine.Random.value > frequencyGap && solidCounter > 1)
			{
				if (GameData.isHD) {
					CalcUVs(new Vector2(1296 , 1110));
				} else {
					CalcUVs(new Vector2(648f , 555f));
				}
				type = lastType = Type.tearTop;
				solidCounter = 0;
			} else 
			{
				solidCounter++;

				if(counter % m_separator == 0)
				{
					if (GameData.isHD) {
						CalcUVs(new Vector2(1296 , 1214));
					} else {
						CalcUVs(new Vector2(648f , 607));
					}
					type = lastType = Type.perforation;
				} else 
				{
					if (GameData.isHD) {
						CalcUVs(new Vector2(1296 , 1414));
					} else {
						CalcUVs(new Vector2(648f , 707));
					}
					type = lastType = Type.plain;
				}

			}
		}
		
		Recalculate();
		counter++;
	}

	public void OnDrawGizmos()
	{
		// Gizmo colours: yellow for the off-screen strip, green with edge lines for the strip
		// under the player, and blue otherwise.
		if(offScreen == this)
		{
			Gizmos.color = Color.yellow;
		} else if(underPlayer == this)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawLine(m_position + m_vertices[0], m_position + m_vertices[3]);
			Gizmos.DrawLine(m_position + m_vertices[1], m_position + m_vertices[2]);
		}
		else
		{
			Gizmos.color = Color.blue;
		}
		Gizmos.DrawWireCube(m_position + m_vertices[0], Vector3.one);
		Gizmos.DrawWireCube(m_position + m_vertices[1], Vector3.one);
		Gizmos.DrawWireCube(m_position + m_vertices[2], Vector3.one);
		Gizmos.DrawWireCube(m_position + m_vertices[3], Vector3.one);
		Gizmos.color = Color.cyan;
		Gizmos.DrawSphere(m_position + m_vertices[2], 2f);
	}
	
	public void Destroy()
	{
		Destroy(this.gameObject);
	}
}
