/*
 * Moves the player each frame from device tilt: x velocity builds, is capped and clamped to the
 * play width, while z follows the scrolling paper down to a fixed bound. Alive, it flies an angel
 * arc that drives the shadow or checks the paper underneath for death; dead, it is thrown along z
 * under gravity until game over. HandleUpdate does nothing until Reset has run.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	
	public SpritePoo spritePoo;
	public SpriteWings spriteWings;
	public SpriteShadow spriteShadow;
	
	/// <summary>
	/// Shared flag also read by obstacle collision; Reset, ShowAngelMode and the end of the arc set
	/// it.
	/// </summary>
	public static bool ANGEL_MODE = false;
	
	private Vector3 m_position = Vector3.zero;
	private Vector3 m_shadowPosition = Vector3.zero;
	private Vector3 m_startPosition;
	
	//input
	private float m_sensitivity;
	private Matrix4x4 m_calibrate;
	
	//paper detection
	private SpritePaper m_spritePaper;
	public static bool ON_PAPER = false;
	
	//movement
	private Vector3 m_accel = Vector3.zero;
	private Vector3 m_velocity = Vector3.zero;					
	private float m_maxVelocity = 1.8f;							
	private float m_sensitivityRate = 0.03f;						
	private float m_sensitivityMax = 1.5f;						
	private Vector3 m_minPosition = new Vector3(-58f,0,-90f);
	private Vector3 m_maxPosition = new Vector3(58f,0,90f);
	
	private float m_width = 0.6f * 100;
	private float m_height = 0.6f * 100;
	private float m_collisionWidth = 0;
	private float m_collisionHeight = 0;
	
	private bool m_isInitialised = false;
	
	private float m_lastTouchTime;
	private float m_minTouchTime = 0.15f;											//the minimum time between touches to allow a new touch;	

	
	
	private float m_shadowHeight = 0; 
	private bool m_gameOver = false;
	private float m_shadowHeightRate = 0;
	
	/// <summary>
	/// Extra 1 unit of tolerance past the paper edges before the player dies.
	/// </summary>
	private float m_margin = 0.01f * 100;												//the margin of pixel brings accepted to have landed on a paper;
	
	private float m_angelHeight = 0.5f * 100;
	private float m_angelAngle = 0;
	
	private float m_angelRate = 0.02f;
	private float m_angleFlightTimeMax = 3;
	private float m_angleFlightTime = 0;
	
	private bool m_tapped = false;
	
	
	private void Awake(){
		Quaternion rotation = Quaternion.FromToRotation(new Vector3(0,0,-1), Input.acceleration); 
		Matrix4x4 rotMatrix = Matrix4x4.TRS(Vector3.zero, rotation, new Vector3(1,1,1)); 
		m_calibrate = rotMatrix.inverse;
	}
	
	//resets player values for a new game
	public void Reset(){
		Debug.Log("Reset Player");
		ON_PAPER = false;
		ANGEL_MODE = false;
		m_angelAngle = 0;
		m_angelRate = 0.02f;
		m_shadowHeightRate = 0;
		m_lastTouchTime = Time.time;
		// Setting this lets HandleUpdate run; before any Reset it returns at once.
		m_isInitialised = true;
		m_shadowHeight = 0;
		gameObject.transform.position = m_position = GameData.PLAYER_OFFSCREEN;	
		m_sensitivity = 0;
		m_velocity = Vector3.zero;		
		m_vz = 0;	
		m_isDead = false;
		
		gameObject.transform.position = Vector3.zero;
		spritePoo.transform.position = new Vector3(1,0,0);
		
		// -12.66 is the shadow's resting offset; the angel arc and the recovery both measure from
		// it.
		m_shadowHeight = -12.66f;
		spriteShadow.transform.position = m_shadowPosition = new Vector3(1, 0,m_shadowHeight);			
		spriteWings.transform.position = new Vector3(1, 0,-6.75f);			
		m_gameOver = false;
		spriteShadow.active = true;
		HideMushroomMode();
	}
	//called from the GameManager; intialises and begins the player;
	public void Init(float a_sensitivity){
		m_sensitivityInput = a_sensitivity;
		Begin();
	}
	
	//sets all the data for the start of the game;
	public void Begin(){
		Reset();
		spritePoo.Begin();
		spriteShadow.Begin();
		spriteWings.Begin();
		// Collision sizes are read after spritePoo.Begin, and the collide line sits half the
		// collision height below the player bound.
		m_collisionWidth = spritePoo.collisionWidth;
		m_collisionHeight = spritePoo.collisionHeight;
		gameObject.transform.position = m_position = GameData.PLAYER_OFFSCREEN;																//sets the position back to offscreen;
		GameData.BOUNDS_PLAYER_COLLIDE.z = GameData.BOUNDS_PLAYER.z - (m_collisionHeight * 0.5f);
	}
	
	public void ShowAngelMode(){
		ANGEL_MODE = true;
		m_tapped = false;
		m_angelAngle = 0;
		m_angelRate = 0.02f;
		spriteWings.ShowWings();	
	}
	
	public void HandleUpdate(Vector3 a_velocity){
		if(!m_isInitialised){		
			return;
		}			
		
		// Below z 100 the tilt gain ramps by 0.03 per call up to 1.5, about 50 calls; at or above
		// it tilt is ignored.
		if(m_position.z < 100f){
			if(m_sensitivity < m_sensitivityMax){
				m_sensitivity += m_sensitivityRate;
			}
		}else{
			m_sensitivity = 0;	
		}
		
		m_accel = Input.acceleration;
		m_accel *= m_sensitivity;																	//multiply the normalised vector of the accelerometer into a visible value;
		// Velocity accumulates, so a held tilt keeps accelerating until the cap, e.g. ±1.8 with an
		// input sensitivity of 1.
		m_velocity.x += m_accel.x * m_sensitivityInput;																//affect change the x value;
		if(m_velocity.x < -m_maxVelocity*m_sensitivityInput){															//cap the values of the velocity based on the maximum allowed velocity;
			m_velocity.x = -m_maxVelocity*m_sensitivityInput;
		}
		if(m_velocity.x > m_maxVelocity*m_sensitivityInput){
			m_velocity.x = m_maxVelocity*m_sensitivityInput;												
		}
		if(m_velocity.z < -m_maxVelocity*m_sensitivityInput){															//cap the values of the velocity based on the maximum allowed velocity;
			m_velocity.z = -m_maxVelocity*m_sensitivityInput;
		}
		if(m_velocity.z > m_maxVelocity*m_sensitivityInput){
			m_velocity.z = m_maxVelocity*m_sensitivityInput;												
		}
		m_position += m_velocity;																	//apply velocity
		
		if(m_position.x < m_minPosition.x){															//stop going out of bounds
			m_position.x = m_minPosition.x;
		}							
		if(m_position.x > m_maxPosition.x){
			m_position.x = m_maxPosition.x;
		}
		
		if(!GameData.PLAYER_DEAD){
			// Above the bound the player is carried down by the paper's z speed; at or below it, z
			// is pinned to the bound.
			if(m_position.z > GameData.BOUNDS_PLAYER.z){
				m_position.z -= a_velocity.z;															//apply platform effects;
			}else{
				m_position.z = GameData.BOUNDS_PLAYER.z;
			}
			
			if(ANGEL_MODE){
				// Just past the apex (π/2 to π/2 + 0.5 rad) the arc slows to 0.006, about 84 calls
				// of hover; a tap forces 0.13 for the rest of the arc, about 25 calls from the
				// start.
				if(m_angelAngle > Mathf.PI * 0.5f && m_angelAngle < Mathf.PI * 0.5f + 0.5f){
					m_angelRate = 0.006f; 
				}else{
					m_angelRate = 0.02f; 	
				}
				if(m_tapped){
					m_angelRate = 0.13f; 
				}
				m_angelAngle += m_angelRate;
				
				if(m_angelAngle > Mathf.PI){
					m_angelAngle = Mathf.PI;	
					spriteWings.HideWings();
					ANGEL_MODE = false;
				}
				// The shadow drops by 50·sin(angle), reaching -62.66 at the apex and back to
				// -12.66 at π.
				m_shadowHeight = -12.66f - m_angelHeight * Mathf.Sin(m_angelAngle); 
				spriteShadow.transform.position = new Vector3(m_position.x + 1, GameData.HEIGHT_SHADOW,m_position.z + m_shadowHeight);		
			}else{	
				// After an arc the shadow climbs back 5 per call, e.g. from -62.66 in 10 calls.
				m_shadowHeight += 5;			
				if(m_shadowHeight > -12.66f){
					m_shadowHeight = -12.66f;
				}
				spriteShadow.transform.position = new Vector3(m_position.x + 1, GameData.HEIGHT_SHADOW,m_position.z + m_shadowHeight);		
				HandlePaperCollision();
			}
		}else{
			// Death gives z a +6 kick with -0.5 gravity, so it rises for 12 calls and then falls.
			m_position.z += m_vz;
			m_vz += m_gravity;
			if(!m_gameOver){
				// The check reads the transform, which still holds the previous call's position.
				if(gameObject.transform.position.z < -120f){
					HandleGameOver();
				}
			}
		}
		
		gameObject.transform.position = m_position;
		
		// A jump needs a touch more than 0.15 s after the last handled one while alive, on paper
		// and not flying; in angel mode any touch marks a tap instead.
		if(Input.touchCount > 0 && (Time.time - m_lastTouchTime) > m_minTouchTime && !GameData.PLAYER_DEAD && ON_PAPER && !ANGEL_MODE){
			Jump();
			m_lastTouchTime = Time.time;	
		}else if(Input.touchCount > 0 && ANGEL_MODE){//tapping when in angel mode
			m_tapped = true;
			m_lastTouchTime = Time.time;	
		}
	}
	
	private void HandleGameOver(){
		// The flag makes GameManager.GameOver run once per game; Reset clears it.
		if(m_gameOver){
			return;
		}
		m_gameOver = true;
		GameManager.instance.GameOver();	
		spriteShadow.active = false;
	}
	
	private void HandlePaperCollision(){

		if(SpritePoo.isSomersaulting){
			return;
		}
		m_spritePaper = SpritePaper.underPlayer;
		
		// A null paper, or one of display type, never kills the player.
		if(m_spritePaper != null){
			if(m_spritePaper.type != SpritePaper.Type.display){
				if(m_spritePaper.type == SpritePaper.Type.gap && !SpritePoo.isSomersaulting){
					HandleDead();
				}else{
					float bottomLeft = m_spritePaper.bounds[0];
					float bottomRight = m_spritePaper.bounds[1];
					float topLeft = m_spritePaper.bounds[2];
					float topRight = m_spritePaper.bounds[3];
					float leftMin; 
					float leftMax;
					// leftMin and rightMin take the smaller of each side's bottom and top edges,
					// e.g. bounds (-30, 30, -20, 40) let x survive from -31 to 31.
					if(bottomLeft < topLeft){
						leftMax = topLeft;
						leftMin = bottomLeft;
					}else{
						leftMax = bottomLeft;
						leftMin = topLeft;
					}
					float rightMin;
					float rightMax;
					if(bottomRight < topRight){
						rightMax = topRight;
						rightMin = bottomRight;
					}else{
						rightMax = bottomRight;
						rightMin = topRight;
					}
					//do bounds check
					if(m_position.x < (leftMin - m_margin) || m_position.x > (rightMin + m_margin) ){
						HandleDead();
					}
				}
			}
		}	
	}
	
	private bool m_isDead;
	private float m_vz;
	private float m_gravity = -0.5f;
	
	private float m_sensitivityInput = 1f;
	
	public void HandleDead(){
		// The global dead flag stops obstacle collisions and the alive movement branch.
		GameData.PLAYER_DEAD = true;
		m_vz = 6;
		m_isDead = true;
		GameManager.instance.PlaySound(GameManager.Sounds.whistle);
		GameManager.instance.TakeScreenShot();
	}
	
	public void Jump(){
		spritePoo.Somersault();
	}
	
	public void ShowMushroomMode(){
		// Only the shared OFFSET differs between mushroom mode and normal mode.
		GameData.OFFSET = 120;
		GameData.TRAIL_DELAY = 0.03f;
	}
	
	public void HideMushroomMode(){
		GameData.OFFSET = 0;
		GameData.TRAIL_DELAY = 0.03f;
	}
	
	/// <summary>
	/// Draws the position, the collide line and the four corners of the collision box in the
	/// editor.
	/// </summary>
	public void OnDrawGizmos() {
		Gizmos.color = Color.blue;
		Gizmos.DrawSphere(m_position, 3);
		
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(new Vector3(m_position.x,m_position.y,GameData.BOUNDS_PLAYER_COLLIDE.z), 3);
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(m_position - new Vector3(-m_collisionWidth * 0.5f,0,-m_collisionHeight * 0.5f), Vector3.one);
		Gizmos.DrawWireCube(m_position - new Vector3(-m_collisionWidth * 0.5f,0,m_collisionHeight * 0.5f), Vector3.one);
		Gizmos.DrawWireCube(m_position - new Vector3(m_collisionWidth * 0.5f,0,m_collisionHeight * 0.5f), Vector3.one);
		Gizmos.DrawWireCube(m_position - new Vector3(m_collisionWidth * 0.5f,0,-m_collisionHeight * 0.5f), Vector3.one);
	}

}
