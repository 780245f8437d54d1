/*
 * Shared static settings for the game: tuning values, draw heights, world limits and a little
 * runtime state. GameManager reads and writes these statics. It writes PLAYER_NAME, PLAYER_DEAD
 * and both BOUNDS fields, and its SpeedUp coroutine lowers TRAIL_DELAY.
 */
using UnityEngine;

public class GameData : MonoBehaviour{
	
	public const string SPRITE_POO = "SpritePoo";
	public const string SPRITE_POO_TRAIL = "SpritePooTrail";
	public const string SPRITE_ENEMY = "SpriteEnemy";
	
	/// <summary>
	/// Set once, when the class statics first initialize, as the ratio of the screen to a 320x480
	/// layout; a 640x960 screen gives 2 on both axes.
	/// </summary>
	public static float RESOLUTION_SCALE_X = Screen.width / 320f;
	public static float RESOLUTION_SCALE_Y = Screen.height / 480f;
	/// <summary>
	/// GameManager adds velocity times this to the score each game frame; at the starting velocity
	/// of 2.5 that is about 0.0184 per frame.
	/// </summary>
	public const float SCALE = 0.007375f;
	
	public static bool isHD = false;
	public static float OFFSET = 0;
	
	/// <summary>
	/// SpeedUp lowers this by TRAIL_DELAY_RATE only while it is above TRAIL_DELAY_MIN.
	/// </summary>
	public static float TRAIL_DELAY = 0.03f;
	public static float TRAIL_DELAY_RATE = 0.01f;
	public static float TRAIL_DELAY_MIN = 0.03f;
	
	public static float WIDTH_MAX = 275f;
	public static float WIDTH_MIN = 190f;
	public static float WIDTH_RATE = 0.25f;
	
	public static Vector3 PLAYER_OFFSCREEN = new Vector3(0,0,250);	
	
	public static Vector3 MIN_POSITION = new Vector3(-58,0,-120);
	public static Vector3 MAX_POSITION = new Vector3(58,0,120);
	
	public static Vector3 BOUNDS_PLAYER = new Vector3(0,0,60);
	public static Vector3 BOUNDS_PLAYER_COLLIDE = new Vector3(0,0,60);
	
	/// <summary>
	/// Heights are ordered from highest to lowest, from the butt at 50 down to the lines at 0.
	/// </summary>
	public const float HEIGHT_RAINBOW = 10f;
	public const float HEIGHT_BUTT = 50f;
	public const float HEIGHT_PLAYER = 9f;
	public const float HEIGHT_WINGS = 8f;
	public const float HEIGHT_SHADOW = 5f;
	public const float HEIGHT_POWERUP = 4f;
	public const float HEIGHT_OBSTACLES = 3f;
	public const float HEIGHT_TRAIL = 2f;
	public const float HEIGHT_PAPER = 1f;	
	public const float HEIGHT_LINES = 0f;	
	
	public const float POO_RADIUS = 19;
	
	public static bool PLAYER_DEAD = false;
	public static string PLAYER_NAME = string.Empty;
	public static string DEFAULT_NAME = "Your Name";
	
	/// <summary>
	/// StartGame fills both from the main camera's screen corners and sets y to 0.
	/// </summary>
	public static Vector3 BOUNDS_TOP_LEFT;
	public static Vector3 BOUNDS_BOTTOM_RIGHT;
	
}
