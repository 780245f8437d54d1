using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Launches the example's scene as a fresh install would start, and drives it with taps and waits.
/// </summary>
public static class Harness {
	public const string NO_NEWS = "http://127.0.0.1:1/message.php";

	public static GameManager Launch(string a_newsUrl = NO_NEWS){
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.seed = 7;
		return Relaunch(a_newsUrl);
	}

	/// <summary>
	/// Launches the scene again as a new process would, keeping what the game saved.
	/// </summary>
	public static GameManager Relaunch(string a_newsUrl = NO_NEWS){
		// A new process starts these statics afresh, and reads the saved file again.
		typeof(PlayerPrefs).GetField("m_values", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		GameManager.hasShownControls = false;
		GameManager.musicEnabled = true;
		GameManager.soundEnabled = true;
		GameManager game = Scene.Build(a_newsUrl);
		Engine.RunFrame();
		return game;
	}

	public static GuiControl Control(string a_text){
		return Engine.controls.Find(a_control => a_control.text == a_text);
	}

	/// <summary>
	/// Taps the control drawn with that text, then runs one more frame so the next screen is drawn.
	/// </summary>
	public static void Press(string a_text){
		GuiControl control = Control(a_text);
		Assert.True(control != null, "no control \"" + a_text + "\" on the screen");
		Engine.Tap(control.rect.x + control.rect.width * 0.5f, control.rect.y + control.rect.height * 0.5f);
		Engine.RunFrame();
		Engine.RunFrame();
	}

	public static void Tap(){
		Engine.Tap(160, 240);
		Engine.RunFrame();
	}

	/// <summary>
	/// From the title: play, the controls' ok, the shake, until the run has begun.
	/// </summary>
	public static void StartRun(GameManager a_game){
		Press("play");
		if(a_game.state == GameManager.State.controls){
			Press("ok");
		}
		RunUntil(() => a_game.state == GameManager.State.game, 1);
	}

	/// <summary>
	/// A run on paper with no tears and no spawned obstacles, so only what a test places can end it.
	/// </summary>
	public static Player StartSafeRun(GameManager a_game){
		StartRun(a_game);
		SpritePaper.frequencyGap = 2;
		a_game.GetComponent<ObstacleManager>().canSpawn = false;
		return a_game.spritePoo;
	}

	/// <summary>
	/// Places the obstacle at x, at the bottom of the screen, as the game's own Place does: the seed
	/// picks its type, and a range of its own width leaves no room to move it sideways.
	/// </summary>
	public static SpriteObstacle Place(SpriteObstacle a_obstacle, SpriteObstacle.Type a_type, float a_x){
		int seed = 0;
		for(UnityEngine.Random.seed = seed; UnityEngine.Random.RandomRange(0, 9) != (int)a_type; UnityEngine.Random.seed = ++seed){
		}
		UnityEngine.Random.seed = seed;
		a_obstacle.Place(a_x, 0);
		UnityEngine.Random.seed = seed;
		a_obstacle.Place(a_x, a_obstacle.realWidth);
		a_obstacle.isAlive = true;
		return a_obstacle;
	}

	public static SpriteObstacle Place(GameManager a_game, int a_index, SpriteObstacle.Type a_type){
		return Place(a_game.GetComponent<ObstacleManager>().spriteObstacles[a_index], a_type, a_game.spritePoo.transform.position.x);
	}

	/// <summary>
	/// The string that the sprites show, read back through the font.
	/// </summary>
	public static string Digits(SpriteManager a_sprites, PixelFont a_font){
		StringBuilder digits = new StringBuilder();
		foreach(Sprite sprite in a_sprites.sprites){
			foreach(DictionaryEntry entry in a_font.hashTable){
				Vector2 uv = a_sprites.PixelCoordToUVCoord((Vector2)entry.Value);
				if(uv.x == sprite.lowerLeftUV.x && uv.y == sprite.lowerLeftUV.y){
					digits.Append(entry.Key);
				}
			}
		}
		return digits.ToString();
	}

	/// <summary>
	/// Runs frames until the condition holds, failing after the given seconds of game time.
	/// </summary>
	public static void RunUntil(Func<bool> a_condition, float a_seconds){
		for(int frame = 0; !a_condition(); frame++){
			Assert.True(frame < a_seconds * Engine.FRAMES_PER_SECOND, "not reached within " + a_seconds + " s");
			Engine.RunFrame();
		}
	}

	/// <summary>
	/// What the engine and the plug-ins print while the action runs.
	/// </summary>
	public static string Output(Action a_action){
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try{
			a_action();
		}finally{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	public static T Field<T>(object a_owner, string a_name){
		return (T)a_owner.GetType().GetField(a_name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(a_owner);
	}
}
