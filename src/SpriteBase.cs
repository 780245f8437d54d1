/*
 * Builds a flat four-corner quad mesh in the X-Z plane on this object's MeshFilter and maps it
 * onto a pixel rectangle of the material's texture. Init has to run first: it chooses the
 * material, reads the texture size, derives world units per pixel from the camera, creates the
 * mesh and then fills it through SetWindingOrder, SetSizeXZ, CalcUVs and Recalculate. The vertex,
 * UV and index arrays are shared fields that these methods edit in place and push back to the
 * mesh. Animation is a coroutine that steps through pixel offsets in framesArray and recomputes
 * the UVs for each frame.
 */
using UnityEngine;
using System.Collections;

public abstract class SpriteBase : MonoBehaviour 
{
	public float width;
	public float height;
	public Camera camera;

	protected Vector2 pixelDimensions;

	/// <summary>
	/// Holds Vector2 pixel offsets, which PlayAnimation casts back out; StartAnimation reads its
	/// Count, so it must be filled before StartAnimation is called.
	/// </summary>
	protected ArrayList framesArray;
	
	/// <summary>
	/// Passed straight to WaitForSeconds, so it is the delay in seconds between frames.
	/// </summary>
	protected float fps; // Frames per second

	
	/// <summary>
	/// Passed to both SetWindingOrder and UpdateUVs, so the triangle order and the corner UV layout
	/// stay in step.
	/// </summary>
	protected bool m_windClockwise = true;

	
	protected Texture m_texture; // The texture being used by this sprite

	
	protected MeshFilter m_meshFilter;
	protected MeshRenderer m_meshRenderer;
	protected Mesh m_mesh;
	public bool loop = true;
	protected Vector3 offset = Vector3.zero;
	
	// World-space size
	protected float m_scaleX;
	protected float m_scaleZ;
	
	// Sprite vertices
	protected Vector3[] m_vertices = new Vector3[4];
	
	// Texture dimensions
	protected Vector2 m_pixelsPerUV;
	
	// UVs
	protected Vector2 m_topLeft;
	protected Vector2 m_bottomRight;

	protected int m_currentFrame;
	protected int m_framesLength;
	
	protected Vector2[] m_uvs = new Vector2[4];
	protected Vector2 m_baseUV;
	
	protected int[] m_faces = new int[6];
	
	protected Rect m_uvRect = new Rect();
	
	protected float m_width;
	protected float m_height;

	protected bool m_completedLoop;
	
	/// <summary>
	/// Keeps the PlayAnimation loop running; the public loop flag decides whether the sequence
	/// wraps or ends.
	/// </summary>
	private bool m_loop = true;

	protected void Init(Vector2 a_uvs, GameObject a_gameObject, float a_width, float a_height)
	{

		m_baseUV = a_uvs;

		m_meshFilter = (MeshFilter)a_gameObject.GetComponent(typeof(MeshFilter));
		m_meshRenderer = (MeshRenderer)a_gameObject.GetComponent(typeof(MeshRenderer));
		
		// Unless the material is one of the four named ones, it is replaced by the sprite
		// manager's shared material, so the texture read next comes from that material.
		if(m_meshRenderer.sharedMaterial.name != "background" && m_meshRenderer.sharedMaterial.name != "background@x2" && m_meshRenderer.sharedMaterial.name != "titleMaterial" && m_meshRenderer.sharedMaterial.name != "helpMaterial@x2")
		{
			m_meshRenderer.sharedMaterial = Hud.Instance.spriteManager.material;

		}

		m_texture = m_meshRenderer.sharedMaterial.GetTexture("_MainTex");

		// In HD, sizes and the base pixel offset are doubled, so a 320-pixel width becomes 640.
		// a_uvs is doubled as well because CalcUVs(a_uvs) is called below.
		if (m_meshRenderer.sharedMaterial.name != "background" && m_meshRenderer.sharedMaterial.name != "background@x2" && m_meshRenderer.sharedMaterial.name != "titleMaterial" && m_meshRenderer.sharedMaterial.name != "helpMaterial@x2" && GameData.isHD) {
			a_width *= 2;
			a_height *= 2;

			m_baseUV.x = a_uvs.x *= 2;
			m_baseUV.y = a_uvs.y *= 2;
		}


		width = a_width;
		height = a_height;

		pixelDimensions = new Vector2(width, height);

		// With no texture, m_pixelsPerUV stays zero and PixelSpaceToUVSpace yields zero UVs.
		if(m_texture != null)
		{
			m_pixelsPerUV.x = m_texture.width;
			m_pixelsPerUV.y = m_texture.height;
		}

		if(camera == null)
		{
			camera = Camera.main;
		}
		
		// p and p1 are the screen positions of the object and of a point one world unit along X.
		// 1/(p1.x-p.x) is therefore world units per screen pixel. For example, 2 pixels per unit
		// on a 640-wide screen in the default branch gives m_scaleX = 0.5*640/320 = 1.
		Vector3 p = camera.WorldToScreenPoint(transform.position);


		Vector3 p1 = camera.WorldToScreenPoint(new Vector3(transform.position.x + 1, transform.position.y, transform.position.z));
		
		if (m_meshRenderer.sharedMaterial.name == "atlasMaterial@x2" || m_meshRenderer.sharedMaterial.name == "titleMaterial") {
			if(m_meshRenderer.sharedMaterial.name == "titleMaterial") {
				m_scaleX = (1f/(p1.x-p.x)) * (Screen.width)/640f;
				m_scaleZ = (1f/(p1.x-p.x)) * (Screen.height)/1024f;
			} else {
				if(a_gameObject.name == "spritePaper(Clone)") {
					m_scaleX = (1f/(p1.x-p.x)) * (Screen.width)/640f;
					m_scaleZ = (1f/(p1.x-p.x)) * (Screen.height)/960f;
				} else {
					m_scaleX = (1f/(p1.x-p.x)) * (Screen.width)/640f;
					m_scaleZ = (1f/(p1.x-p.x)) * (Screen.width)/640f;
				}
			}
		} else if(m_meshRenderer.sharedMaterial.name == "helpMaterial@x2") {
			m_scaleX = (1f/(p1.x-p.x)) * (Screen.height)/1024f;
			m_scaleZ = (1f/(p1.x-p.x)) * (Screen.height)/1024f;
		} else {
			m_scaleX = (1f/(p1.x-p.x)) * (Screen.width)/320f;
			m_scaleZ = (1f/(p1.x-p.x)) * (Screen.height)/480f;
		}


		// Init can run again on the same object, so any earlier mesh is destroyed before a new one
		// is made.
		if (m_mesh != null)
		{
			Destroy(m_mesh);
		}
		m_mesh = new Mesh();
		m_meshFilter.mesh = m_mesh;
		
		m_mesh.Clear();
		
		// Update the vertices, UV coordinates and triangle indices so
		//	we can see the surface
		 m_mesh.vertices = m_vertices;
		m_mesh.uv = m_uvs;
		m_mesh.triangles = m_faces;

		SetWindingOrder(m_windClockwise);

		SetSizeXZ();
		CalcUVs(a_uvs);

		Recalculate();
	}


	/// <summary>
	/// The mesh is created by this component, so it is destroyed with it.
	/// </summary>
	void OnDestroy()
	{
		if (m_mesh != null)
		{
			Destroy(m_mesh);
		}
	}

	/// <summary>
	/// Pushes all three arrays to the mesh and refreshes bounds and normals. Call it after editing
	/// m_vertices or m_faces directly.
	/// </summary>
	public void Recalculate () {
		m_mesh.vertices = m_vertices;
		m_mesh.uv = m_uvs;
		m_mesh.triangles = m_faces;
		
		m_mesh.RecalculateBounds();
		m_mesh.RecalculateNormals();
	}

	public void StartAnimation()
	{
		m_loop = true;
		m_currentFrame = 0;
		m_framesLength = framesArray.Count;
		// Stops any running PlayAnimation, so only one sequence advances at a time.
		StopAllCoroutines();
		StartCoroutine ("PlayAnimation");

	}

	/// <summary>
	/// Shows the current frame and then advances. With 3 frames it shows 0, 1 and 2; after 2 the
	/// index reaches 3. If loop is set it wraps to 0. Otherwise HandleAnimationComplete runs right
	/// away and the coroutine ends after one more wait.
	/// </summary>
	IEnumerator PlayAnimation()
	{
		while(m_loop)
		{
			CalcUVs((Vector2)framesArray[m_currentFrame]);
			m_currentFrame++;
			
			// Reached the last frame?
			if(m_currentFrame >= m_framesLength)
			{
				// Poll our 'repeat animation' flag
				if(loop)
				{
					// Back to the start
					m_currentFrame = 0;
				}
				else
				{
					  m_loop = false;
					HandleAnimationComplete();
				}
			}
			
			yield return new WaitForSeconds(fps);

		}

	}

	/// <summary>
	/// Empty hook that subclasses override to react when a non-looping animation finishes.
	/// </summary>
	public virtual void HandleAnimationComplete()
	{

	}

	/// <summary>
	/// Restores the base pixel offset from Init so the sprite returns to its resting frame.
	/// </summary>
	public void StopAnimation()
	{
		StopAllCoroutines();
		CalcUVs(m_baseUV);
	}
	
	// Create a square in with XZ coordinates
	public void SetSizeXZ()
	{
		// Corners: 0 top-left, 1 bottom-left, 2 bottom-right, 3 top-right in X-Z, all at height
		// offset.y.
		CalcEdges();
		
		//	Z
		//	^
		//	|	0	3
		//	|	1	2
		//	--------> X
		//
		//  Sprites orientated effectively on the X-Z axis

		// The X co-ordinate of the first point

		m_vertices[0].x = offset.x + m_topLeft.x;
		m_vertices[1].x = offset.x + m_topLeft.x;
		m_vertices[2].x = offset.x + m_bottomRight.x;
		m_vertices[3].x = offset.x + m_bottomRight.x;

		m_vertices[0].y = offset.y + 0f;
		m_vertices[1].y = offset.y + 0f;
		m_vertices[2].y = offset.y + 0f;
		m_vertices[3].y = offset.y + 0f;


		m_vertices[1].z = offset.z + m_bottomRight.y;
		m_vertices[2].z = offset.z + m_bottomRight.y;

		m_vertices[0].z = offset.z + m_topLeft.y;
		m_vertices[3].z = offset.z + m_topLeft.y;
	}



	
	/// <summary>
	/// Centres the quad on the origin. For example, width 320 with m_scaleX 0.01 spans X from -1.6
	/// to 1.6.
	/// </summary>
	public void CalcEdges()
	{
		m_topLeft.x = width * m_scaleX * -0.5f;
		m_topLeft.y = height * m_scaleZ * 0.5f;
		
		m_bottomRight.x = width * m_scaleX * 0.5f;
		m_bottomRight.y = height * m_scaleZ * -0.5f;
	}
	
	public virtual void Hide()
	{
		m_meshRenderer.enabled = false;
	}
	
	public virtual void Show()
	{
		m_meshRenderer.enabled = true;
	}
	
	/// <summary>
	/// a_uvs is the pixel offset of the frame and pixelDimensions is its size. For example, offset
	/// 256 and width 128 on a 1024-wide texture give U from 0.25 to 0.375.
	/// </summary>
	public void CalcUVs(Vector2 a_uvs)
	{

		Vector2 p = PixelSpaceToUVSpace(a_uvs);
		m_uvRect.x = p.x;
		m_uvRect.y = p.y;
		
		p = PixelSpaceToUVSpace(pixelDimensions);
		m_uvRect.xMax = m_uvRect.x + p.x;
		m_uvRect.yMax = m_uvRect.y + p.y;

		
		UpdateUVs();

	}
	
	public Vector2 PixelSpaceToUVSpace(Vector2 xy)
	{
		if(m_texture == null)
			return Vector2.zero;
		
		return new Vector2(xy.x/m_texture.width, xy.y/m_texture.height);
	}
	
	/// <summary>
	/// The clockwise layout puts the rect's left edge on vertices 0 and 1. The other layout swaps
	/// left and right, mirroring the image horizontally. It writes the mesh UVs directly, so a
	/// frame change shows without Recalculate.
	/// </summary>
	public void UpdateUVs()
	{
		if(m_windClockwise)
		{
			m_uvs[0].x = m_uvRect.x;
			m_uvs[0].y = m_uvRect.yMax;

			m_uvs[1].x = m_uvRect.x;
			m_uvs[1].y = m_uvRect.y;
			
			m_uvs[2].x = m_uvRect.xMax;
			m_uvs[2].y = m_uvRect.y;
			
			m_uvs[3].x = m_uvRect.xMax;
			m_uvs[3].y = m_uvRect.yMax;
		}
		else
		{
			m_uvs[3].x = m_uvRect.x;
			m_uvs[3].y = m_uvRect.yMax;
			
			m_uvs[2].x = m_uvRect.x;
			m_uvs[2].y = m_uvRect.y;
			
			m_uvs[1].x = m_uvRect.xMax;
			m_uvs[1].y = m_uvRect.y;
			
			m_uvs[0].x = m_uvRect.xMax;
			m_uvs[0].y = m_uvRect.yMax;
		}
		
		m_mesh.uv = m_uvs;
	}
	
	/// <summary>
	/// True gives triangles 0-1-3 and 3-1-2; false lists the same corners in reverse order, so the
	/// quad faces the other way.
	/// </summary>
	public void SetWindingOrder(bool a_ccw)
	{
		if(a_ccw)
		{
			m_faces[0] = 0;
			m_faces[1] = 1;
			m_faces[2] = 3;
			
			m_faces[3] = 3;
			m_faces[4] = 1;
			m_faces[5] = 2;
		}
		else
		{
			m_faces[0] = 0;
			m_faces[1] = 3;
			m_faces[2] = 1;
			
			m_faces[3] = 3;
			m_faces[4] = 2;
			m_faces[5] = 1;
		}
	}
}
