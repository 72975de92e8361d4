/*
 * A rooster runs a per-frame state machine: it falls onto a landing spot, rests for a random time,
 * walks to a free tile, and after GoPostal runs at LilD_Player.Instance to stun him. Update does
 * nothing while paused, and, apart from an ongoing fall, it also waits while
 * GamePanel.Instance.Running is false. Roosters share a static id counter and claim tiles through
 * TerrainTile.Occupant. Callers place a rooster with Teleport before FallFromSky, and call
 * PrepForReset once before renumbering every rooster with Reset.
 */
using UnityEngine;

/// <summary>
/// A rooster: drops onto its tile, wanders between tiles, and after a dig runs at Lil' D to stun
/// him. It stays idle while the game is not running.
/// </summary>
public class Chicken : MonoBehaviour {
	public AudioClip attackSFX;

	public float wanderSpeed = 1.5f;
	public float attackSpeed = 4.0f;
	public float turningSpeed = 60.0f;
	public float avoidSpeed = 2.0f;
	public float fallHeight = 6.0f;
	public float fallSecs = 0.8f;
	public float minRestSecs = 0.5f;
	public float maxRestSecs = 2.0f;
	public float peckSecs = 1.0f;	//stays at the dog this long after a stun

	//private things
	protected static int nextId = 0;

	protected enum State
	{
		Idle,
		Falling,
		Wandering,
		Resting,
		Attacking
	}

	protected State state = State.Idle;
	protected float stateTimer;
	protected bool paused = false;
	protected bool stunned = false;

	protected int chickenId;
	public int ChickenId { get { return chickenId; } }

	protected Chicken avoidChicken;
	public Chicken AvoidChicken
	{
		get { return avoidChicken; }
		set { avoidChicken = value; }
	}

	public bool IsAttacking { get { return state == State.Attacking; } }

	public bool Mute { set { audio.mute = value; } }

	protected Vector3 initialPos;
	protected Quaternion initialRot;
	protected TerrainTile currTile;
	protected Vector3 tgtPos;

	void Awake()
	{
		// Ids stay unique among the live roosters: PrepForReset and Reset renumber them.
		chickenId = nextId++;
		initialPos = transform.position;
		initialRot = transform.rotation;
	}

	public static void PrepForReset()
	{
		nextId = 0;
	}

	public void Reset(bool setPos, int id)
	{
		chickenId = id;
		// Keeps the counter past every id handed out: after PrepForReset, Reset(true, 2) leaves
		// nextId at 3.
		nextId = Mathf.Max(nextId, id + 1);
		if (setPos)
		{
			transform.position = initialPos;
			transform.rotation = initialRot;
		}
		avoidChicken = null;
		paused = false;
		state = State.Idle;
		audio.Stop();
	}

	public void GameAboutToStart()
	{
		state = State.Idle;
	}

	public void Teleport(TerrainTile tile)
	{
		currTile = tile;
		transform.position = tile.transform.position;
	}

	public void FallFromSky()
	{
		tgtPos = transform.position;
		transform.position = tgtPos + Vector3.up * fallHeight;
		stateTimer = fallSecs;
		state = State.Falling;
	}

	public void GameStarting()
	{
		if (state != State.Falling)
		{
			Rest();
		}
	}

	/// <summary>
	/// Runs at the dog; in reach, stuns him if he can be stunned.
	/// </summary>
	public void GoPostal()
	{
		if (state != State.Falling)
		{
			state = State.Attacking;
			stunned = false;
			audio.PlayOneShot(attackSFX);
		}
	}

	public void Pause(bool pause)
	{
		paused = pause;
		if (pause)
		{
			audio.Pause();
		}
	}

	protected void Rest()
	{
		state = State.Resting;
		stateTimer = Random.Range(minRestSecs, maxRestSecs);
	}

	/// <summary>
	/// Heads for a random tile that no other rooster holds.
	/// </summary>
	protected void Wander()
	{
		// Random.Range with ints excludes the upper bound, so any row and column of the grid can
		// be drawn.
		TerrainTile tile = Terrain.Instance.GetTile(Random.Range(0, Terrain.NUM_ROWS), Random.Range(0, Terrain.NUM_COLS));
		// An occupied pick changes nothing: the state stays Resting with an expired timer, so
		// Update tries another tile on the next frame.
		if (tile.Occupant == null)
		{
			if (currTile != null && currTile.Occupant == gameObject)
				currTile.Occupant = null;
			currTile = tile;
			tile.Occupant = gameObject;
			tgtPos = tile.transform.position;
			state = State.Wandering;
		}
	}

	protected bool MoveTo(Vector3 pos, float speed)
	{
		// At 60 frames a second, a wander speed of 1.5 moves 0.025 per frame. MoveTowards lands
		// exactly on pos on arrival, which lets the equality check below hold.
		transform.position = Vector3.MoveTowards(transform.position, pos, speed * Time.deltaTime);
		Vector3 direction = pos - transform.position;
		if (direction != Vector3.zero)
		{
			// Lerp clamps its factor to 1, so with turningSpeed 60, any frame of 1/60 s or longer
			// turns the rooster straight to face the target.
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(direction), turningSpeed * Time.deltaTime);
		}
		return transform.position == pos;
	}

	void Update()
	{
		if (paused)
			return;

		if (state == State.Falling)
		{
			stateTimer -= Time.deltaTime;
			// Speed is fallHeight / fallSecs, 6 / 0.8 = 7.5 per second, so the drop covers its
			// height in about the fall time; the position is set exactly when the timer runs out.
			MoveTo(tgtPos, fallHeight / fallSecs);
			if (stateTimer <= 0)
			{
				transform.position = tgtPos;
				state = State.Idle;
				if (GamePanel.Instance.Running)
					Rest();
			}
			return;
		}

		if (!GamePanel.Instance.Running)
			return;

		if (avoidChicken != null && state != State.Attacking)
		{
			Vector3 away = transform.position - avoidChicken.transform.position;
			away.y = 0;
			transform.position += away.normalized * avoidSpeed * Time.deltaTime;
		}

		if (state == State.Idle)
		{
			Rest();
		}
		else if (state == State.Resting)
		{
			stateTimer -= Time.deltaTime;
			if (stateTimer <= 0)
				Wander();
		}
		else if (state == State.Wandering)
		{
			if (MoveTo(tgtPos, wanderSpeed))
				Rest();
		}
		else if (state == State.Attacking)
		{
			Attack();
		}
	}

	protected void Attack()
	{
		LilD_Player player = LilD_Player.Instance;
		if (stunned)
		{
			stateTimer -= Time.deltaTime;
			if (stateTimer <= 0)
				Rest();
			return;
		}

		MoveTo(player.transform.position, attackSpeed);
		// Within the dog's squared radius it stuns him and waits peckSecs before resting, or rests
		// at once if he cannot be stunned.
		if ((player.transform.position - transform.position).sqrMagnitude <= player.RadiusSqr)
		{
			if (player.CanBeStunned())
			{
				player.Stun(this);
				stunned = true;
				stateTimer = peckSecs;
			}
			else
			{
				Rest();
			}
		}
	}
}
