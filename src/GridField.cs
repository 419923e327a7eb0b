using UnityEngine;

/// <summary>
/// The square grid of the old prototype's field. Cell (x, z) spans cellSize from this object's
/// position along x and z, and its value is map[z * width + x]: 0 wall, 1 floor for the player,
/// 2 enemy path. Cells outside the map count as wall. In arena mode the field is one round cell.
/// </summary>
public class GridField : MonoBehaviour {
	/// <summary>
	/// The last GridField to wake becomes the shared instance.
	/// </summary>
	public static GridField gridField;

	public int width;
	public int height;
	public int[] map;
	public float cellSize = 1.0f;
	public bool arena;

	/// <summary>
	/// How near, on the ground plane, a position must be to a cell's centre to be on it.
	/// </summary>
	public float centerRange = 0.1f;

	protected void Awake() {
		gridField = this;
	}

	/// <summary>
	/// The cell under a world position, as whole numbers (x along x, y along z).
	/// </summary>
	public Vector2 GetGrid(Vector3 position) {
		return new Vector2(Mathf.FloorToInt((position.x - transform.position.x) / cellSize), Mathf.FloorToInt((position.z - transform.position.z) / cellSize));
	}

	/// <summary>
	/// The value of the cell dx, dz away from grid; 0 outside the map.
	/// </summary>
	public int CheckGrid(Vector2 grid, int dx, int dz) {
		int x = (int)grid.x + dx;
		int z = (int)grid.y + dz;
		if (map == null || x < 0 || z < 0 || x >= width || z >= height || z * width + x >= map.Length) {
			return 0;
		}
		return map[z * width + x];
	}

	/// <summary>
	/// The centre of a cell, at the field's height.
	/// </summary>
	public Vector3 GetGridPosition(Vector2 grid) {
		return new Vector3(transform.position.x + ((int)grid.x + 0.5f) * cellSize, transform.position.y, transform.position.z + ((int)grid.y + 0.5f) * cellSize);
	}

	/// <summary>
	/// Where something placed on a cell stands: its centre.
	/// </summary>
	public Vector3 GetPosition(Vector2 grid) {
		return GetGridPosition(grid);
	}

	/// <summary>
	/// Half a cell, the distance from a cell's centre to its sides.
	/// </summary>
	public float GetRadius() {
		return cellSize * 0.5f;
	}

	public bool IsArena() {
		return arena;
	}

	public bool IsSame(Vector2 grid1, Vector2 grid2) {
		return (int)grid1.x == (int)grid2.x && (int)grid1.y == (int)grid2.y;
	}

	/// <summary>
	/// True when position is within centerRange of the cell's centre, height aside.
	/// </summary>
	public bool OnCenter(Vector3 position, Vector2 grid) {
		Vector3 center = GetGridPosition(grid);
		return Vector2.Distance(new Vector2(position.x, position.z), new Vector2(center.x, center.z)) <= centerRange;
	}
}
