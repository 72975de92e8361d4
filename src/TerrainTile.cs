/*
 * Tile that steps through NUM_STATES child meshes as it is dug and holds a coin count and an
 * occupant. OnClick asks the parent Terrain, which defers to the player; on acceptance, the static
 * SetActiveTile turns off the previous tile's glows, turns on this tile's glows, restarts its
 * tweeners and fades its touch glow. Reset, run per tile by Terrain.Reset, returns the tile to
 * state 0 and clears the active tile.
 */
using UnityEngine;
using System.Collections;

public class TerrainTile : MonoBehaviour 
{
	public const int NUM_STATES = 4;
	
	protected const string STATE_PREPEND = "GrassTile0";
	protected const string PROPERTY_NAME = "_TintColor";
	
	/// <summary>
	/// Shared by all tiles, so at most one tile shows glows at a time.
	/// </summary>
	protected static TerrainTile activeTile = null;
	
	protected GameObject[] stateMesh = new GameObject[NUM_STATES];
	protected int currState = 0;
	protected GameObject staticGlow = null;
	protected GameObject touchGlow = null;
	protected Terrain terrain;
	protected int coins;
	protected GameObject occupant;

	public int Coins
	{
		get { return this.coins; }
		set { this.coins = value; }
	}

	public GameObject Occupant
	{
		get { return this.occupant; }
		set { this.occupant = value; }
	}
	
	void Awake()
	{
		for(int i=0; i<NUM_STATES; ++i)
		{
			// Child names are the prefix plus the index, so there are GrassTile00 to GrassTile03
			// for the four states.
			stateMesh[i] = this.transform.Find(STATE_PREPEND + i.ToString()).gameObject;
		}
		this.staticGlow = this.transform.Find("StaticGlow").gameObject;
		this.touchGlow = this.transform.Find("TouchGlow").gameObject;
		this.terrain = this.GetComponentInParent<Terrain>();
	}

	public bool IsFullyDug()
	{
		// True once the last state (index 3) is reached.
		return (this.currState >= NUM_STATES-1);
	}
	
	/// <summary>
	/// Hides the current mesh, advances, and shows the next one. It returns true only on the step
	/// that reaches the last state, e.g. 2 to 3; once at 3 it changes nothing and returns false.
	/// </summary>
	public bool NextState()
	{
		if (this.currState < NUM_STATES-1)
		{
			NGUITools.SetActive(stateMesh[this.currState++], false);
			NGUITools.SetActive(stateMesh[this.currState], true);
			return (this.currState >= NUM_STATES-1);
		}
		return false;
	}
	
	public void Reset(int numCoins)
	{
		for(int i=0; i<NUM_STATES; ++i)
		{
			// Only mesh 0 is left active.
			NGUITools.SetActive(stateMesh[i], (i == 0));
		}
		NGUITools.SetActive(this.touchGlow, false);
		this.currState = 0;
		this.coins = numCoins;
		this.occupant = null;
		// Terrain.Reset calls this for every tile, so the first call clears the active tile's
		// glows and the later calls find nothing to clear.
		TerrainTile.SetActiveTile(null);
	}

	public void DisableGlow()
	{
		this.StartCoroutine(FadeOut(this.staticGlow));
	}

#region internal
	/// <summary>
	/// Sets the active tile in the game.
	/// <para>Only one tile will be able to be active at any time. Setting it to <c>null</c>
	/// will disable the current active tile (if there is any) without setting another one.</para> 
	/// </summary>
	/// <param name="tile">
	/// New tile to be set as the active one. Pass <c>null</c> to not set anyone in specific.
	/// </param>
	protected static void SetActiveTile(TerrainTile tile)
	{
		if (TerrainTile.activeTile != null)
		{
			NGUITools.SetActive(TerrainTile.activeTile.staticGlow, false);
			NGUITools.SetActive(TerrainTile.activeTile.touchGlow, false);
			// Stops any FadeOut still running on the previous tile before its glows are hidden.
			TerrainTile.activeTile.StopAllCoroutines();
		}
		
		TerrainTile.activeTile = tile;
		if (TerrainTile.activeTile != null)
		{
			NGUITools.SetActive(TerrainTile.activeTile.staticGlow, true);
			NGUITools.SetActive(TerrainTile.activeTile.touchGlow, true);
			UITweener[] tweeners = TerrainTile.activeTile.GetComponentsInChildren<UITweener>();
			foreach (UITweener tweener in tweeners)
			{
				tweener.ResetToBeginning();
				tweener.PlayForward();
			}
			// The static glow is forced back to full alpha in case an earlier DisableGlow left it
			// faded.
			Color tmp = TerrainTile.activeTile.staticGlow.renderer.material.GetColor(PROPERTY_NAME);
			tmp.a = 1.0f;
			TerrainTile.activeTile.staticGlow.renderer.material.SetColor(PROPERTY_NAME, tmp);
			// The fade runs on the tile itself, so the StopAllCoroutines above can cancel it when
			// another tile becomes active.
			TerrainTile.activeTile.StartCoroutine(TerrainTile.activeTile.FadeOut(TerrainTile.activeTile.touchGlow));
		}
	}
	
	/// <summary>
	/// Fade length comes from the active tile's touch-glow TweenScale, so it needs an active tile
	/// set. RGB comes from this tile's touch-glow tint, and alpha falls linearly from 1 to 0 (0.75
	/// at a quarter of the duration). The last frame sets exactly 0.
	/// </summary>
	protected IEnumerator FadeOut(GameObject gob)
	{
		TweenScale ts = TerrainTile.activeTile.touchGlow.GetComponent<TweenScale>();
		float duration = ts.duration;
		float time = 0.0f;
		Color tmp = this.touchGlow.renderer.material.GetColor(PROPERTY_NAME);
		tmp.a = 1.0f;
		gob.renderer.material.SetColor(PROPERTY_NAME, tmp);
		while (time < duration)
		{
			float perc = 1.0f - time / duration;
			tmp.a = perc;
			gob.renderer.material.SetColor(PROPERTY_NAME, tmp);
			time += Time.deltaTime;
			yield return null;
		}
		tmp.a = 0.0f;
		gob.renderer.material.SetColor(PROPERTY_NAME, tmp);
	}
#endregion // internal

#region button handlers

	public void OnClick()
	{
		if (this.terrain.TileClicked(this))
		{
			TerrainTile.SetActiveTile(this);
		}
	}
}
#endregion // button handlers
