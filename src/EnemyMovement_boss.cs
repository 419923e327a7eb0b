/*
 * Drives a boss enemy over a grid field each frame. While it is stunned or attacking it does not
 * steer, and the first stunned frame starts a knockback that slides it backwards. Otherwise, while
 * it stands on a cell of type 2 with no target yet, it walks from cell to cell, choosing an open
 * neighbour other than the one it came from. After that it chases the player when seen or recently
 * seen, and otherwise the crystal, attacking once in range. CheckFieldBlock pushes it back inside
 * its cell wherever a neighbour is of type 0.
 */
using UnityEngine;

public class EnemyMovement_boss : EnemyMovement {
	protected void Start() {
		movement = Vector3.zero;
		hitTimer = 0.0f;
        targetTimer = 0.0f;
		hit = false;
        gotTarget = false;
		// Both grids start equal, so the first walk decision is made because movement is still
		// zero rather than because a new cell was entered.
		currentGrid = gridField.GetGrid(transform.position);
        previousGrid = currentGrid;
        if (animate.currHitChainIdx == -1){
			animate.currHitChainIdx = 0;
		}
	}
	
	protected void Update() {
        if (animate.OnStun() || animate.OnAttack()) {
			// The knockback starts only on the first stunned frame, and not while dying; hit
			// clears once stun and attack are over, so a later stun restarts it.
			if (animate.OnStun() && !hit && !animate.OnDeath()) {
				hit = true;
				hitTimer = hitMoveDuration;
			}
		} else {
			if (hit) {
				hit = false;
			}

            if (!gotTarget && gridField.CheckGrid(currentGrid, 0, 0) == 2) {
                // A new heading is picked only at the centre of a newly entered cell, or when
                // standing still.
                if ((!gridField.IsSame(currentGrid, previousGrid) && gridField.OnCenter(transform.position, currentGrid)) || movement == Vector3.zero) {
                    Vector2 tmpGrid = Vector2.zero;
                    // Tries i = -1 and then i = 1, each time the y neighbour before the x
                    // neighbour. The first non-zero cell that is not previousGrid wins. At (3,4),
                    // arriving from (3,3), the order is (3,3) (skipped), (2,4), (3,5), (4,4). If
                    // none qualifies, it turns back to previousGrid.
                    for (int i = -1; i <= 1; i += 2) {
                        tmpGrid = new Vector2((int)currentGrid.x, (int)currentGrid.y + i);
                        if (!gridField.IsSame(tmpGrid, previousGrid) && gridField.CheckGrid(tmpGrid, 0, 0) != 0) {
                            target = gridField.GetGridPosition(tmpGrid);
                            break;
                        }

                        tmpGrid = new Vector2((int)currentGrid.x + i, (int)currentGrid.y);
                        if (!gridField.IsSame(tmpGrid, previousGrid) && gridField.CheckGrid(tmpGrid, 0, 0) != 0) {
                            target = gridField.GetGridPosition(tmpGrid);
                            break;
                        }
                        if (i == 1) {
                            target = gridField.GetGridPosition(previousGrid);
                        }
                    }

                    // Recording the cell here makes the centre test above fire once per cell.
                    previousGrid = currentGrid;
                }
            } else {
                Vector3 playerPosition = new Vector3(player.transform.position.x, 0.0f, player.transform.position.z);
                bool found = false;
                if (Vector3.Distance(playerPosition, transform.position) <= searchArea.radius) {
                    // Both vectors are unit length, so a dot product above 0.5 means the player is
                    // within roughly 60 degrees of the boss's facing.
                    if (Vector3.Dot(transform.forward, (playerPosition - transform.position).normalized) > 0.5f) {
                        found = true;
                    }
                }
                // The chase lasts targetDuration seconds after the last sighting: each sighting
                // refills targetTimer, and each unseen frame counts it down.
                if (!player.IsDeath() && (found || targetTimer > 0.0f)) {
                    target = playerPosition;
                    // The target's collider radius is added to attackRange below, so the boss
                    // stops at the target's edge rather than its centre.
                    targetAreaRange = player.GetComponent<CollisionDetector>().GetCollider().radius;
                    if (found) {
                        targetTimer = targetDuration;
                    } else {
                        targetTimer -= Time.deltaTime;
                    }
                } else {
                    // The crystal's values are read only when the target changes to it.
                    if (target != crystal.position) {
                        target = crystal.position;
                        targetAreaRange = crystal.GetComponent<CollisionDetector>().GetCollider().radius;
                        targetTimer = 0.0f;
                    }
                }

                previousGrid = currentGrid;
                // Once set, gotTarget is never cleared, so the grid walk does not resume.
                if (!gotTarget) {
                    gotTarget = !gotTarget;
                }
            }

			//move
			movement = (target - transform.position).normalized * Time.deltaTime * moveSpeed;
			
			if (gotTarget) {
                // With attackRange 1.5 and a target radius of 0.5, the boss stops and attacks at 2
                // units from the target.
                if (Vector3.Distance(target, transform.position) > attackRange + targetAreaRange) {
					transform.position +=  movement;
				} else {
					Vector3 flatPosition = transform.position;
					flatPosition.y = 0.0f;
					Vector3 flatTarget = target;
					flatTarget.y = 0.0f;
					
					// Heights are zeroed so that turning towards the target never tilts the boss.
					transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(flatTarget - flatPosition, Vector3.up), Time.deltaTime * rotateSpeed);
					
					if (animate.currHitChainIdx == -1) { 
						animate.currHitChainIdx = 0;
					}
					animate.Attack(true);

					// Zeroing movement skips the turn below, so only the look-at turn above
					// applies while attacking.
					if(movement != Vector3.zero) {
						movement = Vector3.zero;
					}
				}
			} else {
				transform.position += movement;
				animate.ResetToMovement(true);
			}
			
			//rotate
			if (movement != Vector3.zero) {
				CheckFieldBlock();
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(new Vector3(movement.x, 0, movement.z), Vector3.up), Time.deltaTime * rotateSpeed);
			}			
		}
		
		//hit move
		if (hitTimer > 0.0f) {
			// Slides back hitMoveDistance units per second until hitTimer runs out; this runs even
			// while stunned.
			transform.position -= transform.forward * hitMoveDistance * Time.deltaTime;
			CheckFieldBlock();
			hitTimer -= Time.deltaTime;
		}
	}

    /// <summary>
    /// Recomputes currentGrid, then on each axis checks the positive side before the negative side.
    /// The negative side is checked only when the positive side did not push. Where the neighbour
    /// is of type 0 and the body's edge (position plus or minus the collision radius) passes the
    /// cell's edge (cell centre plus or minus the field radius), it moves back by the overshoot.
    /// Example: centre z 10, field radius 1, body radius 0.5, z 10.7 gives an edge of 11.2, 0.2
    /// past 11, so z becomes 10.5. Returns true if any push happened.
    /// </summary>
    public bool CheckFieldBlock() {
        bool checkResult = false;
        currentGrid = gridField.GetGrid(transform.position);
        if (gridField.CheckGrid(currentGrid, 0, 1) == 0 && transform.position.z + collision.GetRadius() > gridField.GetGridPosition(currentGrid).z + gridField.GetRadius()) {
            transform.position -= Vector3.forward * (transform.position.z + collision.GetRadius() - (gridField.GetGridPosition(currentGrid).z + gridField.GetRadius()));
            checkResult = true;
        } else if (gridField.CheckGrid(currentGrid, 0, -1) == 0) {
            if (transform.position.z - collision.GetRadius() < gridField.GetGridPosition(currentGrid).z - gridField.GetRadius()) {
                transform.position -= Vector3.forward * (transform.position.z - collision.GetRadius() - (gridField.GetGridPosition(currentGrid).z - gridField.GetRadius()));
                checkResult = true;
            }
        }
        if (gridField.CheckGrid(currentGrid, 1, 0) == 0 && transform.position.x + collision.GetRadius() > gridField.GetGridPosition(currentGrid).x + gridField.GetRadius()) {
            transform.position -= Vector3.right * (transform.position.x + collision.GetRadius() - (gridField.GetGridPosition(currentGrid).x + gridField.GetRadius()));
            checkResult = true;
        } else if (gridField.CheckGrid(currentGrid, -1, 0) == 0) {
            if (transform.position.x - collision.GetRadius() < gridField.GetGridPosition(currentGrid).x - gridField.GetRadius()) {
                transform.position -= Vector3.right * (transform.position.x - collision.GetRadius() - (gridField.GetGridPosition(currentGrid).x - gridField.GetRadius()));
                checkResult = true;
            }
        }
        return checkResult;
    }
}
