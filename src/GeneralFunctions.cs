/*
 * Keeps a round object inside the walkable area of the shared GridField by moving its transform
 * directly, and reports whether it moved. Outside arena mode, it clamps against edges of the
 * current cell whose neighbour in that direction does not return 1 from CheckGrid. In arena mode,
 * it clamps to a circle around the cell position.
 */
using UnityEngine;

public class GeneralFunctions : MonoBehaviour
{

    /// <summary>
    /// Static variable for checking collision with grid
    /// </summary>
    /// <param name="transform">Transform of the object</param>
    /// <param name="radius">Radius of object</param>
    /// <returns></returns>
    public static bool CheckFieldCollision(Transform transform, float radius)
    {
        // With no GridField instance nothing is checked, and false is returned.
        bool hasMoved = false;

        GridField g = GridField.gridField;
        if (g == null)
            return hasMoved;

        Vector2 grid = g.GetGrid(transform.position);

        // Up and down are exclusive, as are right and left, so at most one correction is made per
        // axis.
        if (!g.IsArena())
        {

            // Check up
            if (g.CheckGrid(grid, 0, 1) != 1
                && transform.position.z + radius > g.GetGridPosition(grid).z + g.GetRadius())
            {
                // For example, a cell centre at z 10, GetRadius 2 and object radius 0.5 with z at
                // 11.8 puts the edge at 12.3, past 12. z moves back by 0.3 to 11.5, leaving the
                // edge exactly on the cell boundary.
                transform.position -= Vector3.forward * (transform.position.z + radius - (g.GetGridPosition(grid).z + g.GetRadius()));
                hasMoved = true;
            }
            // Check down
            else if (g.CheckGrid(grid, 0, -1) != 1
                && transform.position.z - radius < g.GetGridPosition(grid).z - g.GetRadius())
            {
                transform.position -= Vector3.forward * (transform.position.z - radius - (g.GetGridPosition(grid).z - g.GetRadius()));
                hasMoved = true;
            }

            // Check right
            if (g.CheckGrid(grid, 1, 0) != 1
                && transform.position.x + radius > g.GetGridPosition(grid).x + g.GetRadius())
            {
                transform.position -= Vector3.right * (transform.position.x + radius - (g.GetGridPosition(grid).x + g.GetRadius()));
                hasMoved = true;
            }
            // Check left
            else if (g.CheckGrid(grid, -1, 0) != 1
                && transform.position.x - radius < g.GetGridPosition(grid).x - g.GetRadius())
            {
                transform.position -= Vector3.right * (transform.position.x - radius - (g.GetGridPosition(grid).x - g.GetRadius()));
                hasMoved = true;
            }
        }
        else
        {   // Special case with arena, round arena.
            // The object radius is not used here; the centre is pulled back onto the circle of
            // GetRadius. For example, 5 units out with radius 4 moves it 1 unit inward.
            float dist = Vector3.Distance(transform.position, g.GetGridPosition(grid));
            if (dist > g.GetRadius())
            {
                transform.position -= (transform.position - g.GetGridPosition(grid)).normalized * ( dist - g.GetRadius());
                hasMoved = true;
            }
        }

        return hasMoved;
    }

	void Start () {
	
	}
	
	void Update () {
	}
}
