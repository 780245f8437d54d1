using UnityEngine;
using System.Collections;

public class SpritePoo : SpriteBase
{
	/// <summary>
	/// Static, so Player and ObstacleManager can read it; nothing can hit the poo while it is set.
	/// </summary>
	public static bool isSomersaulting = false;
	
	public float collisionWidth;
	public float collisionHeight;
	
	public void Begin ()
	{
		this.gameObject.name = GameData.SPRITE_POO;
		
		width  = 38;
		height = 38;
		
		Init (new UnityEngine.Vector2 (0, 0),
			  this.gameObject,
			  width,
			  height);
		
		collisionWidth  = width  * m_scaleX;
		collisionHeight = height * m_scaleZ;
		
		isSomersaulting = false;
	}
	
	/// <summary>
	/// Six frames 0.1 s apart: the roll lasts 0.5 s, long enough to clear a gap of two rows at the
	/// starting speed. A tap during the roll does not restart it.
	/// </summary>
	public void Somersault ()
	{
		if (isSomersaulting)
		{
			return;
		}
		isSomersaulting = true;
		
		framesArray = new ArrayList ();
		for (int i = 0; i < 6; i++)
		{
			framesArray.Add (new UnityEngine.Vector2 (i * 40, 0));
		}
		fps  = 0.1f;
		loop = false;
		
		StartAnimation ();
	}
	
	public override void HandleAnimationComplete ()
	{
		isSomersaulting = false;
		StopAnimation ();
	}
}
