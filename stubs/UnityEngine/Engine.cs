// Stand-in of the Unity engine for running the game here: the host side, which runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

	/// <summary>
	/// One control drawn by GUI in the last frame.
	/// </summary>
	public class GuiControl {
		public string kind;
		public string text;
		public Rect rect;
		public string value;
	}

	/// <summary>
	/// Drives the scene as Unity's player loop would, at a fixed 60 frames a second of game time.
	/// Used by the example and the tests only.
	/// </summary>
	public static class Engine {

		private class Routine {
			public MonoBehaviour owner;
			public string name;
			public IEnumerator body;
			public int wakeFrame;
			public float wakeTime;
			public bool atEndOfFrame;
			public WWW request;
			public bool done;
		}

		private class Invocation {
			public MonoBehaviour owner;
			public string name;
			public float time;
		}

		public const int FRAMES_PER_SECOND = 60;

		private static readonly List<GameObject> m_objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> m_behaviours = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> m_toAwake = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> m_toStart = new List<MonoBehaviour>();
		private static readonly HashSet<MonoBehaviour> m_started = new HashSet<MonoBehaviour>();
		private static readonly List<Camera> m_cameras = new List<Camera>();
		private static readonly List<Routine> m_routines = new List<Routine>();
		private static readonly List<Invocation> m_invocations = new List<Invocation>();
		private static readonly List<Object> m_toDestroy = new List<Object>();
		private static readonly Dictionary<string, MethodInfo> m_methods = new Dictionary<string, MethodInfo>();
		private static int m_frame;
		private static Vector2? m_tap;
		private static Vector2? m_nextTap;
		private static Vector2? m_guiTap;

		/// <summary>
		/// The controls GUI drew in the last frame, in drawing order.
		/// </summary>
		public static List<GuiControl> controls { get; private set; } = new List<GuiControl>();

		/// <summary>
		/// Game time advances exactly one sixtieth of a second per frame, whatever wall-clock time
		/// passes, unlike Unity's Time.time, so wait 1 always means 60 frames.
		/// </summary>
		internal static float time {
			get { return m_frame / (float)FRAMES_PER_SECOND; }
		}

		internal static Camera mainCamera {
			// Any camera counts as main here, the first one made that is not destroyed, unlike
			// Unity's Camera.main, which needs the MainCamera tag.
			get { return m_cameras.Find(a_camera => !a_camera.destroyed); }
		}

		/// <summary>
		/// The point of this frame's tap in GUI coordinates, origin top-left, or null.
		/// </summary>
		internal static Vector2? tap {
			get { return m_tap; }
		}

		/// <summary>
		/// Queues a tap at a screen point (GUI coordinates) for the next frame; it lasts that frame.
		/// </summary>
		public static void Tap(float a_x, float a_y){
			m_nextTap = new Vector2(a_x, a_y);
		}

		public static void Run(float a_seconds){
			int frames = (int)Math.Round(a_seconds * FRAMES_PER_SECOND);
			for(int i = 0; i < frames; i++){
				RunFrame();
			}
		}

		public static void RunFrame(){
			m_tap = m_guiTap = m_nextTap;
			m_nextTap = null;

			// In this stub Awake is deferred to the next RunFrame and skipped while the object is
			// inactive, unlike Unity, which runs Awake inside AddComponent on an active object.
			List<MonoBehaviour> awaking = m_toAwake.FindAll(a_behaviour => a_behaviour.gameObject.active && !a_behaviour.destroyed);
			m_toAwake.RemoveAll(awaking.Contains);
			foreach(MonoBehaviour behaviour in awaking){
				SendMessage(behaviour, "Awake");
				m_toStart.Add(behaviour);
			}
			List<MonoBehaviour> starting = new List<MonoBehaviour>(m_toStart);
			m_toStart.Clear();
			foreach(MonoBehaviour behaviour in starting){
				m_started.Add(behaviour);
				SendMessage(behaviour, "Start");
			}
			if(m_frame == 0){
				ForEachRunning(a_behaviour => SendMessage(a_behaviour, "OnApplicationFocus", true));
			}

			ForEachRunning(a_behaviour => SendMessage(a_behaviour, "Update"));

			foreach(Invocation invocation in m_invocations.FindAll(a_invocation => time + 0.0001f >= a_invocation.time)){
				if(m_invocations.Remove(invocation) && IsRunning(invocation.owner)){
					SendMessage(invocation.owner, invocation.name);
				}
			}
			foreach(Routine routine in m_routines.ToArray()){
				if(!routine.done && !routine.atEndOfFrame && m_frame >= routine.wakeFrame && time + 0.0001f >= routine.wakeTime && IsRunning(routine.owner)){
					if(routine.request != null){
						routine.request.Wait();
					}
					Step(routine);
				}
			}

			controls = new List<GuiControl>();
			// OnGUI runs once per frame here, unlike Unity, which calls it for layout, repaint and
			// each input event.
			ForEachRunning(a_behaviour => {
				GUI.changed = false;
				SendMessage(a_behaviour, "OnGUI");
			});

			foreach(Routine routine in m_routines.ToArray()){
				if(!routine.done && routine.atEndOfFrame && IsRunning(routine.owner)){
					Step(routine);
				}
			}

			DestroyPending();
			m_routines.RemoveAll(a_routine => a_routine.done || a_routine.owner.destroyed);
			m_invocations.RemoveAll(a_invocation => a_invocation.owner.destroyed);
			m_tap = null;
			m_frame++;
		}

		/// <summary>
		/// Empties the scene and resets time, input and screen, ready for a new scene.
		/// </summary>
		public static void Clear(){
			foreach(GameObject gameObject in m_objects){
				gameObject.destroyed = true;
				gameObject.components.ForEach(a_component => a_component.destroyed = true);
			}
			m_objects.Clear();
			m_behaviours.Clear();
			m_toAwake.Clear();
			m_toStart.Clear();
			m_started.Clear();
			m_cameras.Clear();
			m_routines.Clear();
			m_invocations.Clear();
			m_toDestroy.Clear();
			controls = new List<GuiControl>();
			m_frame = 0;
			m_tap = m_nextTap = null;
			// Fixed values, a device lying flat and a 320 by 480 screen, where Unity reads the
			// real device.
			Input.acceleration = new Vector3(0, 0, -1);
			Screen.width = 320;
			Screen.height = 480;
		}

		/// <summary>
		/// The GUITexts on active objects that show some text, in the order their objects were made.
		/// </summary>
		public static List<GUIText> VisibleTexts(){
			List<GUIText> texts = new List<GUIText>();
			foreach(GameObject gameObject in m_objects){
				GUIText text = gameObject.GetComponent<GUIText>();
				if(gameObject.active && text != null && text.enabled && !string.IsNullOrEmpty(text.text)){
					texts.Add(text);
				}
			}
			return texts;
		}

		internal static void Add(GameObject a_gameObject){
			m_objects.Add(a_gameObject);
		}

		internal static void Add(Component a_component){
			if(a_component is Camera){
				m_cameras.Add((Camera)a_component);
			}
			if(a_component is MonoBehaviour){
				m_behaviours.Add((MonoBehaviour)a_component);
				m_toAwake.Add((MonoBehaviour)a_component);
			}
		}

		internal static GameObject Find(string a_name){
			return m_objects.Find(a_gameObject => a_gameObject.active && a_gameObject.name == a_name);
		}

		internal static Type FindType(string a_className){
			foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()){
				foreach(Type type in assembly.GetTypes()){
					if(type.Name == a_className && typeof(Component).IsAssignableFrom(type)){
						return type;
					}
				}
			}
			throw new ArgumentException("no component class named " + a_className);
		}

		internal static void Destroy(Object a_object){
			m_toDestroy.Add(a_object);
		}

		/// <summary>
		/// The control hit by this frame's tap takes it, so one tap presses one control.
		/// </summary>
		internal static Vector2? Hit(Rect a_rect){
			Vector2? point = m_guiTap;
			if(point.HasValue && a_rect.Contains(point.Value)){
				m_guiTap = null;
				return point;
			}
			return null;
		}

		internal static void StartCoroutine(MonoBehaviour a_owner, string a_name){
			Routine routine = new Routine();
			routine.owner = a_owner;
			routine.name = a_name;
			routine.body = (IEnumerator)Call(a_owner, FindMethod(a_owner.GetType(), a_name));
			m_routines.Add(routine);
			Step(routine);
		}

		internal static void StopCoroutines(MonoBehaviour a_owner, string a_name){
			foreach(Routine routine in m_routines){
				if(routine.owner == a_owner && (a_name == null || routine.name == a_name)){
					routine.done = true;
				}
			}
		}

		internal static void Invoke(MonoBehaviour a_owner, string a_name, float a_delay){
			Invocation invocation = new Invocation();
			invocation.owner = a_owner;
			invocation.name = a_name;
			invocation.time = time + a_delay;
			m_invocations.Add(invocation);
		}

		internal static void CancelInvoke(MonoBehaviour a_owner){
			m_invocations.RemoveAll(a_invocation => a_invocation.owner == a_owner);
		}

		private static void Step(Routine a_routine){
			if(!a_routine.body.MoveNext()){
				a_routine.done = true;
			}
			if(a_routine.done){
				return;
			}
			object instruction = a_routine.body.Current;
			a_routine.wakeFrame = m_frame + 1;
			a_routine.wakeTime = 0;
			a_routine.atEndOfFrame = instruction is WaitForEndOfFrame;
			a_routine.request = instruction as WWW;
			if(instruction is WaitForSeconds){
				a_routine.wakeTime = time + ((WaitForSeconds)instruction).seconds;
			}else if(a_routine.request != null){
				// Resumes in this frame's pass once the response has arrived or failed.
				a_routine.wakeFrame = m_frame;
			}
		}

		private static void DestroyPending(){
			List<Object> pending = new List<Object>(m_toDestroy);
			m_toDestroy.Clear();
			foreach(Object target in pending){
				GameObject gameObject = target as GameObject;
				if(gameObject is not null){
					m_objects.Remove(gameObject);
					gameObject.components.ForEach(a_component => a_component.destroyed = true);
				}else if(target is Component){
					((Component)target).gameObject.components.Remove((Component)target);
				}
				target.destroyed = true;
			}
			m_behaviours.RemoveAll(a_behaviour => a_behaviour.destroyed);
			m_cameras.RemoveAll(a_camera => a_camera.destroyed);
		}

		private static bool IsRunning(MonoBehaviour a_behaviour){
			return !a_behaviour.destroyed && a_behaviour.enabled && a_behaviour.gameObject.active;
		}

		private static void ForEachRunning(Action<MonoBehaviour> a_action){
			foreach(MonoBehaviour behaviour in m_behaviours.ToArray()){
				if(m_started.Contains(behaviour) && IsRunning(behaviour)){
					a_action(behaviour);
				}
			}
		}

		/// <summary>
		/// Messages are found by name on the class and its base classes, public or private.
		/// </summary>
		private static MethodInfo FindMethod(Type a_type, string a_name){
			string key = a_type.FullName + "." + a_name;
			MethodInfo method;
			if(!m_methods.TryGetValue(key, out method)){
				for(Type type = a_type; type != null && method == null; type = type.BaseType){
					method = type.GetMethod(a_name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				}
				m_methods[key] = method;
			}
			return method;
		}

		private static void SendMessage(MonoBehaviour a_behaviour, string a_name, params object[] a_arguments){
			MethodInfo method = FindMethod(a_behaviour.GetType(), a_name);
			if(method != null){
				Call(a_behaviour, method, a_arguments);
			}
		}

		private static object Call(MonoBehaviour a_behaviour, MethodInfo a_method, params object[] a_arguments){
			try{
				// An exception in a script message leaves RunFrame with its original stack, unlike
				// Unity, which logs it and keeps running the other scripts and later frames.
				return a_method.Invoke(a_behaviour, a_method.GetParameters().Length == 0 ? null : a_arguments);
			}catch(TargetInvocationException e){
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}
	}
}
