/*
 * Moves the "butt" sprite along z through coroutines that step every 0.02 seconds and pin y to
 * GameData.HEIGHT_BUTT on each step. Begin records the scene position as the base and parks the
 * sprite at z 124. ShowBum slides z down to 100 and HideBum slides it up to 120. StartShake runs
 * an approach, jitter and retreat cycle whose middle phase lasts as long as the static SHAKING
 * flag stays true.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SpriteBum : SpriteBase
{
	/// <summary>
	/// Static, so setting it false anywhere ends the jitter phase of every running ShakeLoop;
	/// StartShake sets it true again.
	/// </summary>
	public static bool SHAKING = true;
	
	Vector3 m_position;
	Vector3 m_basePosition;
	
	
	void Start ()
	{
		this.gameObject.name = "butt";
		Begin ();
	}
	
	public void Begin ()
	{
		width  = 320;
		height = 84; 
		
		m_position = m_basePosition = transform.position;
		
		m_position.z = 124;
		m_position.y = GameData.HEIGHT_BUTT;
		
		transform.position = m_position;
		
		Init (new UnityEngine.Vector2 (580, 940),
			  this.gameObject,
			  width,
			  height);
	}
	
	public void StartShake ()
	{
		SHAKING = true;
		// Restores the position captured in Begin, so the approach starts from there rather than
		// wherever Show or the show and hide loops left it.
		transform.position = m_position = m_basePosition;
		
		StartCoroutine ("ShakeLoop");
	}
	
	public void ShowBum ()
	{
		StartCoroutine ("ShowLoop");
	}
	
	public void HideBum ()
	{
		StartCoroutine ("HideLoop");
	}
	
	
	IEnumerator HideLoop ()
	{
		while (m_position.z < 120)
		{
			m_position.z += 2;
			m_position.y = GameData.HEIGHT_BUTT;
			transform.position = m_position;
			
			yield return new WaitForSeconds (0.02f);
		}
		
	}
	
	
	IEnumerator ShowLoop ()
	{
		while (m_position.z > 100)
		{
			m_position.z -= 2;
			m_position.y = GameData.HEIGHT_BUTT;
		
			transform.position = m_position;
		
			yield return new WaitForSeconds (0.02f);
		}
	}
	
	
	IEnumerator ShakeLoop ()
	{
	
		float x = m_position.x;
		float rate = 0;
		
		while (m_position.z > 84)
		{
			m_position.z -= 3;
			m_position.y = GameData.HEIGHT_BUTT;
			m_position.x = x + Random.RandomRange(-1f, 1f);
			transform.position = m_position;
			
			yield return new WaitForSeconds (0.02f);
		}
		
		// Jitters x by up to 2 units around the x captured on entry, with z held, until SHAKING is
		// cleared.
		while (SHAKING)
		{
			m_position.x = x + Random.RandomRange(-2f, 2f);
			m_position.y = GameData.HEIGHT_BUTT;
			
			transform.position = m_position;
			
			yield return new WaitForSeconds (0.02f);
		}
		
		// The retreat speeds up because rate grows by 0.4 after each step, so z gains 0, 0.4, 0.8
		// and so on until the transform reaches z 120.
		while (transform.position.z < 120)
		{
			m_position.z += rate;
			m_position.y = GameData.HEIGHT_BUTT;
			rate += 0.4f;
			transform.position = m_position;
			
			yield return new WaitForSeconds (0.021f);
		}
	}
	
	public void Show (Vector3 a_position)
	{
		gameObject.active = true;
		gameObject.transform.position = a_position;
	}
	
	public override void Hide ()
	{
		gameObject.active = false;
	}
	
	public void Destroy ()
	{
		UnityEngine.Object.Destroy (gameObject);
	}
}
