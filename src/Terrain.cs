/*
 * Singleton holding a 5 by 8 grid of TerrainTile children found by name. Tile clicks are passed to
 * LilD_Player's SetTarget, and Reset gives every tile the same coin count.
 */
using UnityEngine;

public class Terrain : MonoBehaviour 
{
	public const int NUM_ROWS = 5;
	public const int NUM_COLS = 8;
	
	protected const string TILE_PREPEND = "TerrainTile_";
	
	protected static Terrain sInstance = null;
	public static Terrain Instance
	{
		get { return sInstance; }
	}
	
	void Awake()
	{
		sInstance = this;
	}

	/// <summary>
	/// TerrainTile only makes itself the active tile when this returns true.
	/// </summary>
	public bool TileClicked(TerrainTile tile)
	{
		return LilD_Player.Instance.SetTarget(tile);
	}
	
	public TerrainTile GetTile(int row, int col)
	{
		// Only the upper bounds are checked. Names use two-digit padding, so row 2, column 7
		// becomes TerrainTile_02_07.
		if (row < NUM_ROWS && col < NUM_COLS)
		{
			string tileName = TILE_PREPEND + 
				row.ToString("00") + "_" + col.ToString("00");
			return this.transform.Find(tileName).GetComponent<TerrainTile>();
		}
		return null;
	}
	
	public void Reset(int baseCoins)
	{
		for (int row = 0; row < NUM_ROWS; ++row)
		{
			for (int col = 0; col < NUM_COLS; ++col)
			{
				TerrainTile tile = this.GetTile(row, col);
				tile.Reset(baseCoins);
			}
		}
	}
}
