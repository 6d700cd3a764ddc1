/*
 * Loads zoneLevelLoad through GM.LoadLevel on either an OnClick message or a mouse press on the
 * object's collider.
 */
using UnityEngine;

public class DemoPlayButton : MonoBehaviour
{
    public string zoneLevelLoad;

    void OnClick()
    {
        if (zoneLevelLoad != null) {
            GM.LoadLevel(zoneLevelLoad);
        }
    }

    void OnMouseDown()
    {
        if (zoneLevelLoad != null)
        {
            GM.LoadLevel(zoneLevelLoad);
        }
    }
}
