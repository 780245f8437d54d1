/*
 * Assembles the game's scene in code and turns its current state into text. Build resets the
 * engine, then makes each object the GameManager uses and fills in its fields. Sprites that belong
 * on screen at once are created active, and sprites that are only templates to copy are created
 * inactive, since the engine wakes only behaviours on active objects. Look reports what the last
 * frame drew, so its control list stays empty until a frame has run after Build.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Builds the scene that Unity would load, with the inspector's fields set, and reads the screen
/// back. Materials, textures and clips are blank placeholders.
/// </summary>
public static class Scene {

	/// <summary>
	/// Clearing first marks every object of an earlier Build destroyed and restarts time at frame
	/// zero.
	/// </summary>
	public static GameManager Build(string a_newsUrl){
		Engine.Clear();
		// All game sprites share the 1024 square atlas and the scenery uses its own 512 square
		// texture; SpriteManager divides pixel positions by these sizes to get UVs.
		Material atlas = Material("atlasMaterial", 1024, 1024);
		Material background = Material("background", 512, 512);

		Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
		camera.orthographicSize = 120;
		camera.transform.position = new Vector3(0, 100, 0);

		Hud hud = new GameObject("Hud").AddComponent<Hud>();
		hud.pixelCamera = new GameObject("PixelCamera").AddComponent<Camera>();
		hud.spriteManager = new GameObject("HudSprites").AddComponent<SpriteManager>();
		hud.spriteManager.material = atlas;

		GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
		game.hud = hud;
		// Without an argument, messageUrl keeps the value GameManager already has.
		if(a_newsUrl != null){
			game.messageUrl = a_newsUrl;
		}
		game.music = new GameObject("music").AddComponent<AudioSource>();
		game.effects = new GameObject("effects").AddComponent<AudioSource>();
		game.voice = new GameObject("voice").AddComponent<AudioSource>();
		game.music.clip = Clip("music");
		// One named clip per Sounds name, in the order of the enum's values, so the array lines up
		// with the enum.
		string[] sounds = Enum.GetNames(typeof(GameManager.Sounds));
		game.sounds = Array.ConvertAll(sounds, Clip);

		game.guiStyle = new GUIStyle();
		game.inputStyle = new GUIStyle();
		game.labelStyle = new GUIStyle();
		game.homeStyle = new GUIStyle();
		game.toggleStyle = new GUIStyle();
		game.toggleStyle.fixedWidth = 64;
		game.toggleStyle.fixedHeight = 64;
		game.guiStyleSelected = new GUIStyle();
		game.textLabelStyle = new GUIStyle();
		game.textLabelStyle2 = new GUIStyle();

		// Of the texts and groups, only the news text and the title group start active.
		game.guiNews = Text("guiNews", true);
		game.guiGameOver = Text("guiGameOver", false);
		game.guiGameOverTotals = Text("guiGameOverTotals", false);
		game.guiSensitivity = Text("guiSensitivity", false);
		game.spritesTitle = new GameObject[] { Group("title", true) };
		game.spritesControls = new GameObject[] { Group("controls", false) };
		game.spritesOptions = new GameObject[] { Group("options", false) };
		game.spritesShake = new GameObject[] { Group("shake", false) };
		game.spritesGameOver = new GameObject[] { Group("gameOver", false), game.guiGameOver.gameObject, game.guiGameOverTotals.gameObject };

		game.spriteBum = Sprite<SpriteBum>("butt", atlas, true);
		game.spritePoo = new GameObject("player").AddComponent<Player>();
		game.spritePoo.spritePoo = Sprite<SpritePoo>("poo", atlas, true);
		game.spritePoo.spriteWings = Sprite<SpriteWings>("wings", atlas, true);
		game.spritePoo.spriteShadow = Sprite<SpriteShadow>("shadow", atlas, true);

		// These four stay inactive, so the engine never wakes them; they serve only as templates
		// for copies.
		game.spriteTrailPrefab = Sprite<SpriteTrail>("spriteTrail", atlas, false).gameObject;
		game.spriteObstaclePrefab = Sprite<SpriteObstacle>("spriteObstacle", atlas, false).gameObject;
		game.spritePaperPrefab = Sprite<SpritePaper>("spritePaper", atlas, false).gameObject;
		game.spriteSceneryPrefab = Sprite<Background>("scenery", background, false).gameObject;
		return game;
	}

	/// <summary>
	/// The screen as lines: the state, each control drawn in the last frame, each visible GUIText
	/// and the score.
	/// </summary>
	public static List<string> Look(){
		List<string> lines = new List<string>();
		lines.Add("state: " + GameManager.instance.state);
		foreach(GuiControl control in Engine.controls){
			// For example, a button "Play" at 10, 20 sized 100 by 40 prints as button "Play" 10 20
			// 100 40, with a value appended only when the control has one.
			lines.Add(string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\" {2:0.#} {3:0.#} {4:0.#} {5:0.#}{6}", control.kind, control.text,
				control.rect.x, control.rect.y, control.rect.width, control.rect.height, control.value == null ? string.Empty : " " + control.value));
		}
		foreach(GUIText text in Engine.VisibleTexts()){
			// Trailing newlines are dropped and inner ones become " / ", so "GAME OVER\nScore 3\n"
			// prints as GAME OVER / Score 3.
			lines.Add("text " + text.name + ": " + text.text.TrimEnd('\n').Replace("\n", " / "));
		}
		// Two decimals in the invariant culture, so a score of 3 prints as 3.00.
		lines.Add("score: " + GameManager.instance.score.ToString("0.00", CultureInfo.InvariantCulture));
		return lines;
	}

	private static Material Material(string a_name, int a_width, int a_height){
		Material material = new Material();
		material.name = a_name;
		material.mainTexture = new Texture2D(a_width, a_height);
		return material;
	}

	private static AudioClip Clip(string a_name){
		AudioClip clip = new AudioClip();
		clip.name = a_name;
		return clip;
	}

	/// <summary>
	/// The flag goes on the GameObject, not the GUIText, and the GameObject's flag is what
	/// VisibleTexts checks.
	/// </summary>
	private static GUIText Text(string a_name, bool a_active){
		GUIText text = new GameObject(a_name).AddComponent<GUIText>();
		text.gameObject.active = a_active;
		return text;
	}

	private static GameObject Group(string a_name, bool a_active){
		GameObject group = new GameObject(a_name);
		group.active = a_active;
		return group;
	}

	/// <summary>
	/// A quad with its material and the sprite script; an inactive one is a prefab.
	/// </summary>
	private static T Sprite<T>(string a_name, Material a_material, bool a_active) where T : Component {
		// The filter and renderer are added before T, and the active flag is set before T is
		// added, so an inactive sprite's script stays unwoken while its object is inactive.
		GameObject sprite = new GameObject(a_name);
		sprite.AddComponent<MeshFilter>();
		sprite.AddComponent<MeshRenderer>().sharedMaterial = a_material;
		sprite.active = a_active;
		return sprite.AddComponent<T>();
	}
}
