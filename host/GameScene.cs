// Stand-in for the Unity editor's scene LilDGame: the game menu and panels, the stage with its
// 5 x 8 terrain, the dog, one rooster, the cameras and the effects, built in code with the wiring
// the game's scripts read. Sounds and art are blank placeholders.
using UnityEngine;
using static Build;

public static class GameScene
{
	/// <summary>
	/// Builds the LilDGame scene under one UI root, setting each menu field as its panel is made.
	/// The main camera comes last because its scripts need the dog that GamePanel creates.
	/// </summary>
	public static void Build()
	{
		GameObject root = UIRootWithCamera();
		GameMainMenu menu = Add<GameMainMenu>(root, "GameMainMenu");
		// The music object has no parent, so it sits beside the UI root rather than inside it; its
		// AudioSource starts on the menu clip and loops.
		GameMusic music = menu.musicControl = Add<GameMusic>(null, "GameMusic");
		music.menuMusic = new AudioClip { name = "MenuMusic" };
		music.gameMusic = new AudioClip { name = "GameMusic" };
		music.gameObject.AddComponent<AudioSource>().clip = music.menuMusic;
		music.GetComponent<AudioSource>().loop = true;
		Label(menu.gameObject, "TitleLbl", "Lil' D");
		Button(menu.gameObject, "PlayBtn", menu, "OnPlayBtn", "Play");
		Button(menu.gameObject, "HelpBtn", menu, "OnHelpBtn", "Help");
		Button(menu.gameObject, "RedeemBtn", menu, "OnRedeemBtn", "Redeem");
		menu.toggleMuteBtn = MuteButton(menu.gameObject, menu, "OnToggleMuteBtn");
		Button(menu.gameObject, "ReturnBtn", menu, "OnReturnToApp", "Return");
		menu.fadeOutPanel = Go(root, "FadeOutPanel", false);

		// The stage is a root object outside the UI tree. The terrain, the dog and the rooster are
		// placed in it, and the game panel keeps it as gameStage.
		GameObject stage = Go(null, "GameStage");
		menu.gamePanel = GamePanel(root, stage);

		GamePausePanel pause = menu.pausePanel = Add<GamePausePanel>(root, "PausePanel", false);
		Label(pause.gameObject, "TitleLbl", "PAUSED");
		Button(pause.gameObject, "ResumeBtn", menu, "OnResumeGame", "Resume");
		Button(pause.gameObject, "HelpBtn", menu, "OnHelpBtn", "Help");
		Button(pause.gameObject, "QuitBtn", pause, "OnQuitActiveGame", "Quit");
		pause.toggleMuteBtn = MuteButton(pause.gameObject, pause, "OnMuteToggle");

		// Panel adds the title and a back button wired to the help panel's OnBackBtn, and leaves
		// the panel inactive.
		menu.helpPanel = Panel<GameHelpPanel>(root, "HelpPanel", "HOW TO PLAY");
		Label(menu.helpPanel.gameObject, "HelpLbl", "Tap the ground to show Lil' D where to dig. Watch out for the roosters!");

		GameOverPanel over = menu.gameOverPanel = Add<GameOverPanel>(root, "GameOverPanel", false);
		Label(over.gameObject, "TitleLbl", "GAME OVER");
		over.earnedLbl = Label(over.gameObject, "EarnedLbl", string.Empty);
		Button(over.gameObject, "MenuBtn", over, "OnMenuBtn", "Menu");
		Button(over.gameObject, "ReplayBtn", over, "OnReplayBtn", "Replay");

		menu.redeemPanel = RedeemPanel(root);

		// The main camera is a root separate from the UI camera, and both of its follow scripts
		// target the dog built in GamePanel.
		Camera cam = Add<Camera>(null, "Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 8, -8);
		cam.gameObject.AddComponent<LilD_DungeonCam>().target = menu.gamePanel.player.gameObject;
		cam.gameObject.AddComponent<LilD_LookAtCamera>().target = menu.gamePanel.player.gameObject;
	}

	/// <summary>
	/// The mute button gets no label, only an icon sprite, so a typed click reaches it by its name
	/// MuteBtn and not by text.
	/// </summary>
	static UIButton MuteButton(GameObject parent, MonoBehaviour target, string method)
	{
		UIButton mute = Button(parent, "MuteBtn", target, method);
		Sprite(mute.gameObject, "Glyphicon", "IconMute");
		return mute;
	}

	/// <summary>
	/// Builds the in-game HUD and the prefab assets the game spawns, then the terrain, dog and
	/// rooster inside the stage, and returns the panel with all of them wired in.
	/// </summary>
	static GamePanel GamePanel(GameObject root, GameObject stage)
	{
		GamePanel game = Add<GamePanel>(root, "GamePanel");
		GameObject g = game.gameObject;
		g.AddComponent<AudioSource>();
		game.coinSFX = new AudioClip { name = "CoinSFX" };
		game.gameStage = stage;
		game.scoreLbl = Label(g, "ScoreLbl", "0");
		game.timeLbl = Label(g, "TimeLbl", "30");
		// The timer label's scale tween starts at 1.5 times size and runs 0.3 s, but begins
		// disabled, so it plays only once something enables it.
		TweenScale flash = game.timeLbl.gameObject.AddComponent<TweenScale>();
		flash.from = Vector3.one * 1.5f;
		flash.duration = 0.3f;
		flash.enabled = false;
		game.timerImg = Sprite(g, "TimerImg", "Timer");
		game.pauseBtn = Button(g, "PauseBtn", game, "OnPauseBtn", "Pause");
		game.lifeSprites = new UISprite[3];
		for (int i = 0; i < 3; i++)
			game.lifeSprites[i] = Sprite(g, "Life" + (i + 1), "Life");

		// The floating label is built without a parent and given a tween that rises to 60 on y,
		// then calls KillUtil.Kill on its own object; the panel keeps what MakeAsset returns for
		// it.
		UILabel dynamic = Label(null, "DynamicLbl", string.Empty);
		TweenPosition rise = dynamic.gameObject.AddComponent<TweenPosition>();
		rise.to = new Vector3(0, 60, 0);
		OnFinished(rise, dynamic.gameObject.AddComponent<KillUtil>(), "Kill");
		game.dynamicLbl = Engine.MakeAsset(dynamic.gameObject);
		game.droppedCoin = Engine.MakeAsset(Add<Renderer>(null, "DroppedCoin").gameObject);
		game.treasurePFX = Effect("TreasurePFX");
		// The coin template gets its renderer after Add, and MakeAsset is called on its object
		// while the panel keeps the Coin component itself.
		game.coinBase = Add<Coin>(null, "Coin");
		game.coinBase.gameObject.AddComponent<Renderer>();
		Engine.MakeAsset(game.coinBase.gameObject);
		// There are three levels: 6 tiles of 25, 3 of 50 and 1 of 100, so 10 tiles hold 6 x 25 + 3
		// x 50 + 100 = 400 coins in all.
		game.coinDistributionLevels = new CoinDistributionLevel[] {
			new CoinDistributionLevel { coins = 25, numberOfTiles = 6 },
			new CoinDistributionLevel { coins = 50, numberOfTiles = 3 },
			new CoinDistributionLevel { coins = 100, numberOfTiles = 1 } };

		game.terrain = Add<Terrain>(stage, "Terrain");
		// The loop makes one tile per row and column; with the 5 x 8 grid, that gives 40 tiles
		// under the Terrain object.
		for (int row = 0; row < global::Terrain.NUM_ROWS; row++)
			for (int col = 0; col < global::Terrain.NUM_COLS; col++)
				Tile(game.terrain.gameObject, row, col);

		LilD_Player dog = game.player = Add<LilD_Player>(stage, "LilD");
		dog.transform.position = new Vector3(0, 0, -3.6f);
		dog.gameObject.AddComponent<AudioSource>();
		Add<Animator>(dog.gameObject, "LilD_Model");
		dog.digPFX = Effect("DigPFX");
		dog.stunPFX = Effect("StunPFX");
		string[] clips = { "bark", "dig", "move", "pant", "yelp", "dizzy" };
		dog.barkSFX = new AudioClip { name = clips[0] };
		dog.digSFX = new AudioClip { name = clips[1] };
		dog.moveSFX = new AudioClip { name = clips[2] };
		dog.pantSFX = new AudioClip { name = clips[3] };
		dog.yelpSFX = new AudioClip { name = clips[4] };
		dog.dizzySFX = new AudioClip { name = clips[5] };

		// The one rooster has a sphere collider of radius 0.3 and starts at z = 4, beyond the
		// farthest tile row at z = 2.4.
		Chicken rooster = game.chicken = Add<Chicken>(stage, "Rooster");
		rooster.gameObject.layer = 11;
		rooster.transform.position = new Vector3(0, 0, 4);
		rooster.gameObject.AddComponent<AudioSource>();
		rooster.gameObject.AddComponent<SphereCollider>().radius = 0.3f;
		rooster.attackSFX = new AudioClip { name = "crow" };
		return game;
	}

	/// <summary>An effect prefab: a root with its particle system in a child.</summary>
	static GameObject Effect(string name)
	{
		GameObject root = Go(null, name);
		Add<ParticleSystem>(root, "Particles");
		return Engine.MakeAsset(root);
	}

	static void Tile(GameObject terrain, int row, int col)
	{
		TerrainTile tile = Add<TerrainTile>(terrain, "TerrainTile_" + row.ToString("00") + "_" + col.ToString("00"));
		// Columns step 1.2 apart around 3.5, and rows around 2: column 0 sits at x = -4.2, column
		// 7 at 4.2, row 0 at z = 2.4 and row 4 at z = -2.4.
		tile.transform.localPosition = new Vector3((col - 3.5f) * 1.2f, 0, (2 - row) * 1.2f);
		tile.gameObject.AddComponent<BoxCollider>();
		for (int i = 0; i < TerrainTile.NUM_STATES; i++)
			Add<Renderer>(tile.gameObject, "GrassTile0" + i, i == 0);
		Add<Renderer>(tile.gameObject, "StaticGlow", false);
		TweenScale touch = Add<TweenScale>(tile.gameObject, "TouchGlow", false);
		touch.gameObject.AddComponent<Renderer>();
		touch.from = Vector3.one * 0.5f;
		touch.duration = 0.5f;
	}

	static GameRedeemPanel RedeemPanel(GameObject root)
	{
		GameRedeemPanel redeem = Panel<GameRedeemPanel>(root, "RedeemPanel", "REDEEM COINS");
		GameObject r = redeem.gameObject;
		redeem.earnedLbl = Label(r, "EarnedLbl", string.Empty);
		redeem.infoLbl = Label(r, "InfoLbl", "Redeem your coins for prizes at the Harborview Tourism Office. Apple is not a sponsor of this game.");
		Button(r, "TopLeftGhostBtn", redeem, "OnTopLeftGhostBtn");
		Button(r, "TopRightGhostBtn", redeem, "OnTopRightGhostBtn");
		redeem.redeemBtn = Button(r, "RedeemBtn", redeem, "OnRedeemBtn", "Redeem");
		// Rules, Prizes and Directions sit in the content widget. The redeem controls below start
		// inactive and hold the earned label and the selector.
		redeem.contentWidget = Add<UIWidget>(r, "Content");
		GameObject content = redeem.contentWidget.gameObject;
		Button(content, "RulesBtn", redeem, "OnRulesBtn", "Rules");
		Button(content, "PrizesBtn", redeem, "OnPrizesBtn", "Prizes");
		Button(content, "DirectionsBtn", redeem, "OnDirectionsBtn", "Directions");
		redeem.redeemWidget = Add<UIWidget>(r, "RedeemControls", false);
		GameObject controls = redeem.redeemWidget.gameObject;
		redeem.redeemEarnedLbl = Label(controls, "RedeemEarnedLbl", string.Empty);
		Selector selector = redeem.selector = Add<Selector>(controls, "Selector");
		selector.selLabel = Label(selector.gameObject, "SelLbl", "0");
		selector.prevButton = Button(selector.gameObject, "PrevBtn", selector, "OnPrevButton", "-");
		selector.nextButton = Button(selector.gameObject, "NextBtn", selector, "OnNextButton", "+");
		return redeem;
	}
}
