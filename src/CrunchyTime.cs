/*
 * Runs a short hit-stop: DoCrunchyTime sets a timer, and while it is positive Update lowers
 * Time.timeScale to ctRate. Time.timeScale is put back to 1 once the timer ends, but only if it is
 * still exactly ctRate, so a pause or another slowdown is left as it is.
 */
using UnityEngine;

public class CrunchyTime : MonoBehaviour {
    public static CrunchyTime crunchyTime;

    public float ctDuration = 0.2f;

    private float timer;

    private bool gamePaused;

    private float ctRate = 0.05f;

    public static void SetGamePaused(bool val) {
        if(crunchyTime == null)
            return;

        crunchyTime.gamePaused = val;
    }

    public static void DoCrunchyTime() {
        if(crunchyTime == null)
            return;

        DoCrunchyTime(crunchyTime.ctDuration);
    }

    public static void DoCrunchyTime(float duration) {
        if(crunchyTime == null)
            return;

        crunchyTime.timer = duration;
    }

    protected void OnDestroy() {
        crunchyTime = null;
    }

    void Awake() {
        crunchyTime = this;
    }
    
    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
        if(gamePaused)
            return;

        if(timer > 0f) {
            if( Time.timeScale > ctRate) {
                Time.timeScale = ctRate;
            }

            // fixedDeltaTime is subtracted once per frame, so the length is counted in frames: 0.2
            // with a 0.02 step lasts about ten frames.
            timer -= Time.fixedDeltaTime;
            // Landing exactly on zero would match neither branch, so the timer is pushed below
            // zero to let the restore branch run.
            if(timer == 0f)
            {
                timer -= Time.fixedDeltaTime;
            }
        } else if (timer < 0f && Time.timeScale == ctRate) {
            Time.timeScale = 1f;
        }
    }
}
