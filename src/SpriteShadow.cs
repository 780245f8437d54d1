/*
 * Sizes the shadow sprite at 38 by 14 and initialises it through SpriteBase.
 */
using UnityEngine;

public class SpriteShadow : SpriteBase
{
	public void Begin ()
	{
		width  = 38;
		height = 14;
		
		Init (new UnityEngine.Vector2 (0, 100),
			  this.gameObject,
			  width,
			  height);
	}
}
