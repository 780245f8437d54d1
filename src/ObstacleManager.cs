using UnityEngine;
using System.Collections;

/// <summary>
/// Keeps a fixed pool of obstacles and reuses them in turn; Init must call Reset first, because
/// Reset sets m_max, which sizes the pool.
/// </summary>
public class ObstacleManager : MonoBehaviour {
	
	public GameObject spriteObstaclePrefab;													//the obstacle prefab
	public SpriteObstacle[] spriteObstacles;
	
	private int m_max;
	private int m_spawnNumberMax = 7;
	private int m_current = 0;

	private float m_range = 0;
	private float m_center = 0;							
	
	private SpritePaper m_spritePaper;
	
	private float m_spawnProbability = 0f;
	private float m_spawnProbabilityMax = 0f;								//how often new obstacles spawn
	private float m_spawnProbabilityRate = 0f;								//how quickly the delay time rate changes
	private float m_spawnTime = 0f;																//the initial time between obstacles being spawned
	private float m_spawnTimeRate = 0f;																//how quickly the delay time rate changes
	private float m_spawnTimeMin = 0f;																//the minimum time between obstacles being spawned
	private float m_spawnTimeDecrease = 0f;																//how quickly the delay time decreases
	
	[HideInInspector]public bool canSpawn = true;											//stops spawing new obstacles
	[HideInInspector]public bool canSpeedup = true;											//stops speeding up
	
	//positions	
	private Vector3 m_position = GameData.MIN_POSITION;											//general use;
	private Vector3 m_minPosition = GameData.MIN_POSITION;
	private Vector3 m_maxPosition = GameData.MAX_POSITION;
	
	
	public void Reset(){
		m_max = 15;
		m_current = 0;
		m_spawnNumberMax = 2;
		
		m_spawnProbability = 0.5f; 
		m_spawnProbabilityMax = 0.9f;																	//how frequently obstacles can spawn
		m_spawnProbabilityRate = 0.04f;																	//how quickly the delay time rate changes
		m_spawnTime = 2f;																	//the initial time between obstacles being spawned
		m_spawnTimeRate = 3f;																	//how quickly the delay time rate changes
		m_spawnTimeMin = 0.4f;																	//the minimum time between obstacles being spawned
		m_spawnTimeDecrease = -0.1f;															//how quickly the delay time decreases
	}
	

	public void Init(){
		Reset();
		// The array size is fixed here from m_max, and every loop below runs to m_max, so m_max
		// must not grow after Init.
		spriteObstacles = new SpriteObstacle[m_max];
		for(int i = 0;i < m_max;i++){
			GameObject go = (GameObject )Instantiate(spriteObstaclePrefab,Vector3.zero,Quaternion.identity);
			SpriteObstacle spriteObstacle = (SpriteObstacle )go.GetComponent ("SpriteObstacle");
			spriteObstacles[i] = spriteObstacle;
		}
		StartCoroutine("SpeedUp");
		StartCoroutine("Spawn");
	}
	
	
	//speeds up how quickly levels are spawned
	IEnumerator SpeedUp (){
		while(canSpeedup){
			yield return new WaitForSeconds(m_spawnTimeRate);
			// The check runs before the step, so a value can end one step past its limit. Every 3
			// s spawnTime drops by 0.1 from 2, so it nears 0.4 after about 16 steps (48 s).
			// Probability climbs by 0.04 from 0.5, so it nears 0.9 after about 10 steps.
			if(m_spawnTime > m_spawnTimeMin){
				m_spawnTime += m_spawnTimeDecrease;
			}
			if(m_spawnProbability < m_spawnProbabilityMax){ 
				m_spawnProbability += m_spawnProbabilityRate;
			}
		}
	}
	
	//handle update
	public void HandleUpdate(Vector3 a_velocity){
		for(int i = 0; i < m_max; i++){
			spriteObstacles[i].HandleUpdate(a_velocity);	
		}
	}
	
	//spawns new obstacles at regular intervals
	IEnumerator Spawn () {
		while(canSpawn){
			yield return new WaitForSeconds(m_spawnTime);
			if(Random.value < m_spawnProbability){
				if(!GameData.PLAYER_DEAD){
					
					// Obstacles go on the paper row waiting off screen, so they scroll in with it;
					// gap, tear and display rows get none.
					m_spritePaper = SpritePaper.offScreen;
					if(m_spritePaper.type != SpritePaper.Type.gap && m_spritePaper.type != SpritePaper.Type.tearTop && m_spritePaper.type != SpritePaper.Type.tearBottom && m_spritePaper.type != SpritePaper.Type.display){
						// Center is the midpoint of bounds[0] and bounds[1], and range is their
						// distance; e.g. -30 and 30 give center 0 and range 60.
						m_center = (m_spritePaper.bounds[1] - m_spritePaper.bounds[0]) * 0.5f + m_spritePaper.bounds[0]; //center of the paper;
						m_range = m_spritePaper.bounds[1] - m_spritePaper.bounds[0];						//range of the paper;
						spriteObstacles[m_current].Place(m_center,m_range);
						spriteObstacles[m_current].isAlive = true;
						// Round-robin: after 15 placements the oldest obstacle is reused, even if
						// it is still alive.
						m_current ++;
						if(m_current >= m_max){
							m_current = 0;
						}
					}
				}
			}
		}
	}
	 

	public bool CheckCollisions(Vector3 a_position){
		// Nothing can hit the player while somersaulting, in angel mode or already dead.
		if(SpritePoo.isSomersaulting || Player.ANGEL_MODE || GameData.PLAYER_DEAD){
			return false;	
		}
		for(int i = 0; i < m_max; i++){
			
			if(spriteObstacles[i].CheckCollision(a_position)){
				
				// Pickups trigger their effect and return false, so they never kill. Only the
				// first colliding obstacle in array order is handled.
				if(spriteObstacles[i].type == SpriteObstacle.Type.Shroom){
					GameManager.instance.ShowMushroomMode();
					return false;
				} 
				
				if(spriteObstacles[i].type == SpriteObstacle.Type.RubberDucky){
					GameManager.instance.HandleRubberDucky();
					return false;
				} 
				
				if(spriteObstacles[i].type == SpriteObstacle.Type.Angel){
					GameManager.instance.HandleAngel();
					return false;
				} 
				return true;
			}	
		}
		return false;
	}
	
	public void Destroy(){
		// Loop through and destory all the obstacles
		for(int i = 0;i < m_max;i++){
			if(spriteObstacles[i] != null){
				spriteObstacles[i].Destroy();
			}
		}
	}
	
}
