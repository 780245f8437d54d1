using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// One short test a job, run from the start as a player would.
/// </summary>
public class JobTests {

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

		Harness.Press("play");
		Assert.Equal(GameManager.State.controls, game.state);
		Assert.NotNull(Harness.Control("ok"));
		Harness.Press("ok");
		Assert.True(game.state == GameManager.State.shake || game.state == GameManager.State.game);
		Harness.RunUntil(() => game.state == GameManager.State.game, 1);
		Engine.Run(3);

		Assert.Equal(GameManager.State.game, game.state);
		Assert.True(game.score > 3);
		Assert.Equal(game.score.ToString("0000000"), HudDigits(game));
	}

	[Fact]
	public void ARunWithNoTapsEndsInTheGameOverScreen(){
		GameManager game = Harness.Launch();
		Harness.StartRun(game);

		string output = Harness.Output(() => Harness.RunUntil(() => game.state == GameManager.State.gameOver, 60));

		Assert.Contains("audio: effects plays whistle", output);
		float best = PlayerPrefs.GetFloat("DoodleDump_PreviousBest");
		Assert.True(best > 0);
		Assert.Equal(best, PlayerPrefs.GetFloat("DoodleDump_Total"));
		Assert.Equal("DISTANCE\n" + best.ToString("0.00") + " INCHES\n", game.guiGameOver.text);
		Assert.StartsWith("BEST EVER " + best.ToString("0.00") + " INCHES\nNEW RECORD!", game.guiGameOverTotals.text);
		Assert.Contains("TOTAL SKIDMARKS\n" + best.ToString("0.00") + " INCHES", game.guiGameOverTotals.text);
		Assert.Contains(Engine.VisibleTexts(), a_text => a_text == game.guiGameOver);
		Assert.NotNull(Harness.Control("Share"));
		Assert.NotNull(Harness.Control("replay"));
		Assert.NotNull(Harness.Control(string.Empty));
	}

	[Fact]
	public void ReplayStartsANewRunAndHomeGoesBackToTheTitle(){
		GameManager game = Harness.Launch();
		Harness.StartRun(game);
		Harness.RunUntil(() => game.state == GameManager.State.gameOver, 60);

		Harness.Press("replay");
		Harness.RunUntil(() => game.state == GameManager.State.game, 1);
		Assert.True(game.score < 0.1f);
		Harness.RunUntil(() => game.state == GameManager.State.gameOver, 60);

		Harness.Press(string.Empty);
		Assert.Equal(GameManager.State.title, game.state);
		Assert.True(game.guiNews.active);
		Assert.NotNull(Harness.Control("play"));
	}

	[Fact]
	public void TheTitleShowsTheNewsServedAndWorksWithoutIt(){
		HttpListener server = new HttpListener();
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		server.Prefixes.Add(url);
		server.Start();
		server.BeginGetContext(a_result => {
			HttpListenerResponse response = server.EndGetContext(a_result).Response;
			byte[] news = Encoding.UTF8.GetBytes("Two new pickups!");
			response.OutputStream.Write(news, 0, news.Length);
			response.Close();
		}, null);
		try{
			GameManager game = Harness.Launch(url + "message.php");
			Assert.Equal("Two new pickups!", game.guiNews.text);
		}finally{
			server.Close();
		}

		GameManager offline = Harness.Launch();
		Assert.Equal(string.Empty, offline.guiNews.text);
		Harness.Press("play");
		Assert.Equal(GameManager.State.controls, offline.state);
	}

	/// <summary>
	/// The digits the HUD shows, read back from its sprites through its font.
	/// </summary>
	private static string HudDigits(GameManager a_game){
		PixelFont font = Harness.Field<PixelFont>(a_game.hud, "m_font");
		SpriteManager sprites = a_game.hud.spriteManager;
		StringBuilder digits = new StringBuilder();
		foreach(Sprite sprite in sprites.sprites){
			foreach(DictionaryEntry entry in font.hashTable){
				Vector2 uv = sprites.PixelCoordToUVCoord((Vector2)entry.Value);
				if(uv.x == sprite.lowerLeftUV.x && uv.y == sprite.lowerLeftUV.y){
					digits.Append(entry.Key);
				}
			}
		}
		return digits.ToString();
	}
}
