/*
 * Plays the dig game through typed commands and screen text. Covered are the game menu, the
 * countdown, digging tiles for coins, roosters that stun the dog and cost lives, the timer, game
 * over with the saved balance, pause and quit, and the hidden redeem controls. Game banks a
 * balance and opens the game menu. PlayToGameOver taps tiles whenever the dog is idle until the
 * game-over panel shows. State is read from screen lines such as DynamicLbl "3" or Life3
 * [Life_BG], and sometimes from the game objects themselves.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>The app at the game menu, with this balance saved.</summary>
	static App Game(int balance = 0)
	{
		App app = new App();
		// A negative redeem adds coins, so Game(300) starts with 300 earned.
		GamePanel.RedeemCoins(-balance);
		return app.Run("click PlayLilDBtn").Until("PlayBtn").Run("wait 0.1");
	}

	/// <summary>
	/// Counts each occurrence of Rooster in the screen text, which the tests take as the number of
	/// roosters.
	/// </summary>
	static int Roosters(App app) { return Regex.Matches(app.Screen, "Rooster").Count; }

	/// <summary>Taps a fresh tile whenever the dog is free, until the game is over.</summary>
	static void PlayToGameOver(App app)
	{
		LilD_Player dog = LilD_Player.Instance;
		// Column is tile % 4 and row is tile / 4, so tile 5 gives TerrainTile_01_01 and tile 13
		// gives TerrainTile_01_03. The bound of 300 half-second steps is about 150 seconds of game
		// time.
		for (int t = 0, tile = 0; !app.Showing("GameOverPanel"); t++)
		{
			Assert.True(t < 300, "the game never ended");
			// This prompt shows when a level ends without success, and play resumes only after
			// OkBtn.
			if (app.Screen.Contains("Let's try that again..."))
				app.Run("click OkBtn");
			// Taps only while the dog is free, because a tap during a stun starts no dig. The tile
			// index therefore moves on only with taps that can dig.
			if (GamePanel.Instance.Running && !dog.Moving && !dog.Digging && !dog.Stunned)
				app.Run("click TerrainTile_0" + (tile % 4) + "_0" + (tile++ / 4));
			app.Run("wait 0.5");
		}
	}

	[Fact]
	public void TheGameMenuSavesMuteOpensHelpAndReturnsToTheApp()
	{
		App app = Game().Run("click MuteBtn");
		Assert.Contains("Glyphicon [IconUnmute]", app.Screen);
		Assert.True(GameMainMenu.Instance.musicControl.GetComponent<AudioSource>().mute);
		Assert.Equal(1, PlayerPrefs.GetInt("mute", 0));
		app.Run("click HelpBtn");
		Assert.True(app.Showing("HelpPanel"));
		Assert.False(app.Showing("GameMainMenu"));
		app.Run("click BackBtn", "click ReturnBtn").Until("LocationsBtn").Run("click PlayLilDBtn").Until("PlayBtn").Run("wait 0.1");
		Assert.Contains("Glyphicon [IconUnmute]", app.Screen);
		app.Run("click MuteBtn");
		Assert.Contains("GameMusic playing MenuMusic", app.Screen);
		Assert.False(GameMainMenu.Instance.musicControl.Mute);
	}

	[Fact]
	public void AfterTheCountdownTheDogDigsATappedTileForItsCoinsAndARoosterStunsHim()
	{
		// A tap during the countdown must not send the dog: after GO! he is still not moving.
		App app = Game().Run("click PlayBtn", "click TerrainTile_02_03");
		Assert.Contains("DynamicLbl \"3\"", app.Screen);
		Assert.Contains("PauseBtn (disabled)", app.Screen);
		app.Until("GO!");
		Assert.False(LilD_Player.Instance.Moving);
		Assert.DoesNotContain("PauseBtn (disabled)", app.Screen);
		Assert.Contains("GameMusic playing GameMusic", app.Screen);
		// The coins are read before digging so the +coins label can be matched exactly.
		int coins = app.Find<TerrainTile>("TerrainTile_02_03").Coins;
		app.Run("click TerrainTile_02_03", "wait 0.1");
		Assert.True(LilD_Player.Instance.Moving);
		Assert.True(app.Showing("TouchGlow"));
		app.Until("GrassTile01").Until("GrassTile02").Until("DynamicLbl \"+" + coins + "\"").Run("wait 0.1");
		Assert.True(app.Showing("GrassTile03"));
		Assert.True(app.Showing("Coin_00"));
		app.Until("STUNNED!");
		Assert.Contains("Life3 [Life_BG]", app.Screen);
		// The stun takes a random 10 to 49 coins, and the score never drops below zero. For
		// example, 25 coins and a loss of 30 show 0.
		int loss = int.Parse(Regex.Match(app.Screen, "DynamicLbl \"-([0-9]+)\"").Groups[1].Value);
		Assert.InRange(loss, 10, 49);
		app.Until("ScoreLbl \"" + Mathf.Max(0, coins - loss) + "\"");
		// A tap on the already dug tile after the stun starts no dig and leaves the score
		// unchanged.
		app.Run("wait 3", "click TerrainTile_02_03", "wait 2");
		Assert.False(LilD_Player.Instance.Digging);
		Assert.Contains("ScoreLbl \"" + Mathf.Max(0, coins - loss) + "\"", app.Screen);
	}

	[Fact]
	public void CoinsGoOnBaseTilesOnceEachAndAStunShieldsTheDogForAWhile()
	{
		App app = Game().Run("click PlayBtn").Until("GO!");
		// The tiles are read as five rows of eight, 40 in all. Of these, 30 hold 10 coins, 6 hold
		// 25, 3 hold 50 and 1 holds 100.
		int[] coins = Enumerable.Range(0, 40).Select(i => global::Terrain.Instance.GetTile(i / 8, i % 8).Coins).ToArray();
		Assert.Equal(new[] { 30, 6, 3, 1 }, new[] { 10, 25, 50, 100 }.Select(c => coins.Count(x => x == c)));
		// Each direct OnPlayerStopDig call here is followed by a stun. The second call, made
		// during the first stun's shield, costs no life, so Life2 is still full 2.5 s later. The
		// third, four seconds on, does cost one.
		GamePanel.Instance.OnPlayerStopDig();
		app.Until("STUNNED!");
		GamePanel.Instance.OnPlayerStopDig();
		app.Run("wait 2.5");
		Assert.Contains("Life2 [Life]", app.Screen);
		app.Run("wait 1.5");
		GamePanel.Instance.OnPlayerStopDig();
		app.Until("Life2 [Life_BG]");
	}

	[Fact]
	public void TheTimerTurnsRedAtTenAndALevelWithATapAddsARoosterWhileOneWithoutIsReplayed()
	{
		// The label shows 25 after 5.5 s and 10 after 14.6 s more, counting down in whole seconds.
		// At 10 it turns red and starts its scale tween.
		App app = Game().Run("click PlayBtn").Until("GO!").Run("wait 5.5");
		UILabel time = app.Find<UILabel>("TimeLbl");
		Assert.Equal("25", time.text);
		Assert.Equal(Color.green, time.color);
		app.Run("wait 14.6");
		Assert.Equal("10", time.text);
		Assert.Equal(Color.red, time.color);
		Assert.True(time.GetComponent<TweenScale>().enabled);
		// With no tap, the level times out within the remaining 10 s and is replayed with one
		// rooster. After a tap, the next level adds a second rooster.
		app.Until("Let's try that again...", 11).Run("click OkBtn").Until("TRY AGAIN!").Until("GO!");
		Assert.Equal(1, Roosters(app));
		app.Run("click TerrainTile_01_01").Until("NEW ROOSTER!", 40);
		Assert.Equal(2, Roosters(app));
	}

	[Fact]
	public void TheLastLifeEndsTheGameSavingTheCappedBalanceAndReplayOrMenuFollow()
	{
		// The score starts at the banked 90000, but the balance saved at game over is capped at
		// 85000 and titled Max Coins.
		App app = Game(90000).Run("click PlayBtn").Until("GO!");
		Assert.Contains("ScoreLbl \"90000\"", app.Screen);
		PlayToGameOver(app);
		Assert.Contains("EarnedLbl \"85000\"", app.Screen);
		Assert.Contains("TitleLbl \"Max Coins\"", app.Screen);
		Assert.Equal(85000, GamePanel.EarnedCoins());
		app.Recorded("EarnedCoins", "85000");
		app.Run("click OkBtn", "click ReplayBtn", "wait 0.1");
		// Replay starts from the saved 85000, with one rooster again.
		Assert.Contains("ScoreLbl \"85000\"", app.Screen);
		Assert.Equal(1, Roosters(app));
		PlayToGameOver(app);
		app.Run("click OkBtn", "click MenuBtn", "wait 0.1");
		Assert.True(app.Showing("GameMainMenu"));
		Assert.False(app.Showing("GameOverPanel"));
		Assert.Contains("GameMusic playing MenuMusic", app.Screen);
	}

	[Fact]
	public void ADigJustBeforeTheLastStunIsSavedInFullThoughTheScoreIsStillCounting()
	{
		App app = Game().Run("click PlayBtn").Until("GO!");
		GamePanel.Instance.OnPlayerStopDig();
		// Each 4 s wait outlasts the stun shield, so the next stun costs another life. Life3, then
		// Life2 go to background, leaving one life for the rich dig.
		app.Until("Life3 [Life_BG]").Run("wait 4");
		GamePanel.Instance.OnPlayerStopDig();
		app.Until("Life2 [Life_BG]").Run("wait 4");
		TerrainTile rich = Enumerable.Range(0, 40).Select(i => global::Terrain.Instance.GetTile(i / 8, i % 8)).First(t => t.Coins == 100);
		app.Run("click " + rich.name).Until("GameOverPanel");
		Assert.Equal(100, GamePanel.EarnedCoins());
	}

	[Fact]
	public void PauseStopsTheGameAndQuitAsksThenLeavesWithoutSavingTheLevel()
	{
		// With 40 banked, the coins dug in this level are dropped on quit, so the balance stays
		// 40.
		App app = Game(40).Run("click PlayBtn").Until("GO!").Run("click TerrainTile_02_02").Until("DynamicLbl \"+");
		app.Run("click PauseBtn");
		Assert.True(app.Showing("PausePanel"));
		Assert.Contains("Glyphicon [IconMute]", app.Screen);
		Animator dog = LilD_Player.Instance.GetComponentInChildren<Animator>();
		string time = app.Find<UILabel>("TimeLbl").text, score = app.Find<UILabel>("ScoreLbl").text;
		Vector3 rooster = app.Find<Transform>("Rooster").position;
		app.Run("wait 2", "click HelpBtn");
		Assert.True(app.Showing("HelpPanel"));
		Assert.False(app.Showing("PausePanel"));
		app.Run("click BackBtn", "wait 0.1");
		Assert.True(app.Showing("PausePanel"));
		// Time and score are joined so both are compared at once. They must not change through 2 s
		// of pause and the help screen.
		Assert.Equal(time + score, app.Find<UILabel>("TimeLbl").text + app.Find<UILabel>("ScoreLbl").text);
		Assert.Equal(rooster, app.Find<Transform>("Rooster").position);
		// The dog's Animator speed is 0 while paused and 1 after resume.
		Assert.Equal(0, dog.speed);
		app.Run("click ResumeBtn", "wait 1.1");
		Assert.NotEqual(time + score, app.Find<UILabel>("TimeLbl").text + app.Find<UILabel>("ScoreLbl").text);
		Assert.Equal(1, dog.speed);
		app.Run("click PauseBtn", "click QuitBtn");
		Assert.Contains("TitleLbl \"QUIT GAME?\"", app.Screen);
		Assert.Contains("[DLDPopupBkgnd]", app.Screen);
		Assert.False(app.Showing("PausePanel"));
		app.Run("click CancelBtn", "wait 0.1");
		Assert.True(app.Showing("PausePanel"));
		app.Run("wait 5", "click QuitBtn", "click OkBtn", "wait 0.1");
		Assert.True(app.Showing("GameMainMenu"));
		Assert.False(app.Showing("GamePanel"));
		Assert.Equal(40, GamePanel.EarnedCoins());
	}

	[Fact]
	public void RedeemRevealsItsControlsAfterTwoTapsOnEachCornerAndDeductsTheSelectedCoins()
	{
		App app = Game(300).Run("click RedeemBtn");
		Assert.Contains("EarnedLbl \"300\"", app.Screen);
		app.Run("click RulesBtn", "click PrizesBtn", "click DirectionsBtn", "click OkBtn");
		// Four clicks give three URLs, with the maps link last, after OkBtn.
		Assert.Equal("OpenURL http://www.tourism.example/app/game-rules\nOpenURL http://www.tourism.example/app/game-prizes\n"
			+ "OpenURL http://maps.google.com/maps/?daddr=100+Main+St,+Harborview\n", app.Output.ToString());
		Assert.Contains("Google is not a sponsor", app.Screen);
		// The corners must be tapped alternately. After TopLeft, TopRight, TopLeft the controls
		// are still hidden, and the fourth tap shows them.
		app.Run("click TopLeftGhostBtn", "click TopRightGhostBtn", "click TopLeftGhostBtn");
		Assert.False(app.Showing("RedeemControls"));
		app.Run("click TopRightGhostBtn");
		Assert.True(app.Showing("RedeemControls"));
		Assert.False(app.Showing("Content"));
		Assert.Contains("SelLbl \"300\"", app.Screen);
		// Next at the full 300 does not go above it, since two Prev clicks end at 298.
		app.Run("click NextBtn", "click PrevBtn", "click PrevBtn");
		Assert.Contains("SelLbl \"298\"", app.Screen);
		// Holding repeats faster than tapping: 1.5 s takes off 70 to 200.
		app.Run("hold PrevBtn 1.5");
		int held = int.Parse(app.Find<UILabel>("SelLbl").text);
		Assert.InRange(298 - held, 70, 200);
		// A 5 s hold runs down to the floor, and two Next clicks then show 2, so the floor is 0.
		app.Run("hold PrevBtn 5", "click NextBtn", "click NextBtn");
		Assert.Contains("SelLbl \"2\"", app.Screen);
		app.Run("click RedeemBtn");
		Assert.Contains("TitleLbl \"REDEEM?\"", app.Screen);
		app.Run("click OkBtn");
		// 300 less the 2 redeemed leaves 298.
		Assert.Equal(298, GamePanel.EarnedCoins());
		Assert.Contains("EarnedLbl \"298\"", app.Screen);
		Assert.False(app.Showing("RedeemControls"));
		app.Recorded("RedeemCoins", "2");
	}
}
