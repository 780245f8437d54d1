using System;
using System.Collections;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// One short test a job, run from the start as a player would.
/// </summary>
public class JobTests {

	/// <summary>
	/// Launch already runs one frame, so the title's controls are drawn and can be found by their
	/// text without stepping the engine here.
	/// </summary>
	[Fact]
	public void LaunchShowsTheTitleWithTheMusicPlaying(){
		GameManager game = Harness.Launch();

		Assert.Equal(GameManager.State.title, game.state);
		Assert.NotNull(Harness.Control("play"));
		Assert.NotNull(Harness.Control("options"));
		Assert.True(game.music.isPlaying);
	}

	[Fact]
	public void ARunGoesFromControlsThroughTheShakeAndCountsTheDistance(){
		GameManager game = Harness.Launch();

		// Press runs two frames after the tap, so the controls screen is already drawn when "ok"
		// is looked up below.
		Harness.Press("play");
		Assert.Equal(GameManager.State.controls, game.state);
		Assert.NotNull(Harness.Control("ok"));
		Harness.Press("ok");
		// Either state is accepted because the two frames after the press may or may not be enough
		// to finish the shake.
		Assert.True(game.state == GameManager.State.shake || game.state == GameManager.State.game);
		Harness.RunUntil(() => game.state == GameManager.State.game, 1);
		// Runs three seconds of game time at the engine's fixed frame rate.
		Engine.Run(3);

		Assert.Equal(GameManager.State.game, game.state);
		Assert.True(game.score > 3);
		// The HUD must show the score with seven zero-padded digits; for example, a score of 4.2
		// must read back as "0000004". Digits reads the digits back by matching each sprite's
		// lower-left UV with a glyph of the HUD's private font.
		Assert.Equal(game.score.ToString("0000000"), Harness.Digits(game.hud.spriteManager, Harness.Field<PixelFont>(game.hud, "m_font")));
	}

	[Fact]
	public void ARunWithNoTapsEndsInTheGameOverScreenThatKeepsTheBestAndTheTotal(){
		GameManager game = Harness.Launch();
		Harness.StartRun(game);

		// Output only captures console lines while the run goes on, so the whistle line must come
		// from the game over itself.
		string output = Harness.Output(() => Harness.RunUntil(() => game.state == GameManager.State.gameOver, 60));

		Assert.Contains("audio: effects plays whistle", output);
		float first = Inches(game.guiGameOver.text, "DISTANCE");
		Assert.True(first > 0);
		// The preferences were wiped by Launch, so the first run is both the best ever and a new
		// record.
		Assert.StartsWith("BEST EVER " + first.ToString("0.00") + " INCHES\nNEW RECORD!", game.guiGameOverTotals.text);
		Assert.Equal(first, Inches(game.guiGameOverTotals.text, "TOTAL SKIDMARKS"));
		Assert.Contains(Engine.VisibleTexts(), a_text => a_text == game.guiGameOver);
		Assert.NotNull(Harness.Control("Share"));
		Assert.NotNull(Harness.Control("replay"));
		// The control drawn with empty text is the one that
		// ReplayStartsANewRunAndHomeGoesBackToTheTitle presses to go home.
		Assert.NotNull(Harness.Control(string.Empty));

		// The next launch keeps the best and adds its run to the total.
		game = Harness.Relaunch();
		Harness.StartRun(game);
		Harness.RunUntil(() => game.state == GameManager.State.gameOver, 60);
		float second = Inches(game.guiGameOver.text, "DISTANCE");
		Assert.Equal(Math.Max(first, second), Inches(game.guiGameOverTotals.text, "BEST EVER"));
		// Each figure is parsed from text, so the float sum is compared within 0.011 rather than
		// exactly.
		Assert.Equal(first + second, Inches(game.guiGameOverTotals.text, "TOTAL SKIDMARKS"), 0.011);
	}

	/// <summary>
	/// Takes the text between the first occurrence of the label and " INCHES" and parses it
	/// invariantly; for example, "DISTANCE 12.34 INCHES" with the label "DISTANCE" gives " 12.34 ",
	/// trimmed to 12.34.
	/// </summary>
	private static float Inches(string a_text, string a_label){
		string after = a_text.Substring(a_text.IndexOf(a_label) + a_label.Length);
		return float.Parse(after.Substring(0, after.IndexOf(" INCHES")).Trim(), CultureInfo.InvariantCulture);
	}

	[Fact]
	public void ReplayStartsANewRunAndHomeGoesBackToTheTitle(){
		GameManager game = Harness.Launch();
		Harness.StartRun(game);
		Harness.RunUntil(() => game.state == GameManager.State.gameOver, 60);

		Harness.Press("replay");
		Harness.RunUntil(() => game.state == GameManager.State.game, 1);
		// A score near zero shows that replay started from a reset distance rather than carrying
		// on from the last run.
		Assert.True(game.score < 0.1f);
		Harness.RunUntil(() => game.state == GameManager.State.gameOver, 60);

		// This taps the empty-text control that the game-over screen drew.
		Harness.Press(string.Empty);
		Assert.Equal(GameManager.State.title, game.state);
		Assert.True(game.guiNews.active);
		// The controls were shown once: play now goes straight to the shake.
		Harness.Press("play");
		Assert.True(game.state == GameManager.State.shake || game.state == GameManager.State.game);
	}

	[Fact]
	public void TheTitleShowsTheNewsServedAndWorksWithoutIt(){
		HttpListener server = new HttpListener();
		// Binding port 0 lets the operating system pick a free loopback port. The probe is stopped
		// again so HttpListener can take that port for its prefix.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		server.Prefixes.Add(url);
		server.Start();
		// Only one request is answered, since BeginGetContext is not called again; the launch
		// fetches the news once.
		server.BeginGetContext(a_result => {
			HttpListenerResponse response = server.EndGetContext(a_result).Response;
			byte[] news = Encoding.UTF8.GetBytes("Two new pickups!");
			response.OutputStream.Write(news, 0, news.Length);
			response.Close();
		}, null);
		try{
			GameManager game = Harness.Launch(url + "message.php");
			// The served text must already be on the title after Launch's single frame.
			Assert.Equal("Two new pickups!", game.guiNews.text);
		}finally{
			// The server is closed in finally, so its port is freed even when the assertion fails.
			server.Close();
		}

		// The default news URL points at port 1 on loopback, so the request fails. The news stays
		// empty, and play must still lead to the controls screen, because Launch reset
		// hasShownControls.
		GameManager offline = Harness.Launch();
		Assert.Equal(string.Empty, offline.guiNews.text);
		Harness.Press("play");
		Assert.Equal(GameManager.State.controls, offline.state);
	}

	[Fact]
	public void OptionsToggleTheMusicAndTheSoundsAndTheNextLaunchKeepsThem(){
		GameManager game = Harness.Launch();
		Harness.Press("options");
		Assert.Equal(GameManager.State.options, game.state);
		// Find and FindLast take the first and last toggle in draw order, which the test treats as
		// music and sounds.
		GuiControl music = Engine.controls.Find(a_control => a_control.kind == "toggle");
		GuiControl sounds = Engine.controls.FindLast(a_control => a_control.kind == "toggle");

		Engine.Tap(music.rect.x + 1, music.rect.y + 1);
		Engine.RunFrame();
		Assert.False(game.music.isPlaying);
		Engine.Tap(sounds.rect.x + 1, sounds.rect.y + 1);
		Engine.RunFrame();
		// With sounds off, pressing back must print no button sound.
		Assert.DoesNotContain("plays button2", Harness.Output(() => Harness.Press("back")));
		Assert.Equal(GameManager.State.title, game.state);

		// Relaunch resets musicEnabled and soundEnabled to true, so the off states seen next can
		// only come from the saved preferences.
		game = Harness.Relaunch();
		Assert.False(game.music.isPlaying);
		Harness.Press("options");
		Assert.Equal(new[] { "off", "off" }, Toggles());
		// This reuses the rects captured on the first launch, so it relies on the options screen
		// keeping the same layout.
		Engine.Tap(music.rect.x + 1, music.rect.y + 1);
		Engine.RunFrame();
		Assert.True(game.music.isPlaying);
		Assert.Contains("audio: effects plays button1", Harness.Output(() => {
			Engine.Tap(sounds.rect.x + 1, sounds.rect.y + 1);
			Engine.RunFrame();
		}));

		game = Harness.Relaunch();
		Assert.True(game.music.isPlaying);
		Harness.Press("options");
		Assert.Equal(new[] { "on", "on" }, Toggles());
	}

	private static string[] Toggles(){
		// Gives the toggles' "on" or "off" values in draw order.
		return Engine.controls.FindAll(a_control => a_control.kind == "toggle").ConvertAll(a_control => a_control.value).ToArray();
	}

	[Fact]
	public void TheSensitivitySliderSetsHowFastTheNextRunDrifts(){
		float[] drift = new float[2];
		for(int i = 0; i < 2; i++){
			GameManager game = Harness.Launch();
			Harness.Press("options");
			GuiControl slider = Engine.controls.Find(a_control => a_control.kind == "slider");
			// The slider maps tap x linearly: at its left edge the value is the left value, and at
			// width minus 0.01 it is just short of the right value.
			Engine.Tap(slider.rect.x + (i == 0 ? 0 : slider.rect.width - 0.01f), slider.rect.y + 1);
			Engine.RunFrame();
			Harness.Press("back");
			Player player = Harness.StartSafeRun(game);
			Input.acceleration.x = 0.05f;
			// Drift is measured only once the player has reached its z bound, plus half a second,
			// so both runs are timed from the same point.
			Harness.RunUntil(() => player.transform.position.z <= GameData.BOUNDS_PLAYER.z, 2);
			Engine.Run(0.5f);
			drift[i] = player.transform.position.x;
		}

		Assert.True(drift[0] > 0);
		// With the slider at its right end, the drift must be more than double the drift at the
		// left end.
		Assert.True(drift[1] > 2 * drift[0]);
	}

	[Fact]
	public void ATiltSteersThePlayerUpToItsBounds(){
		GameManager game = Harness.Launch();
		Player player = Harness.StartSafeRun(game);

		// Full tilt for 1.7 s must stop exactly at x 58, which shows that the player is clamped
		// rather than carried past its bound.
		Input.acceleration.x = 1;
		Engine.Run(1.7f);
		Assert.Equal(58, player.transform.position.x);
		Input.acceleration.x = -1;
		Engine.Run(1.2f);
		Assert.Equal(-58, player.transform.position.x);
		Assert.False(GameData.PLAYER_DEAD);
	}

	[Fact]
	public void AGapKillsUnlessTheTapSomersaultsOverIt(){
		GameManager game = Harness.Launch();
		Harness.StartSafeRun(game);
		// The player must be on paper and at its z bound before the gap is laid under it.
		Harness.RunUntil(() => Player.ON_PAPER && game.spritePoo.transform.position.z <= GameData.BOUNDS_PLAYER.z, 3);

		Harness.Tap();
		Assert.True(SpritePoo.isSomersaulting);
		// Turning the paper under the player into a gap mid-somersault must not kill it.
		SpritePaper.underPlayer.type = SpritePaper.Type.gap;
		Engine.Run(0.2f);
		Harness.Tap();
		Engine.Run(0.32f);
		Assert.False(SpritePoo.isSomersaulting);
		Assert.False(GameData.PLAYER_DEAD);

		// The same gap without a somersault kills within a single frame.
		SpritePaper.underPlayer.type = SpritePaper.Type.gap;
		Engine.RunFrame();
		Assert.True(GameData.PLAYER_DEAD);
	}

	[Fact]
	public void AHoleUnderThePlayerKillsIt(){
		GameManager game = Harness.Launch();
		Harness.StartSafeRun(game);
		// Puts obstacle slot 0 at the player's x, so the player runs into the hole unless it is
		// steered away.
		Harness.Place(game, 0, SpriteObstacle.Type.Hole3);

		Harness.RunUntil(() => GameData.PLAYER_DEAD, 2);
	}

	[Fact]
	public void AShroomGivesFiveSecondsOfRainbowThatASecondShroomDoesNotRestart(){
		GameManager game = Harness.Launch();
		Harness.StartSafeRun(game);
		Harness.Place(game, 0, SpriteObstacle.Type.Shroom);

		// The private m_mushroomMode flag is read by reflection, and RunUntil stops on the frame
		// that the mode starts.
		string output = Harness.Output(() => Harness.RunUntil(() => Harness.Field<bool>(game, "m_mushroomMode"), 2));
		Assert.Contains("audio: voice plays rainbow", output);
		Assert.Equal(120, GameData.OFFSET);
		Background rainbow = Harness.Field<Background>(game.GetComponent<BackgroundManager>(), "m_rainbow");
		Assert.True(rainbow.gameObject.active);
		Assert.Equal(GameData.HEIGHT_RAINBOW, rainbow.transform.position.y);

		Harness.Place(game, 1, SpriteObstacle.Type.Shroom);
		// The mode started 4.9 s before the check, and no "rainbow" line is printed when the
		// second shroom is hit. After 0.2 s more the mode is over, so the second shroom did not
		// extend the five seconds.
		output = Harness.Output(() => Engine.Run(4.9f));
		Assert.DoesNotContain("rainbow", output);
		Assert.Equal(420 / 1024f, GameObject.Find(GameData.SPRITE_POO_TRAIL).GetComponent<MeshFilter>().mesh.uv[1].x);
		Engine.Run(0.2f);
		Assert.False(Harness.Field<bool>(game, "m_mushroomMode"));
		Engine.Run(1);
		// One second after the mode ends, the trail mesh's second UV x must have changed back from
		// its rainbow value.
		Assert.Equal(300 / 1024f, GameObject.Find(GameData.SPRITE_POO_TRAIL).GetComponent<MeshFilter>().mesh.uv[1].x);
	}

	[Fact]
	public void ARubberDuckySlowsTheRunOnlyAboveSpeedThree(){
		GameManager game = Harness.Launch();
		Harness.StartSafeRun(game);
		float start = Harness.Field<float>(game, "m_velocity");
		Harness.Place(game, 0, SpriteObstacle.Type.RubberDucky);
		// At the starting speed the ducky only plays its sound, and the velocity is unchanged.
		Assert.Contains("plays ducky", Harness.Output(() => Engine.Run(1.5f)));
		Assert.Equal(start, Harness.Field<float>(game, "m_velocity"));

		Harness.RunUntil(() => Harness.Field<float>(game, "m_velocity") > 3, 30);
		float fast = Harness.Field<float>(game, "m_velocity");
		Harness.Place(game, 1, SpriteObstacle.Type.RubberDucky);
		Engine.Run(1.2f);
		// Above speed three the ducky takes off exactly 0.5, compared to three decimal places.
		Assert.Equal(fast - 0.5f, Harness.Field<float>(game, "m_velocity"), 3);
	}

	[Fact]
	public void AnAngelFliesThePlayerOverHolesUntilItLands(){
		GameManager game = Harness.Launch();
		Player player = Harness.StartSafeRun(game);
		Harness.Place(game, 0, SpriteObstacle.Type.Angel);

		Assert.Contains("audio: effects plays angel", Harness.Output(() => Harness.RunUntil(() => Player.ANGEL_MODE, 2)));
		Assert.True(player.spriteWings.GetComponent<MeshRenderer>().enabled);
		Harness.Place(game, 1, SpriteObstacle.Type.Hole3);
		Engine.Run(1);
		// While the angel flies, the shadow lies more than 40 units below the player in z, and the
		// hole under it does no harm.
		Assert.True(player.spriteShadow.transform.position.z - player.transform.position.z < -40);
		Harness.RunUntil(() => !Player.ANGEL_MODE, 5);
		Assert.False(GameData.PLAYER_DEAD);
		Assert.False(player.spriteWings.GetComponent<MeshRenderer>().enabled);
	}

	[Fact]
	public void ShareHandsTheScoreAndTheScreenshotToTheShareSheet(){
		GameManager game = Harness.Launch();
		Harness.StartRun(game);
		Harness.RunUntil(() => game.state == GameManager.State.gameOver, 60);

		string output = Harness.Output(() => Harness.Press("Share"));

		// The share line is split on " | " into the message, the question and the image
		// description.
		string[] share = Array.Find(output.Split('\n'), a_line => a_line.StartsWith("share: ")).Split(" | ");
		// The score is shared as an integer, truncated by the cast.
		Assert.StartsWith("share: I just scored " + (int)game.score + " ", share[0]);
		Assert.StartsWith("Can you do better?", share[1]);
		Assert.Equal("320x480 image", share[2]);

		// The next game over's screenshot releases this one.
		Texture2D first = game.screenTexture;
		Harness.Press("replay");
		Harness.RunUntil(() => game.state == GameManager.State.gameOver, 60);
		// Object's == operator treats a destroyed object as null, so this checks that the next
		// game over destroyed the first screenshot and kept a new one.
		Assert.True(first == null && game.screenTexture != null);
	}

	[Fact]
	public void TheInterstitialShowsOnEveryFifthGameOver(){
		GameManager game = Harness.Launch();
		Harness.StartRun(game);
		// After the first StartRun, each replay goes straight into a new run. Output is captured
		// only while each run ends, so the ad line must be printed on the way to the fifth and
		// tenth game overs.
		for(int gameOver = 1; gameOver <= 10; gameOver++){
			string output = Harness.Output(() => Harness.RunUntil(() => game.state == GameManager.State.gameOver, 60));
			Assert.Equal(gameOver % 5 == 0, output.Contains("ad: interstitial shown"));
			Harness.Press("replay");
		}
	}
}
