/*
 * Spawns one-shot dialog prefabs when configured game conditions are met, and tells end-of-game
 * panels whether to wait. Start registers one checker per threshold kind present in dialogs, and
 * FixedUpdate runs those checkers each physics step. Each checker fires the first matching entry
 * in array order through DoDialog, which nulls that entry and sets triggering so later checkers in
 * the same step skip. CanEndWin and CanEndLose return false while a matching dialog is still
 * pending.
 */
using UnityEngine;

public class DialogManager : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; CanShowEndPanel treats null as nothing to wait for.
	/// </summary>
	public static DialogManager dialogManager;

	public enum DIALOGEVENT {
		CALLED, WAVE_THRESHOLD, CRYSTALHP_THRESHOLD, 
		PLAYERHP_THRESHOLD, KILLS_THRESHOLD
	};

	[System.Serializable]
	public class DialogEvent {
		public string id;
		public GameObject prefab;
		public DIALOGEVENT trigger;
		public float triggerVal;
	}

	public DialogEvent[] dialogs;

	/// <summary>
	/// Set by DoDialog and cleared at the start of each FixedUpdate, so the checkers spawn at most
	/// one dialog per step.
	/// </summary>
	private bool triggering = false;

	public delegate void UpdateDelegate();
	private UpdateDelegate updateDelegate = null;

	public static bool CanShowEndPanel(bool win) {
		if(dialogManager == null) {
			return true;
		}
		if(win) {
			return dialogManager.CanEndWin();
		} else {
			return dialogManager.CanEndLose();
		}
	}

	public bool CanEndLose() {
		// Don't show before game starts
		if(Time.timeScale == 0.0f) {
			return false;
		}

		int crystalCurrentHp = CrystalController.GetCurrHP();
		int playerCurrentHp = PlayerController.GetCurrHP();

		if(dialogs != null) {
			foreach(DialogEvent d in dialogs) {
				if(d == null) continue;

				// Only thresholds of zero or below block the lose panel, e.g. with the crystal
				// dead an unfired entry at 0 blocks but one at 25 does not.
				if(d.trigger == DIALOGEVENT.CRYSTALHP_THRESHOLD &&
				   crystalCurrentHp <= 0 && d.triggerVal <= 0) {
					return false;
				} else if(d.trigger == DIALOGEVENT.PLAYERHP_THRESHOLD &&
				   playerCurrentHp <= 0 && d.triggerVal <= 0) {
					return false;
				}
			}
		}
		return true;
	}

	public bool CanEndWin() {
		// Don't show before game starts
		if(Time.timeScale == 0.0f) {
			return false;
		}

		int currentWave = BaseWaveController.GetWaveNum();

		if(dialogs != null) {
			foreach(DialogEvent d in dialogs) {
				if(d == null) continue;

				// A -1 all-done entry also blocks here whenever the wave number is -1 or more.
				if(d.trigger == DIALOGEVENT.WAVE_THRESHOLD && d.triggerVal <= currentWave) {
					return false;
				}
			}
		}
		return true;
	}

	public void CallDialog(string id) {
		if(dialogs == null) return;
		foreach(DialogEvent d in dialogs) {
			if(d == null) continue;
			// The first CALLED entry with this id fires; since DoDialog nulls it, a later call
			// with the same id finds the next such entry, if any.
			if(d.trigger == DIALOGEVENT.CALLED && d.id == id) {
				DoDialog(d);
				return;
			}
		}
	}
	
	void OnDestroy() {
		dialogManager = null;
	}
	
	void Awake() {
		dialogManager = this;
	}

	void Start() {
		if(dialogs == null) {
			// An empty array keeps the later foreach loops from failing when nothing was assigned.
			dialogs = new DialogEvent[]{};
		}
		bool anyCrystalHp = false;
		bool anyWave = false;
		bool anyPlayerHp = false;
		bool anyKills = false;
		foreach(DialogEvent d in dialogs) {
			if(d == null) continue;
			if(d.trigger == DIALOGEVENT.CRYSTALHP_THRESHOLD) {
				anyCrystalHp = true;
			} else if(d.trigger == DIALOGEVENT.WAVE_THRESHOLD) {
				anyWave = true;
			} else if(d.trigger == DIALOGEVENT.PLAYERHP_THRESHOLD) {
				anyPlayerHp = true;
			} else if(d.trigger == DIALOGEVENT.KILLS_THRESHOLD) {
				anyKills = true;
			}
		}
		if(anyCrystalHp) {
			updateDelegate += UpdateCrystalTrigger;
		}
		if(anyWave) {
			updateDelegate += UpdateWaveTrigger;
		}
		if(anyPlayerHp) {
			updateDelegate += UpdatePlayerHPTrigger;
		}
		if(anyKills) {
			updateDelegate += UpdateKillsTrigger;
		}
	}

	void FixedUpdate() {
		triggering = false;
		if(updateDelegate != null) {
			updateDelegate();
		}
	}

	private void UpdateWaveTrigger() {
		if(triggering) return;
		int currentWave = BaseWaveController.GetWaveNum();
		bool allDone = BaseWaveController.GetAllDone();
		foreach(DialogEvent d in dialogs) {
			if(d == null) continue;
			// Entries are scanned in array order, and the first match fires and ends the scan; -1
			// waits until all waves are done.
			if(d.trigger == DIALOGEVENT.WAVE_THRESHOLD && d.triggerVal != -1 && d.triggerVal <= currentWave) {
				DoDialog(d);
				return;
			} else if(d.trigger == DIALOGEVENT.WAVE_THRESHOLD && d.triggerVal == -1) {
				if(allDone) {
					DoDialog(d);
					return;
				}
			}
		}
	}

	private void UpdateCrystalTrigger() {
		if(triggering) return;
		float currentHp = CrystalController.GetCrystalLOC().GetCurrentHp();
		foreach(DialogEvent d in dialogs) {
			if(d == null) continue;
			// Fires once HP drops to or below the threshold, e.g. triggerVal 50 fires at HP 50 or
			// 30 but not at 51.
			if(d.trigger == DIALOGEVENT.CRYSTALHP_THRESHOLD && d.triggerVal >= currentHp) {
				DoDialog(d);
				return;
			}
		}
	}

	private void UpdatePlayerHPTrigger() {
		if(triggering) return;
		float currentPlayerHp = PlayerController.GetLOC().GetCurrentHp();
		foreach(DialogEvent d in dialogs) {
			if(d == null) continue;
			if(d.trigger == DIALOGEVENT.PLAYERHP_THRESHOLD && d.triggerVal >= currentPlayerHp) {
				DoDialog(d);
				return;
			}
		}
	}

	private void UpdateKillsTrigger() {
		if(triggering) return;
		float currentKills = PlayerController.GetKills();
		foreach(DialogEvent d in dialogs) {
			if(d == null) continue;
			// Unlike the HP checks, kills fire at or above the threshold: triggerVal 10 fires at
			// 10 kills.
			if(d.trigger == DIALOGEVENT.KILLS_THRESHOLD && d.triggerVal <= currentKills) {
				DoDialog(d);
				return;
			}
		}
	}

	public void DoDialog(DialogEvent de) {
		triggering = true;
		// Removal is by reference, so every checker and both CanEnd methods skip this entry from
		// now on.
		for(int i = 0; i < dialogs.Length; i++) {
			if(dialogs[i] == de) {
				dialogs[i] = null;
				break;
			}
		}
		Debug.Log(string.Concat("Spawning dialog ", de.id));
		GameObject n = (GameObject) Instantiate(de.prefab);
		n.SetActive(true);
	}
}
