/*
 * Moves the player each frame, using keyboard axes or the joystick, or straight ahead at dashSpeed
 * while dashing, and turns it to face its movement. During an attack it turns but does not move,
 * unless dashing. Entering stun starts a short knockback. After each move CheckFieldBlock keeps
 * the player inside the field: on a grid map by pushing back from neighbouring cells not of type
 * 1, and in an arena by clamping to a circle.
 */
using UnityEngine;

public class MovementController : MonoBehaviour {
	public AnimationManager animate;
	
	public float moveSpeed;
	public float dashSpeed;
	public float rotateSpeed;
	public float hitMoveDuration;
	
	public Joystick joystick;
	public GridField gridField;
	public CollisionDetector collision;
	
	private Vector3 movement;

	private float hitTimer;
	private bool hit;

    private Vector2 currentGrid;
	
	protected void Start() {
		movement = Vector3.zero;
		hitTimer = 0.0f;
		hit = false;
        currentGrid = gridField.GetGrid(transform.position);
    }
	
	protected void Update() {
		if (!animate.OnStun()) {
			if (hit) {
				hit = false;
			}
			
			if (animate.isDashing) {
				// The dash ignores input and always runs along the current facing.
				movement = transform.forward.normalized * Time.deltaTime * dashSpeed;
			} else {
				// The keyboard is read while any key is held and the left mouse button is not;
				// otherwise the joystick value is used.
				if(Input.anyKey && !Input.GetMouseButton(0)) { //keyBoard
					movement = (Vector3.forward * Input.GetAxis("Vertical") + Vector3.right * Input.GetAxis("Horizontal")) * Time.deltaTime * moveSpeed;
				} else { //joystick
					movement = (Vector3.forward * joystick.GetValue().y + Vector3.right * joystick.GetValue().x) * Time.deltaTime * moveSpeed;
				}
			}
			
			if (movement != Vector3.zero) {
				// While attacking the player can still turn but only moves if dashing.
				if (!animate.OnAttack() || animate.isDashing) {
					//move
					transform.position += movement;
					// ResetToMovement is skipped during a dash so that it does not replace the
					// dash animation.
					if (!animate.isDashing) {
						animate.ResetToMovement(true);
					}
				}
				//rotate
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(new Vector3(movement.x, 0, movement.z), Vector3.up), Time.deltaTime * rotateSpeed);
                //limit
                CheckFieldBlock();
			} else if(!animate.OnAttack()){
				animate.ResetToMovement(false);
			}
		} else if (!hit) {
			hit = true;
			hitTimer = hitMoveDuration;
		}
		
		//hit move
		if (hitTimer > 0.0f) {
			// The knockback speed is fixed at 0.25 units per second; a hitMoveDuration of 0.4
			// moves the player back 0.1 units.
			transform.position -= transform.forward * 0.25f * Time.deltaTime;
			CheckFieldBlock();
			hitTimer -= Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Returns true if the position was corrected.
	/// </summary>
	public bool CheckFieldBlock() {
		bool checkResult = false;
		// In grid mode it works per axis like the boss's check, but any neighbour not of type 1
		// blocks.
		if (!gridField.IsArena()) {
			currentGrid = gridField.GetGrid(transform.position);
			if (gridField.CheckGrid(currentGrid, 0, 1) != 1 && transform.position.z + collision.GetRadius() > gridField.GetGridPosition(currentGrid).z + gridField.GetRadius()) {
				transform.position -= Vector3.forward * (transform.position.z + collision.GetRadius() - (gridField.GetGridPosition(currentGrid).z + gridField.GetRadius()));
				checkResult = true;
			} else if (gridField.CheckGrid(currentGrid, 0, -1) != 1) {
				if (transform.position.z - collision.GetRadius() < gridField.GetGridPosition(currentGrid).z - gridField.GetRadius()) {
					transform.position -= Vector3.forward * (transform.position.z - collision.GetRadius() - (gridField.GetGridPosition(currentGrid).z - gridField.GetRadius()));
					checkResult = true;
				}
			}
			if (gridField.CheckGrid(currentGrid, 1, 0) != 1 && transform.position.x + collision.GetRadius() > gridField.GetGridPosition(currentGrid).x + gridField.GetRadius()) {
				transform.position -= Vector3.right * (transform.position.x + collision.GetRadius() - (gridField.GetGridPosition(currentGrid).x + gridField.GetRadius()));
				checkResult = true;
			} else if (gridField.CheckGrid(currentGrid, -1, 0) != 1) {
				if (transform.position.x - collision.GetRadius() < gridField.GetGridPosition(currentGrid).x - gridField.GetRadius()) {
					transform.position -= Vector3.right * (transform.position.x - collision.GetRadius() - (gridField.GetGridPosition(currentGrid).x - gridField.GetRadius()));
					checkResult = true;
				}
			}
        } else {
            // The arena centre is the cell held in currentGrid, which is set in Start or on the
            // last grid-mode call and is not recomputed here. A distance of 5.5 with a radius of 5
            // pulls the player 0.5 units towards the centre.
            float distance = Vector3.Distance(transform.position, gridField.GetGridPosition(currentGrid));
            if (distance > gridField.GetRadius()) {
                transform.position -= (transform.position - gridField.GetGridPosition(currentGrid)).normalized * (distance - gridField.GetRadius());
                checkResult = true;
            }
        }
		return checkResult;
	}
}
