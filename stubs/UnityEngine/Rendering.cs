// Stand-in of the Unity engine for running the game here: camera, screen, meshes and materials; nothing is drawn.
using System;

namespace UnityEngine {

	/// <summary>
	/// Orthographic and looking straight down: screen x follows world x, screen y follows world z,
	/// and orthographicSize world units lie between the centre and the top edge.
	/// </summary>
	public class Camera : Behaviour {
		public float orthographicSize { get; set; } = 5;

		/// <summary>
		/// The first camera added to the scene.
		/// </summary>
		public static Camera main {
			get { return Engine.mainCamera; }
		}

		private float pixelsPerUnit {
			get { return Screen.height / (2f * orthographicSize); }
		}

		public Vector3 WorldToScreenPoint(Vector3 a_position){
			Vector3 camera = transform.position;
			return new Vector3((a_position.x - camera.x) * pixelsPerUnit + Screen.width * 0.5f,
				(a_position.z - camera.z) * pixelsPerUnit + Screen.height * 0.5f,
				camera.y - a_position.y);
		}

		public Vector3 ScreenToWorldPoint(Vector3 a_position){
			Vector3 camera = transform.position;
			return new Vector3((a_position.x - Screen.width * 0.5f) / pixelsPerUnit + camera.x,
				camera.y - a_position.z,
				(a_position.y - Screen.height * 0.5f) / pixelsPerUnit + camera.z);
		}
	}

	public static class Screen {
		public static int width = 320;
		public static int height = 480;
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public enum TextAnchor { LowerCenter }

	public enum TextureFormat { RGB24 }

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {
		public Texture2D(int a_width, int a_height){
			width = a_width;
			height = a_height;
		}

		public Texture2D(int a_width, int a_height, TextureFormat a_format, bool a_mipmap) : this(a_width, a_height){
		}

		public void ReadPixels(Rect a_source, int a_destX, int a_destY){
		}

		public void Apply(){
		}
	}

	public class Material : Object {
		public Texture mainTexture;

		public Texture GetTexture(string a_propertyName){
			return mainTexture;
		}
	}

	public class Font : Object {
	}

	public class Mesh : Object {
		private Vector3[] m_vertices = new Vector3[0];
		private Vector2[] m_uv = new Vector2[0];
		private int[] m_triangles = new int[0];

		// As in Unity, the arrays are copied in and out.
		public Vector3[] vertices {
			get { return (Vector3[])m_vertices.Clone(); }
			set { m_vertices = (Vector3[])value.Clone(); }
		}

		public Vector2[] uv {
			get { return (Vector2[])m_uv.Clone(); }
			set { m_uv = (Vector2[])value.Clone(); }
		}

		public int[] triangles {
			get { return (int[])m_triangles.Clone(); }
			set { m_triangles = (int[])value.Clone(); }
		}

		public void Clear(){
			m_vertices = new Vector3[0];
			m_uv = new Vector2[0];
			m_triangles = new int[0];
		}

		public void RecalculateBounds(){
		}

		public void RecalculateNormals(){
		}
	}

	public class MeshFilter : Component {
		public Mesh mesh { get; set; }
	}

	public class Renderer : Component {
		public Material sharedMaterial;

		public bool enabled { get; set; } = true;
	}

	public class MeshRenderer : Renderer {
	}

	/// <summary>
	/// Editor drawing; does nothing here.
	/// </summary>
	public static class Gizmos {
		public static Color color { get; set; }

		public static void DrawWireCube(Vector3 a_center, Vector3 a_size){
		}

		public static void DrawWireSphere(Vector3 a_center, float a_radius){
		}

		public static void DrawSphere(Vector3 a_center, float a_radius){
		}

		public static void DrawLine(Vector3 a_from, Vector3 a_to){
		}
	}

	public static class Resources {
		public static Object Load(string a_path){
			return Load(a_path, typeof(Object));
		}

		/// <summary>
		/// A new object of the asked type, named after the path.
		/// </summary>
		public static Object Load(string a_path, Type a_type){
			Object loaded = (Object)Activator.CreateInstance(a_type);
			loaded.name = a_path;
			return loaded;
		}
	}
}
