/*
 * Tints every renderer under this object with flashColor for flashDuration seconds, then restores
 * the colors captured in Start. FlashMe restarts the countdown, and UpdateFlash, run from Update,
 * restores colors only on the frame the timer crosses zero. SetColor and FlashMe use the arrays
 * that Start fills.
 */
using UnityEngine;

public class FlashColorController : MonoBehaviour
{
    public Color flashColor = Color.red;
    public float flashDuration = 0.05f;
    protected float m_timer = 0;

    protected Renderer[] renderers = null;
    protected Color[] rendColors = null;

    /// <summary>
    /// Also changes the remembered color, so the next flash ends on the new color rather than the
    /// one captured in Start.
    /// </summary>
    public void SetColor(Color col)
    {
        for (int i = 0; i < rendColors.Length; i++)
        {
            rendColors[i] = col;
            renderers[i].material.color = col;
        }
    }

    public void FlashMe()
    {
        // A new flash during a running one simply restarts the full duration.
        m_timer = flashDuration;
        for (int i = 0; i < renderers.Length; i++)
        {
            if( renderers[i] != null && renderers[i].material != null)
                renderers[i].material.color = flashColor;
        }
    }

    protected GlobalConst.DelegateVoid updateDelegate;

    void Start()
    {
        renderers = GetComponentsInChildren<Renderer>();
        rendColors = new Color[renderers.Length];
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i] == null)
                continue;
            // Only materials with a _Color property have their color captured, and the restore
            // loop skips the same materials.
            if (renderers[i].material.HasProperty("_Color"))
            {
                rendColors[i] = renderers[i].material.color;
            }
        }
        updateDelegate = UpdateFlash;
    }

    void Update()
    {
        if (updateDelegate != null)
            updateDelegate();
    }

    protected void UpdateFlash()
    {
        if (m_timer <= 0)
            return;

        m_timer -= Time.deltaTime;

        if (m_timer <= 0)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i] == null || renderers[i].material == null)
                    continue;
                if (renderers[i].material.HasProperty("_Color"))
                {
                    renderers[i].material.color = rendColors[i];
                }
            }
        }
    }
}
