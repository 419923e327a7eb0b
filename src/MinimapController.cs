/*
 * Mirrors enemies, the player, the crystal and the tower stands as icon objects parented under
 * this transform. Start adds UpdateIcons to a delegate that Update calls every frame, and
 * UpdateIcons limits itself to one refresh per updateRate seconds. Icons are pooled:
 * SpawnMoreIcons grows the pools to match the current enemy and tower stand counts and never
 * removes icons. Unused icons are deactivated and parked 10 units above the minimap. Each tower
 * stand owns two icons at the same list index, a tower icon and a base icon, and only one of them
 * is shown at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class MinimapController : MonoBehaviour {

    public static MinimapController minimapController;
        public GameObject monsterIcon;
        public GameObject playerIcon;
        public GameObject crystalIcon;
        public GameObject towerIcon;
        public GameObject towerBaseIcon;

        /// <summary>
        /// Index i of towerIconList and towerBaseIconList both belong to
        /// TowerStandController.towerStands[i], so the two lists must grow together.
        /// </summary>
        protected List<GameObject> monsterIconList;
        protected List<GameObject> towerIconList;
        protected List<GameObject> towerBaseIconList;
        protected GameObject p_playerIcon;
        protected GameObject p_crystalIcon;

        /// <summary>
        /// Seconds between refreshes. At 0, the timer is reset to 0 and falls below it on the next
        /// frame, so the minimap refreshes every frame.
        /// </summary>
        public float updateRate;
        /// <summary>
        /// Starts at 0, so the first Update refreshes at once.
        /// </summary>
        protected float updateTimer;

    public float iconScale = 1.0f;

        /// <summary>
        /// Update calls this only when it is non-null. Start adds UpdateIcons to it.
        /// </summary>
        protected GlobalConst.DelegateVoid updateDelegate;

      	// Use this for initialization
      	void Awake() {
    		// The pools are created in Awake because Start calls SpawnMoreIcons, which adds to
    		// them.
    		monsterIconList = new List<GameObject>();
    		towerBaseIconList = new List<GameObject>();
            towerIconList = new List<GameObject>();

    		minimapController = this;
      	}
      
      	void Start () {

            updateDelegate += UpdateIcons;

    		SpawnMoreIcons();
      	}

      	void Update() {

    		if(updateDelegate != null) updateDelegate();

        }

    /// <summary>
    /// Example with updateRate 0.5: the timer counts down each frame and returns early while it is
    /// above 0. Once it reaches 0 it is reset to 0.5, and any overshoot is dropped.
    /// </summary>
    protected void UpdateIcons() {

      	    updateTimer -= Time.deltaTime;
      	    if (updateTimer > 0f)
            {
      	       return;
            }
            updateTimer = updateRate;

            
      	    
        // The pool only grows when there are more enemies than icons. The same call also tops up
        // the tower icons and creates the player and crystal icons if they are missing.
        if (EnemyController.GetEnemyNum() > monsterIconList.Count)
        {
          SpawnMoreIcons();
      	}

       // Icons are matched to enemies by position in the list. With 5 icons and 3 enemies, icons 0
       // to 2 follow enemies 0 to 2, and icons 3 and 4 are hidden.
       List<EnemyController> currEnemies = EnemyController.enemyList;
               int x = 0;
                foreach (GameObject icon in monsterIconList)
               {
            

      	      if (x < currEnemies.Count)
              {
              //position based on GameObject position
      	       if (!icon.activeSelf) icon.SetActive(true);
                 
      	       icon.transform.position = currEnemies[x].transform.position;

              }
      	     else { //deactivate
      		   // Parking happens only on the frame an icon is deactivated, so hidden icons are not
      		   // moved again.
      		   if (icon.activeSelf)
                   {
                        icon.SetActive(false);
                        icon.transform.position = transform.position + Vector3.up * 10f;
                   }
               }
                   x++;
               }


       // update player position
       p_playerIcon.transform.position = PlayerController.playerController.transform.position;
       // Follows CrystalController's position on each refresh, as the player icon above follows
       // the player.
       p_crystalIcon.transform.position = CrystalController.GetCrystalPosition();

        List<TowerStandController> towerList = TowerStandController.towerStands;
        // A null stand list is swapped for an empty one for this refresh, and a warning is logged.
        if(towerList == null)
        {
            Debug.LogWarning("TowerStandController.towerStands is null!!");
            towerList = new List<TowerStandController>();
        }

       int buildTowerNum = TowerStandController.GetBuildTowerNum();
       for (int i = 0; i < towerIconList.Count; i++)
       {
            // A stand with an active tower shows its tower icon and parks its base icon. Otherwise
            // the base icon is shown at the stand and the tower icon is parked.
            if (towerList[i].IsActiveTower())
            {
                if (!towerIconList[i].activeSelf) towerIconList[i].SetActive(true);
                towerIconList[i].transform.position = towerList[i].transform.position;

                if(towerBaseIconList[i].activeSelf)
                {
                    towerBaseIconList[i].SetActive(false);
                    towerBaseIconList[i].transform.position = transform.position + Vector3.up * 10f;
                }
            }
            else
            {
                if (!towerBaseIconList[i].activeSelf) towerBaseIconList[i].SetActive(true); ;
                towerBaseIconList[i].transform.position = towerList[i].transform.position;

                if (towerIconList[i].activeSelf)
                {
                    towerIconList[i].SetActive(false);
                    towerIconList[i].transform.position = transform.position + Vector3.up * 10f;
                }
            }
       }
    }

    /// <summary>
    /// Creates only the shortfall. With 7 enemies and 4 icons it makes 3 new icons, and a negative
    /// difference is clamped to 0. Each icon is parented here and its prefab scale is multiplied by
    /// iconScale.
    /// </summary>
    protected void SpawnMoreIcons() {

                int addMore = EnemyController.GetEnemyNum() - monsterIconList.Count;
                if(addMore < 0) addMore = 0;
               GameObject temp = null;
                for (int i=0; i<addMore; i++)
                {
                    temp = (GameObject)Instantiate(monsterIcon);
                    temp.transform.parent = transform;
                    temp.transform.localScale *= iconScale;
                    monsterIconList.Add(temp);

                }

        // Tower icons are created in pairs, one base icon and one tower icon per loop, which keeps
        // the two lists the same length and index-aligned.
        if (towerBaseIconList.Count != TowerStandController.GetTowerStandsNum())
        {
                //Also spawn tower icons
               addMore = TowerStandController.GetTowerStandsNum() - towerBaseIconList.Count;
                
               if (addMore < 0) addMore = 0;
               for (int i = 0; i < addMore; i++)
               {
                   temp = (GameObject)Instantiate(towerBaseIcon);
                   temp.transform.parent = transform;
                   temp.transform.localScale *= iconScale;
                   towerBaseIconList.Add(temp);

                   temp = (GameObject)Instantiate(towerIcon);
                   temp.transform.parent = transform;
                   temp.transform.localScale *= iconScale;
                   towerIconList.Add(temp);

               }


        }

        //spawn player too if didnt
        if (p_playerIcon == null)
        {
            // The player and crystal icons are created once. Later calls find them non-null and
            // skip this.
            p_playerIcon = (GameObject)Instantiate(playerIcon);
            p_playerIcon.transform.parent = transform;
            p_playerIcon.transform.localScale *= iconScale;
        }

        if (p_crystalIcon == null)
        {
            p_crystalIcon = (GameObject)Instantiate(crystalIcon);
            p_crystalIcon.transform.parent = transform;
            p_crystalIcon.transform.localScale *= iconScale;
        }

        }

    protected void OnDestroy() {
        // Clears the static reference only if it still points to this object.
        if (minimapController == this) minimapController = null;
    }
}
