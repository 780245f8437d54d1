/*
 * Tests that launch the scene through Harness, then build fresh game objects or run frames and
 * assert on the positions and types that result. Paper and Recycle drive a standalone PaperManager
 * by hand. The other tests drive a run with Engine and read private arrays through Harness.Field.
 * The first test sets the static GameData.PLAYER_DEAD, and what comes after depends on that value.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on, driven through the game's own classes in the launched scene.
/// </summary>
public class RuleTests {

	/// <summary>
	/// Builds a standalone PaperManager from the scene's prefab. The prefab is assigned before Init
	/// is called.
	/// </summary>
	private static PaperManager Paper(GameManager a_game){
		PaperManager paper = new GameObject("paper").AddComponent<PaperManager>();
		paper.spritePaperPrefab = a_game.spritePaperPrefab;
		paper.Init();
		return paper;
	}

	/// <summary>
	/// The types the strips take as they are recycled, in order.
	/// </summary>
	private static List<SpritePaper.Type> Recycle(PaperManager a_paper, int a_frames){
		List<SpritePaper.Type> types = new List<SpritePaper.Type>();
		for(int frame = 0; frame < a_frames; frame++){
			// Records each strip's z before the update. A strip whose z then drops is counted as
			// recycled, and its type after the update is recorded.
			float[] before = System.Array.ConvertAll(a_paper.spritePaperArray, a_strip => a_strip.transform.position.z);
			a_paper.HandleUpdate(new Vector3(0, 0, 2.5f));
			for(int i = 0; i < before.Length; i++){
				// Strips recycled in the same frame are added in array index order.
				if(a_paper.spritePaperArray[i].transform.position.z < before[i]){
					types.Add(a_paper.spritePaperArray[i].type);
				}
			}
		}
		return types;
	}

	[Fact]
	public void ThePaperTearsIntoGapsOfAtMostGapMaxPlusOneAndOnlyTearsAfterDeath(){
		Harness.Launch();
		GameData.PLAYER_DEAD = false;
		List<SpritePaper.Type> types = Recycle(Paper(GameManager.instance), 3000);

		Assert.Contains(SpritePaper.Type.gap, types);
		int gaps = 0;
		// Starts at 1 because every rule compares a type with the one before it, so types[0] only
		// serves as a predecessor.
		for(int i = 1; i < types.Count; i++){
			if(types[i - 1] == SpritePaper.Type.tearTop){
				Assert.Equal(SpritePaper.Type.gap, types[i]);
			}
			// Counts consecutive gaps and resets on any other type. For example, gap, gap,
			// tearBottom gives 1, 2, 0.
			gaps = types[i] == SpritePaper.Type.gap ? gaps + 1 : 0;
			Assert.True(gaps <= SpritePaper.gapMax + 1);
			// A run of gaps may only end with tearBottom, just as a tearTop must open one.
			if(types[i - 1] == SpritePaper.Type.gap && types[i] != SpritePaper.Type.gap){
				Assert.Equal(SpritePaper.Type.tearBottom, types[i]);
			}
		}

		GameData.PLAYER_DEAD = true;
		types = Recycle(PaperManager.instance, 600);
		// After death no strip may come back whole. The final index also requires at least one
		// recycled strip.
		Assert.All(types, a_type => Assert.True(a_type == SpritePaper.Type.tearTop || a_type == SpritePaper.Type.gap));
		Assert.Equal(SpritePaper.Type.gap, types[types.Count - 1]);
	}

	[Fact]
	public void ThePaperDriftsWithinItsRangeAndNarrowsToTheMinimumWidth(){
		Harness.Launch();
		PaperManager paper = Paper(GameManager.instance);
		// World units per unit of WIDTH_MAX. For example, bounds 120 wide and WIDTH_MAX 60 give 2.
		float scale = (paper.spritePaperArray[0].bounds[1] - paper.spritePaperArray[0].bounds[0]) / GameData.WIDTH_MAX;
		Vector4 edges = new Vector4();

		for(int i = 0; i < 2000; i++){
			Vector4 last = edges;
			edges = paper.Vertices();
			if(i > 0){
				// Consecutive Vertices calls share an edge: the last two components of one call
				// become the first two of the next.
				Assert.Equal(last[2], edges[0]);
				Assert.Equal(last[3], edges[1]);
			}
			// Once the strip is narrower than the range (after 44 calls); the turn is decided before
			// the last 1.5 step of drift.
			if(i > 44){
				Assert.InRange(edges[2], -66 - 1.5f, 66);
				Assert.InRange(edges[3], -66, 66 + 1.5f);
			}
		}
		// After 2000 calls the width has settled at WIDTH_MIN, compared to 3 decimal places.
		Assert.Equal(GameData.WIDTH_MIN * scale, edges[3] - edges[2], 3);
	}

	[Fact]
	public void APixelStringGrowsAlongTheLineAndShrinksFromTheEnd(){
		GameManager game = Harness.Launch();
		SpriteManager sprites = new GameObject("sprites").AddComponent<SpriteManager>();
		sprites.material = game.hud.spriteManager.material;
		PixelFont font = new PixelFont("Lemon", 24, 28, "0123456789", 10, 0, 0, 749, 121);
		PixelString text = new PixelString("0000000", font, new Vector3(0, 0, 0), 12, 14, sprites, game.hud.pixelCamera);

		// Eight characters, one more than the string started with, so the text must grow.
		text.SetString("12345678");
		Assert.Equal("12345678", Harness.Digits(sprites, font));
		for(int i = 0; i < 8; i++){
			// Sprite i sits at 12 * (i + 1), one advance per character.
			Assert.Equal(12 * (i + 1), sprites.sprites[i].client.transform.position.x);
		}
		text.SetString("42");
		Assert.Equal("42", Harness.Digits(sprites, font));
		text.SetString("9001");
		Assert.Equal("9001", Harness.Digits(sprites, font));
		// The fourth character of the longer string is back at 12 * 4 = 48, so the line restarts
		// from its origin after shrinking.
		Assert.Equal(48, sprites.sprites[3].client.transform.position.x);
	}

	[Fact]
	public void AnObstacleHitsWithinItsRadiusAndAWideHoleAlongThreeCircles(){
		GameManager game = Harness.Launch();
		SpriteObstacle obstacle = ((GameObject)Object.Instantiate(game.spriteObstaclePrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteObstacle>();
		Vector3 at = new Vector3(0, 0, GameData.MIN_POSITION.z);

		// Radius 7 hits where the squared distance, 3 of it height, is under 7 * 19.
		Harness.Place(obstacle, SpriteObstacle.Type.Hole3, 0);
		Assert.True(obstacle.CheckCollision(at + new Vector3(11, 0, 0)));
		Assert.False(obstacle.CheckCollision(at + new Vector3(11.3f, 0, 0)));
		// A dead obstacle misses even at its centre.
		obstacle.isAlive = false;
		Assert.False(obstacle.CheckCollision(at));

		Harness.Place(obstacle, SpriteObstacle.Type.Hole1, 0);
		Assert.True(obstacle.CheckCollision(at + new Vector3(-16, 0, 0)));
		Assert.False(obstacle.CheckCollision(at + new Vector3(17, 0, 0)));
		Harness.Place(obstacle, SpriteObstacle.Type.Hole2, 0);
		// Hole2 reaches 21 along x but misses 11 along z, so it is wide only sideways.
		Assert.True(obstacle.CheckCollision(at + new Vector3(21, 0, 0)));
		Assert.False(obstacle.CheckCollision(at + new Vector3(0, 0, 11)));
	}

	[Fact]
	public void TheTrailDropsPiecesUnderThePlayerThatRetirePastTheTop(){
		GameManager game = Harness.Launch();
		Player player = Harness.StartSafeRun(game);
		Harness.RunUntil(() => player.transform.position.z <= GameData.BOUNDS_PLAYER.z, 2);
		// One extra frame after the player reaches its bound, so the trail has caught up.
		Engine.Run(1);

		// Keeps only the live pieces in the manager's private pool.
		SpriteTrail[] alive = System.Array.FindAll(Harness.Field<SpriteTrail[]>(game.GetComponent<TrailManager>(), "m_spriteTrails"), a_piece => a_piece.isAlive);
		// A piece every two frames, 5 units apart, alive over the 60 units up to the top.
		Assert.InRange(alive.Length, 10, 14);
		Assert.All(alive, a_piece => {
			Assert.Equal(GameData.HEIGHT_TRAIL, a_piece.transform.position.y);
			Assert.Equal(player.transform.position.x, a_piece.transform.position.x);
			Assert.InRange(a_piece.transform.position.z, GameData.BOUNDS_PLAYER.z, GameData.MAX_POSITION.z);
		});
		// The newest piece must lie within 6 units above the player's bound.
		Assert.Contains(alive, a_piece => a_piece.transform.position.z < GameData.BOUNDS_PLAYER.z + 6);
	}

	[Fact]
	public void TheLinedBackgroundKeepsCoveringTheScreenAsItScrolls(){
		GameManager game = Harness.Launch();
		Harness.StartSafeRun(game);
		Background[] lines = Harness.Field<Background[]>(game.GetComponent<BackgroundManager>(), "m_lines");

		for(int frame = 0; frame < 300; frame++){
			Engine.RunFrame();
			float first = lines[0].transform.position.z;
			float second = lines[1].transform.position.z;
			// Each piece is one screen (240 units) high: the upper one's centre must stay in 0..240.
			Assert.Equal(240, System.Math.Abs(first - second), 2);
			Assert.InRange(System.Math.Max(first, second), 0, 240);
			// Scrolling moves the lines only in z, and their height stays fixed.
			Assert.Equal(GameData.HEIGHT_LINES, lines[0].transform.position.y);
		}
	}
}
