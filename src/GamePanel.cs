/*
 * Runs one timed dig round at a time. Startup resets the timer, spreads coin values over terrain
 * tiles, puts chickens on random free tiles and starts a countdown coroutine that sets running.
 * Update counts the timer down; at zero, LevelOver either repeats or advances the level through
 * SlowLevelOver, which calls ShutdownGame(false) and then StartLevel. Digs raise tgtScore, and
 * Update eases the shown score toward it while launching pooled coins toward the top-left of the
 * screen. Losing the last life leads to GameOver, which saves the capped balance and tears down
 * with ShutdownGame(true).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One inspector-set entry of the coin layout: DistributeCoins gives numberOfTiles random tiles a
/// value of coins instead of the base value.
/// </summary>
[System.Serializable]
public class CoinDistributionLevel
{
	public int	coins;
	public int	numberOfTiles;

	public CoinDistributionLevel()
	{
	}
}

public class GamePanel : MonoBehaviour, ModalPopupDelegate
{
	public enum DynamicLblDirection
	{
		Up,
		Down,
		Left,
		Right
	}
	public const int MAX_SCORE = 85000;
	/// <summary>
	/// Each level advance adds one clone of chicken until the list holds this many, so at most 14
	/// advances add one.
	/// </summary>
	public const int MAX_CHICKENS = 15;
	/// <summary>
	/// At this many seconds left, Update turns the timer red and pulses the label once per second.
	/// </summary>
	protected const float SECONDS_REMAINING_RED = 10f;

	public float totalLevelSecs = 30;
	/// <summary>
	/// Rates at which Update moves the shown score toward tgtScore; the fast rate applies while the
	/// gap is at least 120.
	/// </summary>
	public float scoreIncPerSec = 44;
	public float scoreFastIncPerSec = 400;
	public int baseCoinsPerTile = 10;
	/// <summary>
	/// Random.Range with ints excludes its max, so the defaults take 10 to 49 coins per stun.
	/// </summary>
	public int coinLossOnStunMin = 10;
	public int coinLossOnStunMax = 50;
	/// <summary>
	/// Size of the coin pool built in Awake; while every pooled coin is in flight, no new coin
	/// launches.
	/// </summary>
	public int maxCoinsVisible = 10;

	public float coinSpawnWaitSecs = 0.4f;

	public UILabel scoreLbl;
	public UILabel timeLbl;
	public UISprite timerImg;
	public UIButton pauseBtn;

	public GameObject gameStage;
	public LilD_Player player;
	public Chicken chicken;
	public Terrain terrain;
	public Coin coinBase;
	public GameObject dynamicLbl;
	public GameObject droppedCoin;
	public UISprite[] lifeSprites;
	public GameObject treasurePFX;
	public CoinDistributionLevel[] coinDistributionLevels;
	public AudioClip coinSFX;

	/// <summary>
	/// Truncated display value, which eases toward tgtScore and can lag the real total.
	/// </summary>
	public int Score
	{
		get { return (int)score; }
	}

	/// <summary>
	/// True only from a countdown's GO until shutdown, and only while not paused.
	/// </summary>
	public bool Running
	{
		get { return running && !paused; }
	}

	public static GamePanel Instance
	{
		get { return sInstance; }
	}

	/// <summary>
	/// score is the animated display value; tgtScore is the real balance that digs add to and stuns
	/// take from.
	/// </summary>
	protected float score;
	protected float tgtScore;
	/// <summary>
	/// Seconds left in the round; after the last life is lost it is reused as a short delay before
	/// GameOver.
	/// </summary>
	protected float timer;

	protected GameObject dynamicLabelRoot;
	protected GameObject droppedCoinsRoot;
	protected bool running;
	protected bool paused;

	protected static GamePanel sInstance;

	/// <summary>
	/// SEC_INIT guards InitSec, so SEC_INFO is transformed only once per run.
	/// </summary>
	protected static bool SEC_INIT = false;
	protected static string SEC_INFO = "0xSECRET_KEY_PLACEHOLDER";

	protected List<Coin>	coinPool;
	protected Vector3		coinTgt;
	protected Vector3 		coinStart;
	protected float			coinTimer;
	/// <summary>
	/// Coins gained this round minus stun losses, floored at 0; SlowLevelOver uses it to choose its
	/// message.
	/// </summary>
	protected float			coinsThisLevel;
	protected ParticleSystem activeTreasurePFX;
	protected int			numRemainingLives;
	protected int			currLevel;
	protected List<Chicken> chickens;
	protected bool			pendingGameOver;
	/// <summary>
	/// Set when the player taps a target; a round that ends without it repeats instead of
	/// advancing.
	/// </summary>
	protected bool			playerMoved;

	/// <summary>
	/// Sets the static instance, builds the coin pool under a child of the terrain, and creates the
	/// roots for floating labels and dropped coins.
	/// </summary>
	private void Awake()
	{
		sInstance = this;
		chickens = new List<Chicken>();
		// The scene's chicken is the first list entry and the template for extra chickens;
		// ShutdownGame(true) reduces the list back to just it.
		chickens.Add(chicken);


		coinPool = new List<Coin>(maxCoinsVisible);
		GameObject coinContainer = new GameObject("Coins");
		coinContainer.transform.parent = terrain.transform;
		coinContainer.transform.localPosition = Vector3.zero;
		for (int i = 0; i < maxCoinsVisible; i++)
		{
			Coin newCoin = (Coin)Instantiate(coinBase);
			newCoin.transform.parent = coinContainer.transform;
			newCoin.transform.localPosition = Vector3.zero;
			newCoin.name = "Coin_" + i.ToString("00");
			coinPool.Add(newCoin);
		}

		// Coin flight target: left edge near the top of the viewport, 1.2 units nearer the camera
		// than the terrain.
		float camDist = (terrain.transform.position - Camera.main.transform.position).magnitude;
		coinTgt = Camera.main.ViewportToWorldPoint(new Vector3(0,0.97f, camDist - 1.2f));

		dynamicLabelRoot = NGUITools.AddChild(gameObject);
		dynamicLabelRoot.name = "DynLblRoot";
		dynamicLabelRoot.transform.parent = transform;
		dynamicLabelRoot.transform.localPosition = Vector3.zero;
		dynamicLabelRoot.transform.localScale = Vector3.one;

		// Created under this panel but moved under the game stage, so HideStage also hides dropped
		// coins.
		droppedCoinsRoot = NGUITools.AddChild(gameObject);
		droppedCoinsRoot.name = "DropCoinsRoot";
		droppedCoinsRoot.transform.parent = gameStage.transform;
		droppedCoinsRoot.transform.localPosition = Vector3.zero;
		droppedCoinsRoot.transform.localScale = Vector3.one;
	}

	private void Start()
	{
		float aspRatio = 16.0f/9.0f;
		if (Camera.main.aspect < aspRatio)
		{
			//Recenter for 4:3
			float percDiff = 1.0f - Camera.main.aspect / aspRatio;
			// On a 4:3 screen, aspect 1.333 against 1.778 gives percDiff 0.25, so the camera moves
			// -1.75 along its forward axis.
			float newForward = -7.0f * percDiff;
			Camera.main.transform.Translate(0,0, newForward);
		}
	}

	public void HideStage(bool hide)
	{
		NGUITools.SetActive(gameStage, !hide);
	}

	/// <summary>
	/// Shared setup for every round. fullRestart resets the level and lives and loads the saved
	/// balance as the starting score. Otherwise score snaps to tgtScore, and levelProgress raises
	/// the level and adds a chicken while under MAX_CHICKENS.
	/// </summary>
	protected void Startup(bool fullRestart, bool levelProgress)
	{
		JovianUtils.FadeIn(0.0f, 0.7f);

		pendingGameOver = false;
		playerMoved = false;

		bool	addChicken = false;

		coinsThisLevel = 0;
		if (fullRestart)
		{
			RefreshMuteState();
			currLevel = 0;
			// A new game starts from the saved balance, so the shown score is the running total
			// across games.
			score = EarnedCoins();
			tgtScore = score;
			numRemainingLives = lifeSprites.Length;
			foreach (UISprite lifeSprite in lifeSprites)
			{
				lifeSprite.spriteName = "Life";
			}
			HideStage(false);
		}
		else 
		{
			if (levelProgress)
			{
				currLevel++;
				if (chickens.Count < MAX_CHICKENS)
				{
					addChicken = true;
					//Add an additional chicken.
					Chicken addChick = (Chicken)Instantiate(chicken);
					chickens.Add(addChick);
				}
			}
			// Any score still animating from the previous round jumps to its target.
			score = tgtScore;
		}

		scoreLbl.text = score.ToString("0");

		coinTimer = 0.0f;
		timer = totalLevelSecs;
		timeLbl.text = timer.ToString("0");
		timerImg.color = timeLbl.color = Color.green;
		timerImg.fillAmount = 1.0f;

		DistributeCoins();

		paused = false;
		player.GameAboutToStart();

		foreach (Chicken birdNut in chickens)
		{
			birdNut.GameAboutToStart();

			//NUCLEAR BOMB (just in case)
			int killer = 40;
			while (killer-- > 0)
			{
				TerrainTile startTile = RandomTile();
				if (startTile.Occupant == null || killer == 0)
				{
					birdNut.Teleport(startTile);
					if (startTile.Occupant != null)
						Debug.Log("<**WARNING**>Cospatial chickens!  Curr: " + startTile.Occupant.name + " New: " + birdNut.name);
					startTile.Occupant = birdNut.gameObject;
					break;
				}
			}
		}
		
		
		// Only the newest chicken, last in the list, plays the fall-in.
		chickens[chickens.Count - 1].FallFromSky();

		// A new game or a repeated level gets the 3-2-1 count; an advanced level gets the shorter
		// message.
		if (fullRestart || !levelProgress)
			StartCoroutine(CountDownStartGame());
		else StartCoroutine(CountDownStartLevel(addChicken));
	}

	public void StartGame()
	{
		Startup(true, false);
	}

	/// <summary>
	/// Shows 3, 2, 1 one second apart, then GO. Only after that does it set running and start the
	/// actors; pause is disabled during the count.
	/// </summary>
	protected IEnumerator	CountDownStartGame()
	{
		int numSecs = 3;
		Vector3	pos = new Vector3(0,-3,0);

		pauseBtn.isEnabled = false;
		while (numSecs >= 1)
		{
			SpawnDynamicLbl(pos, numSecs.ToString());
			--numSecs;
			yield return new WaitForSeconds(1.0f);
		}
		SpawnDynamicLbl(pos, "GO!");
		running = true;
		foreach (Chicken chick in chickens)
		{	
			chick.GameStarting();
		}
		player.GameStarting();
		pauseBtn.isEnabled = true;
	}

	public void StartLevel(bool progress)
	{
		Startup(false, progress);
	}
	
	/// <summary>
	/// Shows the message after 0.5 s and GO 1.5 s later, then starts the actors.
	/// </summary>
	protected IEnumerator	CountDownStartLevel(bool addedChicken)
	{
		Vector3	pos = new Vector3(0,-3,0);

		pauseBtn.isEnabled = false;
		yield return new WaitForSeconds(0.5f);
		SpawnDynamicLbl(pos, (addedChicken ? "NEW ROOSTER!" : "NEXT LEVEL"));
		yield return new WaitForSeconds(1.5f);
		SpawnDynamicLbl(pos, "GO!");
		running = true;
		foreach (Chicken chick in chickens)
		{	
			chick.GameStarting();
		}
		player.GameStarting();
		pauseBtn.isEnabled = true;
	}

	/// <summary>
	/// Applies the menu's mute flag to the player, this object's audio source and every chicken.
	/// Startup calls it only on a full restart; OnResumeGame calls it on every resume.
	/// </summary>
	protected void	RefreshMuteState()
	{
		bool mute = GameMainMenu.Instance.Mute;
		player.Mute = mute;
		audio.mute = mute;
		foreach (Chicken chick in chickens)
		{
			chick.Mute = mute;
		}
	}

	/// <summary>
	/// Integer Random.Range excludes its max, so this picks from a 4 by 7 grid: x 0 to 3, y 0 to 6.
	/// </summary>
	protected TerrainTile RandomTile()
	{
		int tile_x = UnityEngine.Random.Range(0, 4);
		int tile_y = UnityEngine.Random.Range(0, 7);

		return terrain.GetTile(tile_x, tile_y);
	}

	/// <summary>
	/// Resets every tile to baseCoinsPerTile. Then, for each level, it sets numberOfTiles tiles
	/// that still hold the base value to level.coins, so levels do not overwrite each other. Each
	/// level gets 100 draws, so a crowded grid can leave it short.
	/// </summary>
	protected void	DistributeCoins()
	{
		terrain.Reset(baseCoinsPerTile);

		foreach (CoinDistributionLevel level in coinDistributionLevels)
		{
			int nuclearBomb = 100;
			int numToDistribute = level.numberOfTiles;
			while (numToDistribute > 0)
			{
				if (nuclearBomb-- <= 0)
					break;
				TerrainTile startTile = RandomTile();
				if (startTile.Coins == baseCoinsPerTile)
				{
					numToDistribute--;
					startTile.Coins = level.coins;
				}
			}
		}
	}

	/// <summary>
	/// Returns the first pooled coin not in flight, or null when all are busy.
	/// </summary>
	protected Coin	GetAvailableCoin()
	{
		foreach (Coin c in coinPool)
		{
			if (!c.Running)
				return c;
		}

		return null;
	}

	/// <summary>
	/// Does nothing while paused. While running, it counts the timer down; in both cases it then
	/// eases the shown score and launches coins.
	/// </summary>
	private void Update()
	{
		if (paused)
			return;

		if (running)
		{
			// After the last life, timer holds the 0.5 s delay set by OnPlayerStunned, and
			// GameOver runs when it expires.
			if (pendingGameOver)
			{
				timer -= Time.deltaTime;
				if (timer < 0)
				{
					timer = 0;
					GameOver();
				}
			}
			else if (timer > 0)
			{
				timer -= Time.deltaTime;
				if (timer < 0)
					timer = 0;

				// The label shows whole seconds rounded up: 9.4 s floors to 9 and shows 10.
				// prevSec reads the label back, and this method and Startup keep it a whole
				// number.
				int floorSecs = Mathf.FloorToInt(timer);
				int numSecs = (floorSecs % 60) + 1;
				int prevSec = int.Parse(timeLbl.text);
				timeLbl.text = numSecs.ToString();

				timerImg.fillAmount = timer / totalLevelSecs;
				// Turns red once fillAmount is at or below 10/totalLevelSecs, which is 10 s left
				// with the default 30.
				timerImg.color = timeLbl.color = (timerImg.fillAmount > SECONDS_REMAINING_RED / totalLevelSecs) ? Color.green : Color.red;
				//Flash if 10 or less
				if (prevSec != numSecs && numSecs <= SECONDS_REMAINING_RED)
				{
					// The pulse restarts only when the displayed second changes, so it plays once
					// per second.
					UITweener scaleTweener = timeLbl.GetComponent<UITweener>();
					scaleTweener.ResetToBeginning();
					scaleTweener.PlayForward();
				}
			}
			else
			{
				// LevelOver pauses the game, so Update returns early afterwards and this branch
				// runs once per round.
				timeLbl.text = "0";
				LevelOver();
			}
		}

		// Moves 400/s when at least 120 behind, otherwise 44/s, and 44/s downward after a stun
		// loss. For example, 300 behind at 60 fps adds about 6.7 per frame. Only an upward
		// overshoot is clamped to the target.
		if (score != tgtScore)
		{
			if (tgtScore > score)
			{
				if (tgtScore - score >= 120.0f)
				{
					score += scoreFastIncPerSec * Time.deltaTime;
				}
				else
				{
					score += scoreIncPerSec * Time.deltaTime;
				}
			}
			else
				score -= scoreIncPerSec * Time.deltaTime;
			if (score > tgtScore)
				score = tgtScore;
			else if (score < 0.0f)
			{
				score = 0.0f;
			}

			scoreLbl.text = Mathf.FloorToInt(score).ToString();
			// While the score is moving, one pooled coin flies from the last dug tile every
			// coinSpawnWaitSecs. With no coin free, the timer stays at zero so the next frame
			// retries.
			if (coinTimer <= 0.0f)
			{
				coinTimer = coinSpawnWaitSecs;
				Coin c = GetAvailableCoin();
				if (c != null)
				{
					audio.PlayOneShot(coinSFX);
					c.Run(coinStart, coinTgt);
				}
				else
				{
					coinTimer = 0.0f;
				}
			}
			else
				coinTimer -= Time.deltaTime;
		}
		else
		{
			// The sparkles stop once the shown score has caught up.
			StopTreasurePFX();
		}

	}

	/// <summary>
	/// Clears every AvoidChicken link, then checks each unlinked chicken's 0.25-unit neighbourhood
	/// on layer 11. Every chicken found there is told to avoid the one with the highest ChickenId,
	/// which avoids none. For example, if chickens 2 and 5 overlap, 2 avoids 5.
	/// </summary>
	private void LateUpdate()
	{
		if (!paused && running)
		{
			foreach (Chicken bird1 in chickens)
			{
				bird1.AvoidChicken = null;
			}
			foreach(Chicken bird in chickens)
			{
				if (bird.AvoidChicken == null)
				{
					Chicken highestChick = null;
					Collider[] colliders = Physics.OverlapSphere(bird.transform.position, 0.25f, 1 << 11);
					if (colliders.Length > 1)
					{
						foreach (Collider sc in colliders)
						{
							Chicken chick = sc.gameObject.GetComponent<Chicken>();
							if (chick != null)
							{
								if (highestChick == null || chick.ChickenId > highestChick.ChickenId)
								{
									highestChick = chick;
								}
							}
						}
						foreach (Collider sc in colliders)
						{
							Chicken chick = sc.gameObject.GetComponent<Chicken>();
							if (chick != null)
							{
								if (chick != highestChick)
								{
									chick.AvoidChicken = highestChick;
								}
								else
									chick.AvoidChicken = null;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Ends the game after the last life: saves the balance, shows the game-over screen through the
	/// menu, and shuts down with a score reset so the next StartGame reloads the saved balance.
	/// </summary>
	protected void	GameOver()
	{
		// The derived value must be ready before the write.
		InitSec();
		// The target score, which the shown score may still be counting toward, is clamped before
		// it is saved, so the stored balance never exceeds MAX_SCORE.
		score = Mathf.Min((int)tgtScore, MAX_SCORE);
		tgtScore = score;
		SecurePlayerPrefs.SetString("totalCoins", score.ToString(), SEC_INFO);
		if (score >= MAX_SCORE)
			ModalPopup.ShowOkMsg("Max Coins", "You have reached the maxiumum coins that can be earned.  See the Redeem page from the main menu for instructions for spending them.  Once you have redeemed them, you can earn coins again.");
		GameMainMenu.Instance.OnShowGameOver();
		ParseHandler.AnalyticsEvent("EarnedCoins", score.ToString());
		ShutdownGame(true);
	}

	/// <summary>
	/// Shows an end-of-round message for two seconds, then tears down without a score reset and
	/// starts the next round. Without progress the level repeats with TRY AGAIN!. With progress and
	/// under twice baseCoinsPerTile net this round (20 by default), it shows WHEW!; otherwise it
	/// shows a random cheer.
	/// </summary>
	protected IEnumerator	SlowLevelOver(bool progress)
	{
		pauseBtn.isEnabled = false;
		StopTreasurePFX();
		string displayStr = "TRY AGAIN!";
		if (progress)
		{
			if (coinsThisLevel < baseCoinsPerTile * 2)
			{
				displayStr = "WHEW!";
			}
			else
			{
				string[] lvlStrings = { "GREAT!", "AWESOME!", "GOOD JOB!", "NICE!", "WHEW!" };
				int val = UnityEngine.Random.Range(0, lvlStrings.Length - 1);
				displayStr = lvlStrings[val];
			}
		}
		SpawnDynamicLbl(new Vector3(0,-3,0), displayStr);
		yield return new WaitForSeconds(2.0f);
		ShutdownGame(false);
		StartLevel(progress);

		pauseBtn.isEnabled = true;
	}

	/// <summary>
	/// Pauses everything first. If the player never tapped a target, a popup explains, and its OK
	/// repeats the level; otherwise the level advances.
	/// </summary>
	protected void	LevelOver()
	{
		PauseInternal();
		if (!playerMoved)
		{
			ModalPopup.ShowOkMsg("Let's try that again...", "You need to tap on the ground to show Lil' d where to dig!", this, "NoInput");
		}
		else
			StartCoroutine(SlowLevelOver(true));
	}


	/// <summary>
	/// LevelOver opens the only popup that uses this panel as its delegate, so userData is not
	/// checked.
	/// </summary>
	public void OnModalPopupOk(string userData)
	{
		StartCoroutine(SlowLevelOver(false));
	}

	public void OnModalPopupCancel(string userData)
	{
	}

	/// <summary>
	/// Transforms SEC_INFO in place on first use. Every read and write of the stored balance calls
	/// it first, so all use the same derived value.
	/// </summary>
	protected static void InitSec()
	{
		if (!SEC_INIT)
		{
			SEC_INIT = true;
			SEC_INFO = SEC_INFO.Replace("-", "X").Replace("q", "R").Replace("4", "*").Replace("0x", string.Empty);
		}
	}

	/// <summary>
	/// int.Parse throws if the stored string is not a whole number; with nothing saved, the default
	/// "0" gives 0.
	/// </summary>
	public static int	EarnedCoins()
	{
		InitSec();
		return int.Parse(SecurePlayerPrefs.GetString("totalCoins", "0", SEC_INFO));
	}

	/// <summary>
	/// Reads the saved balance, subtracts numToRedeem, writes the result back and reports the
	/// amount redeemed.
	/// </summary>
	public static void	RedeemCoins(int numToRedeem)
	{
		int	tot = EarnedCoins() - numToRedeem;
		InitSec();
		SecurePlayerPrefs.SetString("totalCoins", tot.ToString(), SEC_INFO);
		ParseHandler.AnalyticsEvent("RedeemCoins", numToRedeem.ToString());
	}

	/// <summary>
	/// Used on a stun with lives left. Spawns 3 to 9 visual coins at pos and takes the loss from
	/// both tgtScore and this round's tally, each floored at 0. The loss label drifts sideways.
	/// </summary>
	protected void	SpawnDroppedCoins(Vector3 pos)
	{
		int numCoins = UnityEngine.Random.Range(3,10);
		while (numCoins-- > 0)
		{
			GameObject droppedCoinInstance = (GameObject)Instantiate(droppedCoin);
			droppedCoinInstance.transform.parent = droppedCoinsRoot.transform;
			droppedCoinInstance.transform.position = pos;
		}

		int numLostCoins = UnityEngine.Random.Range(coinLossOnStunMin, coinLossOnStunMax);
		tgtScore -= numLostCoins;
		if (tgtScore < 0)
			tgtScore = 0;
		coinsThisLevel -= numLostCoins;
		if (coinsThisLevel < 0)
			coinsThisLevel = 0;
		SpawnDynamicLbl(pos, "-" + numLostCoins, DynamicLblDirection.Right);
	}

	/// <summary>
	/// With 3 icons, the first stun dims icon 2 and the second dims icon 1, each costing coins. The
	/// third dims icon 0, sets the 0.5 s delay and lets Update call GameOver, with no coin loss.
	/// </summary>
	public void OnPlayerStunned()
	{
		if (numRemainingLives > 1)
		{
			numRemainingLives--;
			lifeSprites[numRemainingLives].spriteName = "Life_BG";
			SpawnDroppedCoins(player.transform.position);
		}
		else
		{
			lifeSprites[0].spriteName = "Life_BG";
			pendingGameOver = true;
			timer = 0.5f;
			pauseBtn.isEnabled = false;
		}
	}

	public void OnPlayerSetTarget()
	{
		playerMoved = true;
	}

	public void OnPlayerStartDig()
	{

	}

	/// <summary>
	/// Picks the chicken nearest the player by squared distance, which keeps the ordering without a
	/// square root. The huge start value lets any listed chicken win.
	/// </summary>
	public void OnPlayerStopDig()
	{
		float dist = 100000000.0f;
		Chicken chick = null;

		foreach (Chicken bird in chickens)
		{
			float testDist = (player.transform.position - bird.transform.position).sqrMagnitude;
			if (testDist < dist)
			{
				dist = testDist;
				chick = bird;
			}
		}
		if (chick != null)
		{
			chick.GoPostal();
		}
	}

	/// <summary>
	/// Keeps one particle effect: created under the game stage on the first dig, then reused and
	/// moved to each dig.
	/// </summary>
	protected void	SpawnTreasurePFX(Vector3 pos)
	{
		if (activeTreasurePFX == null)
		{
			GameObject pfx = (GameObject)Instantiate(treasurePFX);
			pfx.transform.parent = gameStage.transform;
			pfx.transform.localPosition = Vector3.zero;
			activeTreasurePFX = pfx.GetComponentInChildren<ParticleSystem>();
			activeTreasurePFX.Play();
		}
		else
		{
			if (!activeTreasurePFX.isPlaying)
				activeTreasurePFX.Play();
		}
		activeTreasurePFX.transform.position = pos;
	}

	/// <summary>
	/// Clear after Stop also removes particles already emitted.
	/// </summary>
	protected void	StopTreasurePFX()
	{
		if (activeTreasurePFX != null)
		{
			activeTreasurePFX.Stop();
			activeTreasurePFX.Clear();
		}
	}

	/// <summary>
	/// Floating text that tweens upward by default.
	/// </summary>
	public void	SpawnDynamicLbl(Vector3 pos, string txt)
	{
		SpawnDynamicLbl(pos, txt, DynamicLblDirection.Up);
	}

	/// <summary>
	/// Places a prefab label at pos's screen spot, clamped toward the middle: y to 0.31..0.69, and
	/// x to 0.3..0.7 for text longer than four characters. The prefab's tween to value is an
	/// offset: Up adds it and Down subtracts it. Left and Right both move sideways by its y amount,
	/// toward the screen's middle.
	/// </summary>
	public void	SpawnDynamicLbl(Vector3 pos, string txt, DynamicLblDirection dir)
	{
		GameObject lbl = NGUITools.AddChild(dynamicLabelRoot, dynamicLbl);
		UILabel uiLbl = lbl.GetComponent<UILabel>();
		uiLbl.text = txt;

		Vector3 vPos = Camera.main.WorldToViewportPoint(pos);
		if (vPos.x < 0.3f && txt.Length > 4)
			vPos.x = 0.3f;
		else if (vPos.x > 0.7f && txt.Length > 4)
			vPos.x = 0.7f;
		if (vPos.y < 0.31f)
			vPos.y = 0.31f;
		else if (vPos.y > 0.69f)
			vPos.y = 0.69f;
		vPos.z = 0.0f;
		// Game-camera viewport coordinates are mapped through the UI camera, so the label overlays
		// the world point.
		vPos = UICamera.mainCamera.ViewportToWorldPoint(vPos);
		uiLbl.transform.position = vPos;

		TweenPosition tp = lbl.GetComponent<TweenPosition>();
		tp.from = uiLbl.transform.localPosition;
		if (dir == DynamicLblDirection.Up)
			tp.to = tp.to + uiLbl.transform.localPosition;
		else if (dir == DynamicLblDirection.Down)
			tp.to = uiLbl.transform.localPosition - tp.to;
		else
		{
			Vector3 tmpVec = tp.to;
			tmpVec.x = tmpVec.y;
			tmpVec.y = 0.0f;
			if (Camera.main.WorldToViewportPoint(pos).x < 0.5f)
			{
				tp.to = tmpVec + uiLbl.transform.localPosition;
			}
			else
			{
				tp.to = uiLbl.transform.localPosition - tmpVec;
			}
		}
	}

	/// <summary>
	/// Adds the tile's coins to the target and the round tally, and records the tile as the coin
	/// launch point. If the score was idle, coinTimer is zeroed so the first coin flies next frame.
	/// </summary>
	public void	PlayerDigComplete(TerrainTile tile)
	{
		if (score == tgtScore || coinTimer < 0.0f)
		{
			coinTimer = 0.0f;
		}
		tgtScore += tile.Coins;
		coinsThisLevel += tile.Coins;
		coinStart = tile.transform.localPosition;
		SpawnDynamicLbl(tile.transform.position, "+" + tile.Coins.ToString());
		SpawnTreasurePFX(coinStart);
	}

	/// <summary>
	/// Freezes the actors and any playing effect; Update and LateUpdate skip their work while
	/// paused.
	/// </summary>
	protected void	PauseInternal()
	{
		paused = true;
		foreach (Chicken chick in chickens)
		{
			chick.Pause(true);
		}
		player.Pause(true);
		if (activeTreasurePFX != null && activeTreasurePFX.isPlaying)
			activeTreasurePFX.Pause();
	}

	public void	OnPauseBtn()
	{
		if (!paused)
		{
			PauseInternal();
			GameMainMenu.Instance.OnPauseGame();
		}
	}

	/// <summary>
	/// Mute is reapplied because the pause panel can change it.
	/// </summary>
	public void OnResumeGame()
	{
		if (paused)
		{
			RefreshMuteState();
			paused = false;
			foreach (Chicken chick in chickens)
			{
				chick.Pause(false);
			}
			player.Pause(false);
			if (activeTreasurePFX != null && activeTreasurePFX.isPaused)
				activeTreasurePFX.Play();
		}
	}

	/// <summary>
	/// With resetScore, the score is zeroed and every chicken but the first is destroyed, leaving
	/// the template alone in the list. Without it, all chickens are reset with their index and
	/// kept. In both cases the pool coins sleep and all labels and dropped coins are destroyed.
	/// </summary>
	protected void	ShutdownGame(bool resetScore)
	{
		running = false;

		if (resetScore)
		{
			score = 0.0f;
			tgtScore = 0.0f;
		}

		player.Reset(false);
		Chicken.PrepForReset();
		for (int i = chickens.Count - 1; i >= 0; i--)
		{
			if (!resetScore || i == 0)
			{
				chickens[i].Reset(false, i);
			}
			else
			{
				Destroy(chickens[i].gameObject);
			}
		}
		if (resetScore)
		{
			chickens.Clear();
			chickens.Add(chicken);
		}

		foreach (Coin c in coinPool)
		{
			c.Sleep();
		}

		int count = dynamicLabelRoot.transform.childCount;
		for (int i = count - 1; i >= 0; i--)
		{
			Destroy(dynamicLabelRoot.transform.GetChild(i).gameObject);
		}

		count = droppedCoinsRoot.transform.childCount;
		for (int i = count - 1; i >= 0; i--)
		{
			Destroy(droppedCoinsRoot.transform.GetChild(i).gameObject);
		}

		StopTreasurePFX();
	}

	/// <summary>
	/// Quit path used by the game-over and pause panels: tears down with a score reset and returns
	/// to the menu.
	/// </summary>
	public void	StopGame()
	{
		ShutdownGame(true);
		GameMainMenu.Instance.OnQuitGame();
	}
}
