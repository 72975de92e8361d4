/*
 * Runs one player character through idle, moving, digging and stunned states, switching animation
 * triggers, looping audio and particle effects in SetState. A tile request from SetTarget is held
 * in pendingTile until LateUpdate makes it currTile and starts the walk. On arrival Update digs
 * that tile in timed stages until TerrainTile.NextState reports completion, then tells GamePanel.
 * A Chicken can call Stun to interrupt any state, followed by a timed immunity window, and Pause
 * freezes or resumes animation, effects and sound.
 */
using UnityEngine;

public class LilD_Player : MonoBehaviour {
	public GameObject digPFX;
	public GameObject stunPFX;

	public AudioClip barkSFX;
	public AudioClip digSFX;
	public AudioClip moveSFX;
	public AudioClip pantSFX;
	public AudioClip yelpSFX;
	public AudioClip dizzySFX;
	
	public float movementSpeed = 10.0f;
	public float turningSpeed = 60.0f;
	public float secondsPerDigStage = 3.0f; //in seconds
	public float stunnedSecs = 2.5f; //in seconds

	public float radius = 0.3f;

	/// <summary>
	/// Counted from the start of a stun, so with stunnedSecs 2.5 the player can be stunned again 1
	/// second after recovering.
	/// </summary>
	protected float postStunnedShieldSecs = 3.5f;

	//private things
	protected static LilD_Player sInstance = null;
	/// <summary>
	/// Holds whichever instance ran Awake last, and is null before any Awake.
	/// </summary>
	public static LilD_Player Instance { get { return sInstance; } }

	protected Animator anim;
	protected float pauseAnimSpeed;

	protected Vector3 tgtPos;

	protected TerrainTile currTile = null;
	/// <summary>
	/// Requests made during a frame wait here until LateUpdate, after every Update of that frame.
	/// </summary>
	protected TerrainTile pendingTile = null;

	protected enum State
	{
		Idle,
		Moving,
		Digging,
		Stunned
	}

	protected State state = State.Idle;
	/// <summary>
	/// Seconds left in the current dig stage or stun, set only when Digging or Stunned is entered.
	/// </summary>
	protected float stateTimer;
	public bool Moving { get { return state == State.Moving; } }
	public bool Digging { get { return state == State.Digging; } }
	public bool Stunned { get { return state == State.Stunned; } }
	
	/// <summary>
	/// Zero means a stun is refused until Time.time exceeds postStunnedShieldSecs.
	/// </summary>
	protected float lastStunTime = 0;

    public bool Mute { set { audio.mute = value; } }
    
	protected Vector3 initialPos;
	protected Quaternion initialRot;
	
	protected ParticleSystem activeDigPFX;
	protected ParticleSystem activeStunPFX;
	
	protected Chicken attacker; //who stunned player last


	void Awake() {
		sInstance = this;

		initialPos = transform.position;		
		initialRot = transform.rotation;
		
		anim = GetComponentInChildren<Animator>();
	}
	
	// Use this for initialization
	void Start()
	{
		tgtPos = transform.position;
	}

	/// <summary>
	/// Destroys the effect objects so the next spawn instantiates fresh ones, and sets Idle
	/// directly rather than through SetState, so no pant loop starts and no stop-dig notice is
	/// sent.
	/// </summary>
	public void Reset(bool setPos)
	{
		if (setPos) {
			transform.position = initialPos;
			transform.rotation = initialRot;
		}
		
		currTile = null;
		pendingTile = null;
		tgtPos = initialPos;
		
		lastStunTime = 0;
		attacker = null;
		if (activeDigPFX != null) {
			activeDigPFX.Stop();
			activeDigPFX.Clear();
			Destroy(activeDigPFX.gameObject);
			activeDigPFX = null;
		}
		if (activeStunPFX != null) {
			activeStunPFX.Stop();
			activeStunPFX.Clear();
			Destroy(activeStunPFX.gameObject);
			activeStunPFX = null;
		}
		
		anim.speed = 1; //unpause 
		
		state = State.Idle;
		audio.Stop();
		anim.SetTrigger("Idle");
	}
	
	/// <summary>
	/// The effect is instantiated once and reused; its root shares the player's parent, so copying
	/// the player's local pose onto that root places the effect on the player.
	/// </summary>
	protected void SpawnDigPFX() {
		if (activeDigPFX == null) {
			GameObject createObj = GameObject.Instantiate(digPFX) as GameObject;		
			createObj.transform.parent = transform.parent;		//all particle systems are child of levl
			activeDigPFX = createObj.GetComponentInChildren<ParticleSystem>();
		}
		
		activeDigPFX.Play();
		activeDigPFX.gameObject.transform.parent.transform.localPosition = transform.localPosition;		//place the effects where the player is
		activeDigPFX.gameObject.transform.parent.transform.localRotation = transform.localRotation;
	}
	
	protected void SpawnStunPFX() {
		if (activeStunPFX == null) {
			GameObject createObj = GameObject.Instantiate(stunPFX) as GameObject;		
			createObj.transform.parent = transform.parent;		//all particle systems are child of levl
			activeStunPFX = createObj.GetComponentInChildren<ParticleSystem>();
		}
		
		activeStunPFX.Play();
		activeStunPFX.gameObject.transform.parent.transform.localPosition = transform.localPosition;		//place the effects where the player is
		activeStunPFX.gameObject.transform.parent.transform.localRotation = transform.localRotation;
	}
	
	/// <summary>
	/// Only stops emission and keeps the object for reuse by SpawnDigPFX.
	/// </summary>
	protected void StopDigPFX() {
		if (activeDigPFX != null) {
			activeDigPFX.Stop();
		}
	}
	
	protected void StopStunPFX() {
		if (activeStunPFX != null) {
			activeStunPFX.Stop();
		}
	}
	
	/// <summary>
	/// Calls for the current state return early, so timers and sounds are not restarted. The old
	/// state's exit work runs before the new state's entry, which keeps OnPlayerStopDig paired with
	/// OnPlayerStartDig.
	/// </summary>
	protected void SetState(State newState)
	{
		if (state == newState)
			return;

		if (state == State.Digging)
		{
			StopDigPFX();
			GamePanel.Instance.OnPlayerStopDig();
		}else
		if (state == State.Stunned)
		{
			StopStunPFX();
		}

		state = newState;
		if (state == State.Moving)
		{
			anim.SetTrigger("Walk");
			audio.loop = true;
			audio.clip = moveSFX;
			audio.Play();
		}else
		if (state == State.Digging)
		{
			GamePanel.Instance.OnPlayerStartDig();
			SpawnDigPFX();
			anim.SetTrigger("Dig");
			stateTimer = secondsPerDigStage;

			if (currTile != null)
				currTile.DisableGlow();

			audio.loop = true;
			audio.clip = digSFX;
			audio.Play();
		}else
		if (state == State.Stunned)
		{
			SpawnStunPFX();
			anim.SetTrigger("Stun");
			stateTimer = stunnedSecs;

			audio.loop = false;
			audio.clip = yelpSFX;
			audio.Play();

			if (currTile != null)
				currTile.DisableGlow();
			GamePanel.Instance.SpawnDynamicLbl(transform.position, "STUNNED!", GamePanel.DynamicLblDirection.Down);
			GamePanel.Instance.OnPlayerStunned();
		}else
		{
			anim.SetTrigger("Idle");
			audio.loop = true;
			audio.clip = pantSFX;
			audio.Play();
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		// While the game is not running, movement and all timers stay frozen.
		if (!GamePanel.Instance.Running)
			return;
		
		if (state == State.Moving)
		{
			if (transform.position != tgtPos)
			{
				// MoveTowards never overshoots: at speed 10 and a 0.02 s frame it moves 0.2 units,
				// ending exactly on tgtPos so the check above eventually fails.
				transform.position = Vector3.MoveTowards(transform.position, tgtPos, (movementSpeed * Time.deltaTime));		//stop when it reaches tgd
				Vector3 direction = tgtPos - transform.position;
				if (direction != Vector3.zero)
				{
					Quaternion lookAt = Quaternion.LookRotation(direction);
					// The blend factor is large, e.g. 60 × 0.016 = 0.96, so the turn almost snaps
					// each frame.
					transform.rotation = Quaternion.Lerp( transform.rotation, lookAt, turningSpeed * Time.deltaTime);
				}
			}else
			{			
				//do not start digging if currTile is fully dug up
				if (currTile != null && !currTile.IsFullyDug())
					SetState(State.Digging);
				else SetState(State.Idle);
			}
		}else if (state == State.Stunned)
		{
			stateTimer -= Time.deltaTime;
			FaceAttacker();
			
			if (stateTimer <= 0)
				SetState(State.Idle);					
			else if (stateTimer < 1.1f && audio.clip == yelpSFX)
			{
				// With stunnedSecs 2.5 the yelp plays for about 1.4 s before the dizzy loop; the
				// clip check makes this switch happen once.
				audio.Stop();
				audio.loop = true;
				audio.clip = dizzySFX;
				audio.Play();
			}
			
		}else if (state == State.Digging)
		{
			stateTimer -= Time.deltaTime;
			if (stateTimer <= 0)
			{
				//goes to next iteration, do next dig stage
				if (!currTile.NextState())
				{
					// NextState returning false means more stages remain, so another full stage
					// starts.
					stateTimer = secondsPerDigStage;
				}else 
				{
					GamePanel.Instance.PlayerDigComplete(currTile);
					SetState(State.Idle);
				}
				
			}
		}
	}
	
	
	void LateUpdate()
	{
		// A request arriving while stunned or not running is discarded, not kept for later.
		if (pendingTile != null)
		{
			if (GamePanel.Instance.Running && !Stunned)
			{
				currTile = pendingTile;
				pendingTile = null;
				
				tgtPos = currTile.transform.position;
				
				// When the player already stands on the tile the state is left unchanged, so no
				// digging starts.
				if (transform.position != tgtPos)
					SetState(State.Moving);
			}else
			{
				pendingTile = null;
			}
		}
	}
	
	public void Pause(bool pause)
	{
		if (pause) {
			// The saved speed is restored by Pause(false).
			pauseAnimSpeed = anim.speed;
			anim.speed = 0;
			if (activeDigPFX != null && activeDigPFX.isPlaying)
				activeDigPFX.Pause();
			if (activeStunPFX != null && activeStunPFX.isPlaying)
				activeStunPFX.Pause();
			if (audio.isPlaying)
				audio.Pause();
		}else {
			anim.speed = pauseAnimSpeed;
			if (activeDigPFX != null && activeDigPFX.isPaused)
			{
				// Resuming and then stopping lets a dig effect paused after digging ended finish
				// its particles instead of staying frozen.
				activeDigPFX.Play();
				
				if (state != State.Digging)
					activeDigPFX.Stop();
			}
			
			if (activeStunPFX != null && activeStunPFX.isPaused)
				activeStunPFX.Play();
			// Only looping clips resume, so a paused one-shot yelp stays silent.
			if (audio.loop)
				audio.Play();
		}
	}
	
	public void GameAboutToStart()
	{
		transform.position = initialPos;
		transform.rotation = initialRot;
	}
	
	public void GameStarting()
	{
	}
	
	protected void FaceAttacker()
	{
		if (attacker != null && attacker.IsAttacking)
		{
			Vector3 direction = attacker.transform.position - transform.position;
			if (direction != Vector3.zero)
			{
				Quaternion lookAt = Quaternion.LookRotation(direction);
				transform.rotation = Quaternion.Lerp( transform.rotation, lookAt, turningSpeed * Time.deltaTime);
			}
		}
	}

	/// <summary>
	/// Checks only the immunity window, not whether the player is already stunned.
	/// </summary>
	public bool CanBeStunned() {
		float now = Time.time;
		return now - lastStunTime > postStunnedShieldSecs;
	}

	public void Stun(Chicken byThisChicken)
	{
		if (!Stunned)
		{
			float now = Time.time;
			// For example, a stun at 10.0 blocks another at 13.0 (3.0 is not above 3.5) but allows
			// one at 13.6.
			if (now - lastStunTime > postStunnedShieldSecs) {
				lastStunTime = now;

				attacker = byThisChicken;
				//place the player just in front of the attacking chicken
				Vector3 pos = attacker.transform.TransformPoint(0, 0, 0.5f);
				transform.position = pos;
				
				SetState(State.Stunned);
			}
		}
	}
	
	/// <summary>
	/// currTile is kept, so on arrival Update may start digging it if it is not fully dug.
	/// </summary>
	public void SetTarget(Vector3 pos)
	{
		if (!GamePanel.Instance.Running)
			return;
		
		if (!Stunned) //cant set target if stunned
		{
			tgtPos = pos;
			SetState(State.Moving);
		}
	}
	
	public bool SetTarget(TerrainTile tile)
	{
		if (!GamePanel.Instance.Running)
			return false;
		
		if (!Stunned) //cant set target if stunned
		{
			// A request for the tile already being dug returns false and changes nothing.
			if (state != State.Digging || tile != currTile)
			{
				pendingTile = tile;
				GamePanel.Instance.OnPlayerSetTarget();
				
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Squared so callers can compare against squared distances.
	/// </summary>
	public float RadiusSqr { get { return radius * radius; } }

}
