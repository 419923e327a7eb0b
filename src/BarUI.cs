using UnityEngine;

/// <summary>
/// Shows a value as three quads filled in order left, center, right, with each quad covering its
/// share of the max.
/// </summary>
public class BarUI : MonoBehaviour
{
#region Variables.
	// Type - HP or MP
	public enum TYPE
	{
		HP = 0,
		MP,
	}
	public TYPE type;

	// Quad - left
	public GUIQuadObj leftBar;

	// Quad - center
	public GUIQuadObj centerBar;

	// Quad - right
	public GUIQuadObj rightBar;

	// Health contains bar value.
	public Health barData;


	// ObserveRegenBarValue or not.
	public bool observeRegenBar;
	float observeValue;

	// Bar values are observed under initialize values
    float maxLeftWidth;
    float maxScale;
    float maxRightWidth;
    float zeroLocation;
	float deltaLeftLocation;	// current
	float deltaLocation;	// center.
	float deltaRightLocation;	// right.
	float barWidth;	// total bar width;
	// 이것은 실제 값 가져와 사용.
	float leftBarCapacity;	// left만.
	float leftCenterBarCapacity;	// left + center
#endregion



#region Unity Funcs.
	// Use this for initialization
	protected void Awake()
	{
	}

	protected void Start()
	{
		if (observeRegenBar)
		{
			observeValue = barData.GetMaxRegen();
		}
		else
		{
			observeValue = barData.GetCurrentHp();
		}

		maxLeftWidth = leftBar.Width;
		maxScale = centerBar.Scale.x;
		maxRightWidth = rightBar.Width;
		// The left edge of the full bar; every position is measured from it.
		zeroLocation = leftBar.Location.x - leftBar.Width * 0.5f;
		deltaLeftLocation = leftBar.Location.x - zeroLocation;
		deltaLocation = centerBar.Location.x - (leftBar.Location.x + leftBar.Width * 0.5f);
		// Works out to half the right quad's width.
		deltaRightLocation = rightBar.Location.x - (rightBar.Location.x - rightBar.Width * 0.5f);
		// The center quad's size comes from its scale, while the side quads use widths.
		barWidth = leftBar.Width + centerBar.Scale.x + rightBar.Width;


		Debug.Log(barData + name);


        // Value capacity of each part scales with its share of the total width; with widths 10,
        // 80, 10 and max 100, left holds up to 10 and left plus center up to 90.
        leftBarCapacity = barData.GetMaxHp() * maxLeftWidth / barWidth;
		leftCenterBarCapacity = barData.GetMaxHp() * (maxLeftWidth + maxScale) / barWidth;
	}

    public void ResetBar(bool toMax = true)
    {
        if (toMax)
        {
            // Widths are integers, so fractional sizes are truncated.
            leftBar.Width = (int)maxLeftWidth;
            leftBar.Location = new Vector2(zeroLocation + deltaLeftLocation, leftBar.Location.y); // redundancy.
            centerBar.Scale = new Vector2(maxScale, centerBar.Scale.y);
            centerBar.Location = new Vector2(leftBar.Location.x + leftBar.Width * 0.5f + deltaLocation, centerBar.Location.y);
            rightBar.Width = (int)maxRightWidth;
            rightBar.Location = new Vector2(centerBar.Location.x + centerBar.Scale.x * 0.5f + deltaRightLocation, rightBar.Location.y);
        }
        else
        {
            leftBar.Width = 0;
            leftBar.Location = new Vector2(zeroLocation, leftBar.Location.y);
            centerBar.Scale = new Vector2(0f, centerBar.Scale.y);
            // With everything empty, the center and right quads sit where the full left quad would
            // end.
            centerBar.Location = new Vector2(zeroLocation + deltaLeftLocation * 2, centerBar.Location.y);
            rightBar.Width = 0;
            rightBar.Location = new Vector2(zeroLocation + deltaLeftLocation * 2 + deltaLocation * 2, rightBar.Location.y);
        }
    }

	// Change Bar Value.
	public void ReloadBar(float deltaHp)
	{
		// Bar UI must read correct value.
		// So, If Bar can't read correct value, Bar Must observe regen value.
		// Observe regen value : independent.
		if (observeRegenBar)
		{
			observeValue = barData.GetMaxRegen();
		}
		else
		{
			observeValue = barData.GetCurrentHp();
		}

		// deltaHp = Amount of change of the value that we want to change.
		float value = observeValue + deltaHp;
		if (value > barData.GetMaxHp())
		{
			value = barData.GetMaxHp();
		}
		else if (value < 0)
		{
			value = 0;
		}

		// Callers change the value before calling and pass the change undone, so observeValue is
		// the new reading, which every quad draws, and value the old one. A quad is redrawn only
		// if the change touches its range.
		if (observeValue >= leftCenterBarCapacity // Already outside of range -> beyond of change range.
        || value >= leftCenterBarCapacity)  // It will be changed to different range.
        {
            // Region rate . And Bigger than 1.0f or lower then 0.0f.
            float currentCapacityRate = (observeValue - leftCenterBarCapacity) / (barData.GetMaxHp() - leftCenterBarCapacity);
			if (currentCapacityRate > 1.0f)
			{
				currentCapacityRate = 1.0f;
			}
			else if (currentCapacityRate < 0.0f)
			{
				currentCapacityRate = 0.0f;
			}

			// Right quad commit animation.
			rightBar.Width = (int)(maxRightWidth * currentCapacityRate);
			rightBar.Location = new Vector2(centerBar.Location.x + centerBar.Scale.x * 0.5f + deltaRightLocation * currentCapacityRate, rightBar.Location.y);
		}

		// The change from one value to the other overlaps leftBarCapacity..leftCenterBarCapacity,
		// also when it jumps from the right part straight into the left one.
		if ((observeValue < leftCenterBarCapacity || value < leftCenterBarCapacity)
        && (observeValue >= leftBarCapacity || value >= leftBarCapacity))
		{
            // The divisor reduces to the center part's capacity, so a rate of 1 fills the center
            // quad.
            float currentCapacityRate = (observeValue - leftBarCapacity) / (barData.GetMaxHp() - barData.GetMaxHp() * (barWidth - maxScale) / barWidth);
			if (currentCapacityRate > 1.0f)
			{
				currentCapacityRate = 1.0f;
			}
			else if (currentCapacityRate < 0.0f)
			{
				currentCapacityRate = 0.0f;
			}

			// Center quad commit animation.
			centerBar.Scale = new Vector2(maxScale * currentCapacityRate, centerBar.Scale.y);
			centerBar.Location = new Vector2(leftBar.Location.x + leftBar.Width * 0.5f + deltaLocation * currentCapacityRate, centerBar.Location.y);
		}

		if (observeValue < leftBarCapacity || value < leftBarCapacity)
		{
            // The divisor reduces to the left part's capacity.
            float currentCapacityRate = observeValue / (barData.GetMaxHp() - barData.GetMaxHp() * (maxRightWidth + maxScale) / barWidth);
			if (currentCapacityRate > 1.0f)
			{
				currentCapacityRate = 1.0f;
			}
			else if (currentCapacityRate < 0.0f)
			{
				currentCapacityRate = 0.0f;
			}

			// Left quad commit animation.
			leftBar.Width = (int)(maxLeftWidth * currentCapacityRate);
			leftBar.Location = new Vector2(zeroLocation + deltaLeftLocation * currentCapacityRate, leftBar.Location.y);
		}
	}
#endregion
}
