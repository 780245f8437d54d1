/*
 * Shows the score as a row of digit sprites and slides the whole sprite layer between a hidden
 * depth (z 130) and a shown depth (z 90) with coroutines.
 */
using UnityEngine;
using System.Collections;

public class Hud : MonoBehaviour {
	
	public static Hud Instance;
	public Camera pixelCamera; 	
	public SpriteManager spriteManager;
	
	private PixelFont m_font;
	private PixelString m_pixelStringScore;
	private Vector3 m_position;
	
	
	
	void Awake () {
		Instance = this;
		// The HD font doubles every glyph size and atlas offset of the standard one.
		if(GameData.isHD){
			m_font = new PixelFont("Lemon", 48, 56, "0123456789", 10, 0, 0, 1498, 242);
		}else{
			m_font = new PixelFont("Lemon", 24, 28, "0123456789", 10, 0, 0, 749, 121);
		}
		m_pixelStringScore = new PixelString("0000000",m_font,new Vector3(0,0,0),12,14, spriteManager, pixelCamera);
		
		spriteManager.transform.rotation = Quaternion.Euler(270,0,0);
		// The x offset scales with height over width; m_position keeps this start so the slide
		// loops move only z.
		spriteManager.transform.position = m_position = new Vector3(-33f * Screen.height/Screen.width,35,130);
	}
	
	public void ShowHud(){
		StartCoroutine("ShowLoop");
	}
	
	IEnumerator ShowLoop () {
		// Each 0.02 s step moves 2 units, so from 130 it takes 20 steps to reach 90.
		while(m_position.z > 90){
			m_position.z -= 2;
			spriteManager.transform.position = m_position;
			yield return new WaitForSeconds(0.02f);	
		}
	}
	public void HideHud(){
		StartCoroutine("HideLoop");
	}
	
	IEnumerator HideLoop () {
		while(m_position.z < 130){
			m_position.z += 2;
			spriteManager.transform.position = m_position;
			yield return new WaitForSeconds(0.02f);	
		}
	}
	
	public void Begin(){
		pixelCamera.gameObject.active = true;
	}
	
	public void UpdateDisplay(float a_score){
		// The format pads to seven digits and rounds, e.g. 42.6 becomes 0000043.
		m_pixelStringScore.SetString(a_score.ToString("0000000"));
	}
	

}
