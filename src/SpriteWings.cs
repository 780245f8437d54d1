/*
 * Sets up a 76 by 30 wing sprite that starts hidden and, when shown, loops three cuts at x 0, 80
 * and 160 of row 60.
 */
using UnityEngine;
using System.Collections;

public class SpriteWings : SpriteBase
{
	public void Begin ()
	{
		width  = 76;
		height = 30;
		
		Init (new UnityEngine.Vector2 (0, 60),
			  this.gameObject,
			  width,
			  height);
		
		// Hiding at once keeps the wings invisible until ShowWings is called.
		HideWings ();
	}
	
	public void ShowWings ()
	{
		Show ();
		
		framesArray = new ArrayList ();
		framesArray.Add (new UnityEngine.Vector2 (0, 60));
		framesArray.Add (new UnityEngine.Vector2 (80, 60));
		framesArray.Add (new UnityEngine.Vector2 (160, 60));
		fps  = 0.1f;
		loop = true;
		
		StartAnimation ();
	}
	
	public void HideWings ()
	{
		StopAnimation ();
		Hide ();
	}
}
