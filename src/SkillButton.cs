/*
 * Three skill buttons form a swipeable carousel. The active button sits in the centre slot: a tap
 * on it fires its skill, and dragging it sideways further than dragDistance rotates all three.
 * Each instance reads the three slot positions from skillButton at Start. Move records a start
 * pose, and Update then interpolates toward the target slot over swipeDuration. Input is ignored
 * while timeScale is zero, and a hold can begin only on the active button once it has settled.
 */
using UnityEngine;

public class SkillButton : Button 
{
	public float dragDistance;
	public int id;
	public float swipeDuration;
	/// <summary>
	/// Expected to hold the three carousel buttons. The start locations of entries 0, 1 and 2
	/// become the centre, right and left slots, and id is this button's index here.
	/// </summary>
	public SkillButton[] skillButton;

	public Skill skill;
	public MyPlayer player;
		
	private Vector2 leftPosition;
	private Vector2 centerPosition;
	private Vector2 rightPosition;
	private Vector2 currentPosition;
	private Vector2 currentScale;
	private Vector2 touchPosition;
	private Vector2 scaleFront;

	private bool moveLeft;
	private bool moveRight;
	private bool onActive;
	private bool onHold;
	private float swipeTimer;


	void Start ()
	{
		leftPosition = skillButton[2].GetComponent<GUIQuadObj>().Location;
		centerPosition = skillButton[0].GetComponent<GUIQuadObj>().Location;
		rightPosition = skillButton[1].GetComponent<GUIQuadObj>().Location;
		currentPosition = thisObj.Location;
		moveLeft = false;
		moveRight = false;

		// Only id 0 starts active, matching the centre slot taken from skillButton[0].
		onActive = id == 0 ? true : false;
		onHold = false;
		// The centre button's starting scale becomes the front scale, and buttons leaving the
		// centre shrink back to scale one.
		scaleFront = skillButton[0].GetComponent<GUIQuadObj>().Scale;
		swipeTimer = 0.0f;
	}

	protected override void Update()
	{
		base.Update();

		if (moveLeft)
		{
			swipeTimer += Time.deltaTime;
			if (swipeTimer >= swipeDuration)
			{
				// Clamping the timer makes the final frame land exactly on the target slot, and
				// ResetArea is called once the motion ends.
				swipeTimer = swipeDuration;
				moveLeft = false;
				ResetArea();
			}

			// The button becoming active slides to the centre and grows from scale one to
			// scaleFront. Every other button slides out and shrinks from its scale back to one.
			if (onActive)
			{
				// Linear blend by elapsed fraction: halfway, moving from (100, 50) to a centre of
				// (300, 50) gives (200, 50).
				thisObj.Location = centerPosition * (swipeTimer / swipeDuration) + currentPosition * (1 - swipeTimer / swipeDuration);
				thisObj.Scale = scaleFront * (swipeTimer/swipeDuration) + Vector2.one * (1 - swipeTimer/swipeDuration);
			}
			else
			{
				thisObj.Location = leftPosition * (swipeTimer / swipeDuration) + currentPosition * (1 - swipeTimer / swipeDuration);
				thisObj.Scale = Vector2.one * (swipeTimer/swipeDuration) + currentScale * (1 - swipeTimer/swipeDuration);	
			}
		}
		else if (moveRight)
		{
			swipeTimer += Time.deltaTime;
			if (swipeTimer >= swipeDuration)
			{
				swipeTimer = swipeDuration;
				moveRight = false;
				ResetArea();
			}
			if (onActive)
			{
				thisObj.Location = centerPosition * (swipeTimer / swipeDuration) + currentPosition * (1 - swipeTimer / swipeDuration);
				thisObj.Scale = scaleFront * (swipeTimer/swipeDuration) + Vector2.one * (1 - swipeTimer/swipeDuration);
			}
			else
			{
				thisObj.Location = rightPosition * (swipeTimer / swipeDuration) + currentPosition * (1 - swipeTimer / swipeDuration);
				thisObj.Scale = Vector2.one * (swipeTimer/swipeDuration) + currentScale * (1 - swipeTimer/swipeDuration);
			}
		}
	}

	/// <summary>
	/// Snapshots the current location and scale as the blend start and restarts the timer. The
	/// button becoming active gets depth 1 and the others depth 2.
	/// </summary>
	public void Move(bool toLeft, bool toActive)
	{
		currentPosition = thisObj.Location;
		currentScale = thisObj.Scale;
		if(toLeft)
		{
			moveLeft = true;
		}
		else
		{
			moveRight = true;
		}
		onActive = toActive;
		thisObj.Depth = (onActive ? 1.0f : 2.0f);

		swipeTimer = 0.0f;
	}

	public override void Pressed(Vector2 touchPos)
	{
		if(Time.timeScale != 0.0f)
		{
			// A hold starts only if none is in progress, the button is active and no swipe is
			// animating. The touch point is kept as the drag origin.
			if(onHold == false)
			{
				if(onActive)
				{
					if(moveLeft == false && moveRight == false)
					{
						onHold = true;
						touchPosition = touchPos;
					}
				}
			}
		}
	}

	public override void Moved(Vector2 newPosition)
	{
		if(Time.timeScale != 0.0f)
		{
			if(onHold)
			{
				// With dragDistance 40, dragging from x 500 to 450 is a left swipe. For id 0,
				// button 0 slides left, button 1 comes to the centre, and button 2 wraps to the
				// right slot.
				if(Mathf.Abs(newPosition.x - touchPosition.x) > dragDistance)
				{
					if(newPosition.x < touchPosition.x)
					{
						skillButton[id].Move(true, false);
						skillButton[(id+1)%3].Move(true, true);
						skillButton[(id+2)%3].Move(false, false);
						
						// Clearing the hold here means the matching release will not fire the
						// skill.
						onHold = false;
					}
					else if(newPosition.x > touchPosition.x)
					{
						skillButton[id].Move(false, false);
						skillButton[(id+1)%3].Move(true, false);
						skillButton[(id+2)%3].Move(false, true);
						
						onHold = false;
					}
				}
			}
		}
	}


	public override void Released()
	{
		if(Time.timeScale != 0.0f)
		{
			if(onHold)
			{
				// The skill fires only if the player is not dead, has at least manaConsume in
				// mp.currentHealth, and is not stunned. The hold is cleared either way.
				if(player.animate.OnDeath() == false && player.mp.currentHealth >= skill.manaConsume && skill.StunCheck(player) == false)
				{
					skill.Trigger(player);
				}
				onHold = false;
			}
		}
	}

	public override bool OnHold()
	{
		return onHold;
	}
}
