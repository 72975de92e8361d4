using UnityEngine;

/// <summary>
/// A coin that flies from a dug tile to the score, then sleeps until it is run again.
/// </summary>
public class Coin : MonoBehaviour
{
	public float flightSecs = 0.6f;

	protected bool running = false;
	public bool Running { get { return running; } }

	protected Vector3 startPos;
	protected Vector3 tgtPos;
	protected float timer;

	void Awake()
	{
		Sleep();
	}

	/// <summary>
	/// start is local to the coin's parent, as a tile's position is; target is in the world.
	/// </summary>
	public void Run(Vector3 start, Vector3 target)
	{
		NGUITools.SetActive(gameObject, true);
		transform.localPosition = start;
		startPos = transform.position;
		tgtPos = target;
		timer = 0.0f;
		running = true;
	}

	void Update()
	{
		if (running)
		{
			timer += Time.deltaTime;
			transform.position = Vector3.Lerp(startPos, tgtPos, timer / flightSecs);
			if (timer >= flightSecs)
			{
				Sleep();
			}
		}
	}

	public void Sleep()
	{
		running = false;
		NGUITools.SetActive(gameObject, false);
	}
}
