using UnityEngine;

public class Level_Load_Button : MonoBehaviour {
    public bool zoneButton;

    private int zoneID;

    private void Start()
    {
        zoneID = Scene_Manager.instance.zoneID;
    }

    public void Update()
    {
        // Input detection
        if (GM.IM.detectClickOnCollider(collider))
        {
            if (zoneButton)
            {
                // Load the level
                SGLevel level = Scene_Manager.selectedZone;

                // Update played numbers
                level.played ++;

                // Save last zone played
                GM.SG.LastZonePlayed = Utils.ZoneToInt(level.id);

                // A zone load counts as a play and saves the zone index before loading.
                GM.LoadSGLevel(level);
            }
            // Level buttons
            else
            {
                // Load the level
                SGLevel level = Scene_Manager.selectedLevel;

                // Store last level played
                if (zoneID != -1)
                    GM.SG.LastLevelsPlayed[zoneID] = level.id;

                GM.LoadSGLevel(level);
            }
        }
    }
}
