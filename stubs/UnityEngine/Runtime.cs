// Stand-in of the Unity engine for running the game here: time, input, GUI, audio, saved preferences, web requests and the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {

	public static class Time {
		/// <summary>
		/// Game time at a fixed 60 frames a second, never the wall clock.
		/// </summary>
		public static float time {
			get { return Engine.time; }
		}
	}

	public static class Debug {
		public static void Log(object a_message){
			Console.WriteLine(a_message);
		}
	}

	public static class Input {
		public static Vector3 acceleration = new Vector3(0, 0, -1);

		/// <summary>
		/// A tap lasts one frame.
		/// </summary>
		public static int touchCount {
			get { return Engine.tap.HasValue ? 1 : 0; }
		}

		public static bool GetMouseButtonDown(int a_button){
			return a_button == 0 && Engine.tap.HasValue;
		}
	}

	/// <summary>
	/// Immediate-mode controls: a tap inside a control's rect (origin top-left) works it, and each
	/// control drawn is kept for the host to read.
	/// </summary>
	public static class GUI {
		public static bool changed;

		public static bool Button(Rect a_rect, string a_text, GUIStyle a_style){
			bool pressed = Engine.Hit(a_rect).HasValue;
			Draw("button", a_text, a_rect, null);
			return pressed;
		}

		public static bool Toggle(Rect a_rect, bool a_value, string a_text, GUIStyle a_style){
			if(Engine.Hit(a_rect).HasValue){
				a_value = !a_value;
				changed = true;
			}
			Draw("toggle", a_text, a_rect, a_value ? "on" : "off");
			return a_value;
		}

		public static float HorizontalSlider(Rect a_rect, float a_value, float a_leftValue, float a_rightValue){
			Vector2? point = Engine.Hit(a_rect);
			if(point.HasValue){
				a_value = a_leftValue + (point.Value.x - a_rect.x) / a_rect.width * (a_rightValue - a_leftValue);
				changed = true;
			}
			Draw("slider", string.Empty, a_rect, a_value.ToString("0.00", CultureInfo.InvariantCulture));
			return a_value;
		}

		public static void Label(Rect a_rect, string a_text, GUIStyle a_style){
			Draw("label", a_text, a_rect, null);
		}

		private static void Draw(string a_kind, string a_text, Rect a_rect, string a_value){
			GuiControl control = new GuiControl();
			control.kind = a_kind;
			control.text = a_text;
			control.rect = a_rect;
			control.value = a_value;
			Engine.controls.Add(control);
		}
	}

	public class GUIStyle {
		public float fixedWidth;
		public float fixedHeight;
		public Font font;
		public Vector2 contentOffset;
	}

	public class GUIText : Behaviour {
		public string text { get; set; } = string.Empty;
		public Font font { get; set; }
	}

	public class AudioClip : Object {
	}

	/// <summary>
	/// Plays nothing; Play and Pause print one line each.
	/// </summary>
	public class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool isPlaying { get; private set; }

		public void Play(){
			isPlaying = true;
			Console.WriteLine("audio: " + name + " plays " + (clip == null ? "nothing" : clip.name));
		}

		public void Pause(){
			isPlaying = false;
			Console.WriteLine("audio: " + name + " pauses " + (clip == null ? "nothing" : clip.name));
		}
	}

	/// <summary>
	/// Written through to PlayerPrefs.txt in the working directory, one line a key: the key, a tab, the value.
	/// </summary>
	public static class PlayerPrefs {
		private const string FILE = "PlayerPrefs.txt";
		private static Dictionary<string, string> m_values;

		public static int GetInt(string a_key){
			string value = Get(a_key);
			return value == null ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string a_key){
			string value = Get(a_key);
			return value == null ? 0 : float.Parse(value, CultureInfo.InvariantCulture);
		}

		public static string GetString(string a_key){
			return Get(a_key) ?? string.Empty;
		}

		public static void SetInt(string a_key, int a_value){
			Set(a_key, a_value.ToString(CultureInfo.InvariantCulture));
		}

		public static void SetFloat(string a_key, float a_value){
			Set(a_key, a_value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void DeleteAll(){
			Values().Clear();
			Save();
		}

		private static Dictionary<string, string> Values(){
			if(m_values == null){
				m_values = new Dictionary<string, string>();
				if(File.Exists(FILE)){
					foreach(string line in File.ReadAllLines(FILE)){
						string[] parts = line.Split('\t', 2);
						if(parts.Length == 2){
							m_values[parts[0]] = parts[1];
						}
					}
				}
			}
			return m_values;
		}

		private static string Get(string a_key){
			string value;
			return Values().TryGetValue(a_key, out value) ? value : null;
		}

		private static void Set(string a_key, string a_value){
			Values()[a_key] = a_value;
			Save();
		}

		private static void Save(){
			List<string> lines = new List<string>();
			foreach(KeyValuePair<string, string> pair in Values()){
				lines.Add(pair.Key + "\t" + pair.Value);
			}
			File.WriteAllLines(FILE, lines);
		}
	}

	/// <summary>
	/// A real HTTP GET; a coroutine that yields it resumes once the response has arrived or failed.
	/// </summary>
	public class WWW {
		private static readonly HttpClient m_client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };
		private readonly Task m_request;

		public string error { get; private set; }
		public string data { get; private set; }

		public WWW(string a_url){
			m_request = Fetch(a_url);
		}

		internal void Wait(){
			m_request.Wait();
		}

		private async Task Fetch(string a_url){
			try{
				HttpResponseMessage response = await m_client.GetAsync(a_url);
				if(response.IsSuccessStatusCode){
					data = await response.Content.ReadAsStringAsync();
				}else{
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}catch(Exception e){
				error = e.Message;
			}
		}
	}
}
