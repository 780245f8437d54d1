using UnityEngine;

/// <summary>
/// Scrolls two pieces of the lined background, one screen height apart, so the lines never end,
/// and the rainbow piece of mushroom mode.
/// </summary>
public class BackgroundManager : MonoBehaviour {
	
	public GameObject spriteSceneryPrefab;													//the scenery prefab
	
	private Background[] m_lines;
	private Background m_rainbow;
	private float m_height = GameData.MAX_POSITION.z - GameData.MIN_POSITION.z;				//one screen height in world units
	
	private Vector3 m_position = Vector3.zero;											//general use;
	private Vector3 m_minPosition = GameData.MIN_POSITION;
	private Vector3 m_maxPosition = GameData.MAX_POSITION;
	
	public void Init(){
		m_lines = new Background[2];
		for(int i = 0;i < m_lines.Length;i++){
			m_lines[i] = Create();
			m_lines[i].Show(new Vector3(0,GameData.HEIGHT_LINES,-i * m_height));
		}
		m_rainbow = Create();
		m_rainbow.Hide();
	}
	
	private Background Create(){
		GameObject go = (GameObject )Instantiate(spriteSceneryPrefab,Vector3.zero,Quaternion.identity);
		return (Background )go.GetComponent ("Background");
	}
	
	//scrolls the pieces with the paper; a piece that has left the top goes back below the other
	public void HandleUpdate(Vector3 a_velocity){
		for(int i = 0;i < m_lines.Length;i++){
			m_position = m_lines[i].transform.position + a_velocity;
			if(m_position.z - m_height * 0.5f > m_maxPosition.z){
				m_position.z -= m_lines.Length * m_height;
			}
			m_lines[i].transform.position = m_position;
		}
		
		if(m_rainbow.gameObject.active){
			m_position = m_rainbow.transform.position + a_velocity;
			m_rainbow.transform.position = m_position;
			if(m_position.z - m_height * 0.5f > m_maxPosition.z){
				m_rainbow.Hide();
			}
		}
	}
	
	//the rainbow enters at the bottom and scrolls up with the rest
	public void ShowMushroomMode(){
		m_rainbow.Show(new Vector3(0,GameData.HEIGHT_RAINBOW,m_minPosition.z - m_height * 0.5f));
	}
	
	public void Destroy(){
		for(int i = 0;i < m_lines.Length;i++){
			m_lines[i].Destroy();
		}
		m_rainbow.Destroy();
	}
	
}
