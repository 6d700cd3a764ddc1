/*
 * Sends a Menu or Back press back out of a level: to the map scene when no zone is chosen or the
 * Village zone and Village level are both selected, otherwise to the selected zone's level.
 */
using UnityEngine;

public class BackToZone_Button : MonoBehaviour
{
    void Update()
    {
        if (Input.GetButtonDown("Menu") || Input.GetButtonDown("Back")) {
            OnClick();
        }
    }

    private void OnClick()
    {
        if (Scene_Manager.selectedZone == null)
        {
            GM.LoadLevel("gogapoe_map");
        }
        else if (Scene_Manager.selectedZone.id == "Village" && Scene_Manager.selectedLevel.id == "Village")
        {
            GM.LoadLevel("gogapoe_map");
        }
        else
        {
            GM.LoadSGLevel(Scene_Manager.selectedZone);
        }
    }
}
