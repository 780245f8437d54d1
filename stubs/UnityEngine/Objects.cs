// Stand-in of the Unity engine for running the game here: objects, components and behaviours.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		private string m_name = string.Empty;
		internal bool destroyed;

		public virtual string name {
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// Takes effect at the end of the frame, as in Unity.
		/// </summary>
		public static void Destroy(Object a_object){
			Engine.Destroy(a_object);
		}

		/// <summary>
		/// A new active GameObject named after the original with "(Clone)", holding a fresh instance
		/// of each component type with the original's public instance fields copied.
		/// </summary>
		public static Object Instantiate(Object a_original, Vector3 a_position, Quaternion a_rotation){
			// Unlike Unity, which also accepts a component and returns the clone's matching
			// component, this cast only takes a GameObject. Unity also copies serialized private
			// fields and remaps references to the original's own objects; here only public
			// instance fields are copied, and any object they reference is shared with the
			// original, except for arrays, which are cloned shallowly.
			GameObject original = (GameObject)a_original;
			GameObject clone = new GameObject(original.name + "(Clone)");
			clone.transform.position = a_position;
			clone.transform.rotation = a_rotation;
			clone.transform.localScale = original.transform.localScale;
			foreach(Component component in original.components){
				if(component is Transform){
					continue;
				}
				Component copy = clone.AddComponent(component.GetType());
				foreach(FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)){
					object value = field.GetValue(component);
					field.SetValue(copy, value is Array ? ((Array)value).Clone() : value);
				}
			}
			return clone;
		}

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a_left, Object a_right){
			bool leftNull = a_left is null || a_left.destroyed;
			bool rightNull = a_right is null || a_right.destroyed;
			if(leftNull || rightNull){
				return leftNull && rightNull;
			}
			return ReferenceEquals(a_left, a_right);
		}

		public static bool operator !=(Object a_left, Object a_right){
			return !(a_left == a_right);
		}

		public override bool Equals(object a_other){
			return a_other is Object && this == (Object)a_other;
		}

		public override int GetHashCode(){
			return base.GetHashCode();
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		private bool m_active = true;

		public Transform transform { get; private set; }

		public GameObject(string a_name){
			name = a_name;
			transform = (Transform)AddComponent(typeof(Transform));
			Engine.Add(this);
		}

		public bool active {
			get { return m_active; }
			set { m_active = value; }
		}

		public void SetActive(bool a_value){
			m_active = a_value;
		}

		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		public Component AddComponent(Type a_type){
			Component component = (Component)Activator.CreateInstance(a_type);
			component.gameObject = this;
			components.Add(component);
			Engine.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string a_className){
			return AddComponent(Engine.FindType(a_className));
		}

		public Component GetComponent(Type a_type){
			foreach(Component component in components){
				if(!component.destroyed && a_type.IsInstanceOfType(component)){
					return component;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component {
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(string a_className){
			foreach(Component component in components){
				if(!component.destroyed && component.GetType().Name == a_className){
					return component;
				}
			}
			return null;
		}

		public static GameObject Find(string a_name){
			return Engine.Find(a_name);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Renderer renderer {
			get { return gameObject.renderer; }
		}

		public bool active {
			get { return gameObject.active; }
			set { gameObject.active = value; }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	/// <summary>
	/// World position, rotation and scale; there is no parent hierarchy.
	/// </summary>
	public class Transform : Component {
		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
		/// <summary>
		/// Runs the named method, found on the class or a base class, up to its first yield at once.
		/// </summary>
		public void StartCoroutine(string a_methodName){
			Engine.StartCoroutine(this, a_methodName);
		}

		public void StopCoroutine(string a_methodName){
			Engine.StopCoroutines(this, a_methodName);
		}

		public void StopAllCoroutines(){
			Engine.StopCoroutines(this, null);
		}

		public void Invoke(string a_methodName, float a_time){
			Engine.Invoke(this, a_methodName, a_time);
		}

		public void CancelInvoke(){
			Engine.CancelInvoke(this);
		}
	}

	public class HideInInspector : Attribute {
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float a_seconds){
			seconds = a_seconds;
		}
	}

	public class WaitForEndOfFrame {
	}
}
