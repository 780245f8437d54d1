using UnityEngine;
using System.Collections;

/// <summary>
/// Keeps a fixed pool of trail pieces and reuses them in turn, dropping the next one under the
/// target every GameData.TRAIL_DELAY seconds while the player is alive.
/// </summary>
public class TrailManager : MonoBehaviour {
	
	public GameObject spriteTrailPrefab;													//the trail prefab
	public Transform target;																//what the trail follows
	
	private SpriteTrail[] m_spriteTrails;
	private int m_max = 20;
	private int m_current = 0;
	
	public void Init(){
		m_spriteTrails = new SpriteTrail[m_max];
		for(int i = 0;i < m_max;i++){
			GameObject go = (GameObject )Instantiate(spriteTrailPrefab,Vector3.zero,Quaternion.identity);
			m_spriteTrails[i] = (SpriteTrail )go.GetComponent ("SpriteTrail");
		}
		StartCoroutine("Spawn");
	}
	
	//drops the next piece under the target at regular intervals
	IEnumerator Spawn () {
		while(!GameData.PLAYER_DEAD){
			yield return new WaitForSeconds(GameData.TRAIL_DELAY);
			m_spriteTrails[m_current].Place(target.position);
			m_current ++;
			if(m_current >= m_max){
				m_current = 0;
			}
		}
	}
	
	//handle update
	public void HandleUpdate(Vector3 a_velocity){
		for(int i = 0; i < m_max; i++){
			m_spriteTrails[i].HandleUpdate(a_velocity);
		}
	}
	
	public void Destroy(){
		for(int i = 0;i < m_max;i++){
			if(m_spriteTrails[i] != null){
				m_spriteTrails[i].Destroy();
			}
		}
	}
	
}
