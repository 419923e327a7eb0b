/*
 * Runs a row of buttons as a carousel driven by TouchScript gestures, and eases the game into and
 * out of slow motion while the choice changes. A pan adds its horizontal world movement to
 * currScroll, and UpdateScrolling turns that into a step count clamped to ±maxDelta.
 * UpdateMovement slides and scales the buttons toward their targets in unscaled time, and each
 * time the chosen button arrives it moves chosenBut one step. On the next frame UpdateScrolling
 * sees the new choice, lays out new targets and may start slow motion, which SlowMoEasing blends
 * into Time.timeScale. An upward vertical flick calls OnSpecial instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TouchScript.Gestures;

public class ButtonPanelController : MonoBehaviour {

	public GameObject[] buttons;
	private float scaleSpeed;
	public float slowmoEaseIn = 8;
	public float slowmoEaseOut = 8;
	public float slowmoScale = 0.05f;

	private float currScroll;
	public float btnMoveSpeed = 1.6f;

	protected Vector3[] targetPos;
	protected Vector3[] targetScale;
	protected int buttonNum;

	/// <summary>
	/// prevChosen trails chosenBut, and UpdateScrolling rebuilds the layout only on a frame where
	/// the two differ, then syncs them again.
	/// </summary>
	protected int prevChosen = 1;
	protected int chosenBut = 1;
	public float scrollThreshold = 0.18f;
	public int maxDelta = 1;

	private float circleWidth;
	private float circleMid;
	private float circleRadSpace;

	private float currRad;
	private float currRadTarget;

	private float startPosX;
	private float startPosY;
	private float posYHigh;

	private float currentRot;

	/// <summary>
	/// deltaButton is how many steps the current pan asks for, currDelta counts the steps already
	/// taken toward it, and backBtn is the button that moves at double speed after a step.
	/// </summary>
	private int deltaButton;
	private int currDelta;
	private int backBtn;

	/// <summary>
	/// Real seconds left before slow motion ends; it is refilled whenever the buttons are
	/// travelling or being panned.
	/// </summary>
	private float timeScaleTimer;
	private bool easing;

	public float timeScaleTimerMax = 5f;

	private GlobalConst.DelegateVoid updateScrolling;
	private GlobalConst.DelegateVoid updateMovement;

	private bool isSlowMo;
	private float prevScale;
	private float blendDelta;

	public UIPlaySound SwipeSound;

	public void OnBtnPress()
	{
		// Disable Slo Mo
		SetSlowMo(false);
	}

    protected void OnFlick(object sender, GestureStateChangeEventArgs e)
	{
        // Gestures are ignored while the game is paused at time scale 0.
        if (Time.timeScale <= 0)
        {
            return;
        }

        if (e.State == Gesture.GestureState.Recognized)
		{
            // Dividing the flick vector by its duration gives a velocity; only the sign of its y
            // is used, so an upward flick triggers the special.
            Vector2 flickVelocity = (sender as FlickGesture).ScreenFlickVector / (sender as FlickGesture).ScreenFlickTime;
            Debug.Log(flickVelocity);
			if (flickVelocity.y > 0)
			{
                InGameUIController.inGameUIController.OnSpecial();
            }
        }
    }
	protected void OnPan(object sender, GestureStateChangeEventArgs e)
	{
        if (Time.timeScale <= 0)
        {
            return;
        }

        Debug.Log("BOOM");

        switch (e.State) {
        case Gesture.GestureState.Began:
            // A new pan restarts the step count, so maxDelta limits the steps of each gesture
            // rather than the total.
            currScroll = 0;
            deltaButton = 0;
            currDelta = 0;
            updateScrolling = UpdateScrolling;
            break;
        case Gesture.GestureState.Changed:
        {
            PanGesture pan =sender as PanGesture;
            // The sign is flipped, so a drag to the left gives positive scroll, which later steps
            // chosenBut upward.
            currScroll -= pan.WorldDeltaPosition.x;

            // Add rad
            currRadTarget -= pan.WorldDeltaPosition.x;
            timeScaleTimer = timeScaleTimerMax;
        }
        break;
        case Gesture.GestureState.Recognized:
            LockTargetRadToAngle();
            break;
        }
	}

	protected void SetSlowMo(bool val)
	{
		// A repeated call with the current value does nothing, so each step does not restart an
		// ease already in progress.
		if(isSlowMo == val)
		{
			return;
		}

		easing = true;
		isSlowMo = val;
		prevScale = Time.timeScale;

		if(val)
		{
			blendDelta = Mathf.Abs(slowmoEaseIn / (1 - slowmoScale));
		}
		else
		{
			blendDelta = Mathf.Abs(slowmoEaseOut / (1 - slowmoScale));
		}
	}

	void Start()
	{
		var gestures = GetComponents<FlickGesture>();

		foreach(var gesture in gestures)
		{
			if(gesture.Direction == FlickGesture.GestureDirection.Vertical)
            gesture.StateChanged += OnFlick;
		}

		PanGesture panGesture = GetComponent<PanGesture>();

        panGesture.StateChanged += OnPan;

		if(buttons != null)
		{
			buttonNum = buttons.Length;
			targetPos = new Vector3[buttonNum];
			targetScale = new Vector3[buttonNum];
		}

		// Determine top left and top right
		float xMax = 0f;
		float xMin = 0f;

		float yMax = 0f;
		float yMin = 0f;
		int count = 0;

		// The bounds of the authored button positions define the row: the leftmost x and the width
		// give the slots, the lowest y is used for side buttons and the highest y for the chosen
		// one.
		for(int i = 0 ; i < buttonNum ; i++)
		{
			var item = buttons[i];

			if(i == 0)
			{
				xMax = item.transform.position.x;
				xMin = item.transform.position.x;

				yMax = item.transform.position.y;
				yMin = item.transform.position.y;
			}

			if(xMax < item.transform.position.x)
			{
				xMax = item.transform.position.x;
			}

			if(xMin > item.transform.position.x)
			{
				xMin = item.transform.position.x;
			}

			if(yMax < item.transform.position.y)
			{
				yMax = item.transform.position.y;
			}

			if(yMin > item.transform.position.y)
			{
				yMin = item.transform.position.y;
			}

			targetPos[count] = item.transform.position;

			// count always equals i here. Button chosenBut (1 at start) gets full scale and the
			// only enabled collider, so it is the only one that can be pressed.
			if(count != chosenBut)
			{
				targetScale[count] = new Vector3(0.8f , 0.8f , 0.8f);
				buttons[i].GetComponentInChildren<Collider>().enabled = false;
				count++;
			}
			else
			{
				targetScale[count] = new Vector3(1f , 1f , 1f);
				buttons[i].GetComponentInChildren<Collider>().enabled = true;
				count++;
			}
		}

		startPosY = yMin;
		posYHigh = yMax;

		startPosX = xMin;
		circleWidth = xMax-xMin;
		circleMid = startPosX +circleWidth * 0.5f;
		circleRadSpace = (2* Mathf.PI) / buttonNum;
		prevChosen = chosenBut;

		updateMovement = UpdateMovement;
	}

	void Update()
	{
		// Everything stops while the time scale is 0, even though movement runs on unscaled time.
		if(Time.timeScale <= 0)
		{
			return;
		}

		if(updateScrolling != null)
		{
			updateScrolling();
		}

		if(updateMovement != null)
		{
			updateMovement();
		}

		if(easing)
		{
			SlowMoEasing();
		}
	}

	protected void UpdateScrolling()
	{
		// Each whole threshold crossed becomes a step. With scrollThreshold 0.18 and currScroll
		// 0.40, floor(2.22) gives 2, maxDelta 1 clamps that to 1, and the remainder 0.04 is kept;
		// a negative scroll keeps its sign through %, so -0.40 leaves -0.04.
		if(currScroll < 0)
		{
			deltaButton -= Mathf.FloorToInt(Mathf.Abs(currScroll / scrollThreshold));
		}
		else
		{
			deltaButton += Mathf.FloorToInt(Mathf.Abs(currScroll / scrollThreshold));
		}

		deltaButton = Mathf.Clamp(deltaButton , -maxDelta ,maxDelta);

        currScroll = currScroll % scrollThreshold;

		// Determine which is the main button
		if(prevChosen == chosenBut )
		{
			return;
		}

		// SetSlowMo
        if (PlayerController.GetCurrAct() != null)
            SetSlowMo(true);
		// chosenBut is wrapped into 0..buttonNum-1 before it indexes buttons.
		while(chosenBut < 0)
		{
			chosenBut+=buttonNum;
		}

		while(chosenBut >= buttonNum)
		{
			chosenBut-=buttonNum;
		}

		prevChosen = chosenBut;
		// Find difference and use it to determine the order of each one
		int resDiff		= 0;
		// Each button's slot is its offset from the chosen button, shifted so the chosen one lands
		// in the middle. With 5 buttons (mid 2) and chosenBut 3, button 3 gets slot 2, button 4
		// gets 3, button 0 wraps from -1 to 4, button 1 gets 0 and button 2 gets 1.
		int mid = (int)(buttonNum * 0.5f );
		float slotSpacing =  circleWidth / (buttonNum - 1);

		for(int i = 0 ; i < buttonNum ; i++)
		{
			resDiff = (i - chosenBut) + mid;

			if(resDiff < 0)
			{
				resDiff+=buttonNum;
			}

			if(resDiff >= buttonNum)
			{
				resDiff-=buttonNum;
			}

			// Slots are spaced evenly across the original width; slotSpacing is the gap between two
			// slots.
			targetPos[i].x = startPosX + (resDiff) * slotSpacing;

			if( i == chosenBut)
			{
				targetScale[i] = new Vector3(1f , 1f , 1f);
				buttons[i].GetComponentInChildren<UISprite>().depth = 1;
				targetPos[i].y = posYHigh;
				buttons[i].GetComponentInChildren<Collider>().enabled = true;

                SwipeSound.Play();
			}
			else
			{
				targetScale[i] = new Vector3(0.8f , 0.8f , 0.8f);
				buttons[i].GetComponentInChildren<UISprite>().depth = 0;
				targetPos[i].y = startPosY;
				buttons[i].GetComponentInChildren<Collider>().enabled = false;
				// A button that loses focus is set back to the Normal state; buttons without a
				// UIButton are skipped.
				if(buttons[i].GetComponentInChildren<UIButton>() != null)
				{
					buttons[i].GetComponentInChildren<UIButton>().state = UIButtonColor.State.Normal;
				}
			}
		}

		// Assuming that timeToMove is 0.2 , we want to arrange speed such that at base speed (t=1) it travels this much
		scaleSpeed = (0.2f / (slotSpacing / btnMoveSpeed)) * 1.732f;
		timeScaleTimer = timeScaleTimerMax;
	}

	protected void UpdateMovement()
	{
		for(int i = 0 ; i < buttonNum ; i++)
		{
			if(i == backBtn)
			{
				// Unscaled time keeps the carousel at full pace during slow motion, and backBtn
				// moves and scales twice as fast as the others.
				buttons[i].transform.position = Vector3.MoveTowards(buttons[i].transform.position , targetPos[i] , Time.unscaledDeltaTime * (btnMoveSpeed * 2));
				buttons[i].transform.localScale = Vector3.MoveTowards(buttons[i].transform.localScale , targetScale[i] , Time.unscaledDeltaTime * (scaleSpeed * 2));
			}
			else
			{
				buttons[i].transform.position = Vector3.MoveTowards(buttons[i].transform.position , targetPos[i] , Time.unscaledDeltaTime * btnMoveSpeed);
				buttons[i].transform.localScale = Vector3.MoveTowards(buttons[i].transform.localScale , targetScale[i] , Time.unscaledDeltaTime * scaleSpeed);
			}
		}

		// Only step once the buttons have stopped moving, so that scroll limit will add up properly
		if(Vector3.Distance(buttons[chosenBut].transform.position , targetPos[chosenBut]) < 0.01f)
		{
			// Each arrival takes at most one step toward deltaButton. With deltaButton 1,
			// chosenBut goes from 1 to 2 once and then waits, and the next frame's UpdateScrolling
			// lays out targets for the new choice.
			if(currDelta != deltaButton)
			{
				if(deltaButton > 0)
				{
					currDelta++;
					chosenBut++;
					backBtn = chosenBut + 1;
				}
				else if(deltaButton < 0)
				{
					currDelta--;
					chosenBut--;
					backBtn = chosenBut -1;
				}
			}

			while(chosenBut < 0)
			{
				chosenBut+=buttonNum;
			}

			while(chosenBut >= buttonNum)
			{
				chosenBut-=buttonNum;
			}

			// backBtn can land one past either end, so it is wrapped in the same way.
			while(backBtn < 0)
			{
				backBtn+=buttonNum;
			}

			while(backBtn >= buttonNum)
			{
				backBtn-=buttonNum;
			}
		}
		else
		{
			// While the chosen button is still travelling, the slow-motion countdown is held at
			// its maximum.
			timeScaleTimer = timeScaleTimerMax;
		}

		// if SlowMo and proceeding to disable
		if(isSlowMo)
		{
			// The slow-motion timeout counts real seconds, whatever the frame rate and time scale.
			timeScaleTimer -= Time.unscaledDeltaTime;
			if(timeScaleTimer < 0)
			{
				SetSlowMo(false);
			}
		}

	}

	protected void LockTargetRadToAngle()
	{

	}

	protected void SlowMoEasing()
	{
		// prevScale holds the scale this method last set, so if the time scale is changed
		// elsewhere between frames, for example by a pause, the ease stops instead of overwriting
		// it.
		if(prevScale != Time.timeScale)
		{
			easing = false;
		}

		if(isSlowMo)
		{
			GameCamera.SetMotionBlurHigh();
			Time.timeScale = Mathf.SmoothStep(Time.timeScale , slowmoScale , Time.unscaledDeltaTime *  slowmoEaseIn);

			if(Time.timeScale == slowmoScale || Mathf.Abs(Time.timeScale - slowmoScale) < 0.001f)
			{
				easing = false;
				GameCamera.SetColorEffectBlend(1);
				Time.timeScale = slowmoScale;
			}
			// Refilling the timer on every easing frame means the slow-motion timeout starts
			// counting only after the ease-in ends.
			timeScaleTimer = timeScaleTimerMax;
		}
		else
		{
			// Snaps to 1 when within 0.001, since Lerp stalls a float step short of it.
			Time.timeScale = Mathf.Lerp(Time.timeScale , 1 , Time.unscaledDeltaTime *  slowmoEaseOut);
			if(Mathf.Abs(Time.timeScale - 1) < 0.001f)
			{
				easing = false;
				Time.timeScale = 1;
				GameCamera.SetMotionBlurLow();
				GameCamera.SetColorEffectBlend(0);
			}
		}
		prevScale = Time.timeScale;
	}

}
