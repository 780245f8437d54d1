using UnityEngine;

/// <summary>
/// Pools 12 paper rows and builds the drifting, narrowing edges that each new row takes on.
/// </summary>
public class PaperManager : MonoBehaviour {
	
	public GameObject spritePaperPrefab;										//the paper prefab
	public SpritePaper[] spritePaperArray;
	
	//Unity gameobject
	[HideInInspector]public static PaperManager instance;							//the level instance	
	[HideInInspector]public bool canSpawn = true;											//stops spawing new obstacles
	
	//management
	private int m_max = 12; 																//the total number of papers
	private int m_current = 0;										
	private float m_height = 0.5f * 100;													//the file height in units								
	private Vector3 m_offScreen = new Vector3(0,0,-125);									//the location in world space to store all the offscreen papers		
	
	//visual variable
	private float m_realHeight = 0;															//the physical distance in Unity units of paper height
	private float m_realWidth = 0;															//the physical distance in Unity units of paper width
	private float m_scaleX = 0;																//used to calculate the paper width relative to a 3:2 iPhone aspect ratio
	private float m_scaleZ = 0;																//used to calculate the paper height relative to a 3:2 iPhone aspect ratio
	private float m_maxRange = 0.33f * 200;													//the maximum width the paper can be wobble side to side
	
	//scrolling variables
	private float m_center = 0;																//the center of the paper;
	private float m_change = 0;
	private float m_changeRate = 0;
	private float m_target = 0;
	private float m_width = 0;															//the current width of the paper;
	private Vector4 m_vertices = new Vector4();											//the vertices of the paper used to place the paper sprites, taking into account whether it is an end or tear type;
	
	
	
	public void Reset(){
		m_center = 0;
		m_change = 0;
		m_changeRate = 1.5f;
		m_target = 0;	
		m_vertices = new Vector4();
		
		SpritePaper.frequencyGap = 0.8f;
		SpritePaper.counter = 0;
		SpritePaper.gapCounter = 0;
		SpritePaper.solidCounter = 0;
		SpritePaper.offScreen = null;
		SpritePaper.underPlayer = null;
		SpritePaper.lastType = SpritePaper.Type.plain;
		SpritePaper.isFirstpaper = true;
		SpritePaper.gapMax = 1;
	}
	
	//create the paper sprites and place them off screen
	public void Init(){
		instance = this;
		
		Reset();
		Camera mainCamera = Camera.main;			//Get a reference to the main camera
		
		// The screen-space distance between these two points gives pixels per world unit at the
		// paper's depth.
		Vector3 a = mainCamera.WorldToScreenPoint(transform.position);
		Vector3 b = mainCamera.WorldToScreenPoint(new Vector3(transform.position.x+1,transform.position.y,transform.position.z+1));
		float scaleXMax = Screen.width / 320f;
		// Width scales against a 320 px screen, capped at 2x; e.g. a 960 px screen gives 3, which
		// is capped to 2. Height scales against 480 px with no cap.
		m_scaleX = 1f / (b.x-a.x) * (scaleXMax > 2f?2f:scaleXMax);
		m_scaleZ = 1f / (b.x-a.x) * Screen.height / 480f;	
		m_width = GameData.WIDTH_MAX;
		m_realHeight = 1f * m_height * m_scaleZ;	
		
		spritePaperArray = new SpritePaper[m_max];		
		
		//add the paper sprites and place in an off screen position
		Vector3 offScreen = m_offScreen;	
		m_realWidth = m_width * m_scaleX;	
		Vector4 margins = new Vector4(-m_realWidth*0.5f,m_realWidth*0.5f,-m_realWidth*0.5f,m_realWidth*0.5f);			//[0] bottom left, [1] bottom right, [2] top left, [3] top right;
		// Order is bottom-left, bottom-right, top-left, top-right; the starting rows are straight
		// and at full width.
		m_vertices = new Vector4(margins[2],margins[3],margins[2],margins[3]);
		for(int i = 0;i < m_max;i++){
			// Each row is stacked one real height further down z from the off-screen point.
			offScreen.z -= m_realHeight;
			GameObject go = (GameObject )Instantiate(spritePaperPrefab,Vector3.zero, Quaternion.identity);
			SpritePaper spritePaper = (SpritePaper )go.GetComponent ("SpritePaper");
			spritePaperArray[i] = spritePaper;
			spritePaperArray[i].Place(offScreen,m_height,m_max*m_realHeight,m_offScreen,m_realHeight);				//place paper at position (start)
			spritePaperArray[i].SetVertices(m_vertices);
		}		
	}
	
	public Vector4 Vertices(){
		Vector4 a = new Vector4();
		// The new row's bottom edges copy the last row's top edges, so rows join without a step.
		a[0] = m_vertices[2];
		a[1] = m_vertices[3];
		
		// 20% chance per call to pick a new drift target of 5 to 30, with either sign.
		if(Random.value > 0.8f){
			m_target = Random.RandomRange(5f, 30f);
			if(Random.value > 0.5f){
				m_target = -m_target;
			}
		}
		
		if(m_width > GameData.WIDTH_MIN){
			m_width -= GameData.WIDTH_RATE;
		}
		
		m_realWidth = m_width * m_scaleX;
		
		// If the next edges would pass ±66 (0.33 * 200), the target is pointed back inside and the
		// drift is zeroed, turning the strip back.
		if(m_center - m_realWidth * 0.5f  + m_change < -m_maxRange){
			m_target = Mathf.Abs(m_target);
			m_change = 0;
		}else if(m_center + m_realWidth * 0.5f  + m_change > m_maxRange){
			m_target = -Mathf.Abs(m_target);
			m_change = 0;
		}
		
		// Drift moves toward the target in fixed 1.5 steps, so it can swing around it, e.g. target
		// 5: 4.5, 6, 4.5, 6.
		if(m_change < m_target){
			m_change += m_changeRate;
		}else if(m_change > m_target){
			m_change -= m_changeRate;
		}

		m_center += m_change;

		a[2] = m_center - m_realWidth * 0.5f;
		a[3] = m_center + m_realWidth * 0.5f;
		
		m_vertices = a;
		
		return a;
	}

	//moves the paper upwards, off screen once they have reached a position and reset their values so they can be used again;
	public void HandleUpdate(Vector3 a_velocity){
		for(int i = 0;i < m_max;i++){
			spritePaperArray[i].HandleUpdate(a_velocity);
		}
		
		// gapMax stays 2 until Reset puts it back to 1.
		if(GameManager.instance.score > 30){
			SpritePaper.gapMax = 2;
		}
	}
	
	// destroys all the sprite papers on playerdeath;
	public void Destroy(){
		for(int i = 0; i < m_max; i++){
			if(spritePaperArray[i] != null){
				spritePaperArray[i].Destroy();
			}
		}
	}
}
