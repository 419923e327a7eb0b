/*
 * Shows a frames-per-second readout. Start takes a text object for this object's layer from the
 * scene's GUITextMgr and places it at the top centre of the screen. Update then rewrites the
 * number about twice a second.
 */
using UnityEngine;

public class AttackButton : MonoBehaviour
{
    GUITextObj fpsText;
    GUITextMgr textMgr;
    private float updateInterval;
    private float updateTimer;

    // Use this for initialization
    protected void Start()
    {
        textMgr = (GUITextMgr)GameObject.Find("GUITextMgr").GetComponent(typeof(GUITextMgr));
        fpsText = textMgr.GetGUIText(gameObject.layer);

        fpsText.Text = (1 / Time.deltaTime).ToString();
        fpsText.Location = new Vector2(Screen.width * 0.5f, Screen.height);
        fpsText.GUIDepth = 1;
        fpsText.SetFormat(null, TextAlignment.Center, TextAnchor.UpperCenter, 1.34f, 4f);
        fpsText.TextMaterial = null;
        fpsText.Enabled = true;
        fpsText.TextMaterial.color = Color.blue;

        updateInterval = 0.5f;
        updateTimer = 0.0f;
    }

    protected void Update()
    {
        updateTimer += Time.deltaTime;
        // The number shown is the rate of the one frame in which the timer passes 0.5 s, not an
        // average over the interval. For example, a deltaTime of 0.02 shows "50".
        if (updateTimer > updateInterval)
        {
            fpsText.Text = (1 / Time.deltaTime).ToString();
            // Resetting to zero rather than subtracting the interval drops any overshoot, so
            // refreshes come slightly more than 0.5 s apart.
            updateTimer = 0.0f;
        }
    }
}
