using UnityEngine;

/// <summary>
/// Serializable pair of integers. zero, one and minusone each build a new instance, so changing the
/// result never affects later reads.
/// </summary>
[System.Serializable]
public class Vector2Int
{
	public int x;
	public int y;

	public Vector2Int(int x, int y)
	{
		this.x = x;
		this.y = y;
	}


	public static Vector2Int zero
	{
		get { return new Vector2Int(0, 0); }
	}

	public static Vector2Int one
	{
		get { return new Vector2Int(1, 1); }
	}

	public static Vector2Int minusone
	{
		get { return new Vector2Int(-1, -1); }
	}
}
