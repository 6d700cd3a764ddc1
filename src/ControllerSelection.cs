/*
 * A node in a controller navigation graph, linked to its neighbours. A click records this node as
 * its back node's inside target, then asks the manager to select it unless selection on click is
 * off or a one-shot override is set, which the click clears.
 */
using UnityEngine;

public class ControllerSelection : MonoBehaviour
{
    public ControllerSelection up, down, left, right, inside, back;
    public bool rightToGoInside;
    public bool leftToGoBack;
    public bool escToGoBack;
    public bool onClickOnBack;
    public bool rootExit;

    public bool selectOnClick = true;
    public bool showSelectionGraphic = true;
    [HideInInspector]
    public bool selectOverride;
    [HideInInspector]
    public bool selectable = true;

    public void OnClick()
    {
        if (back != null) {
            back.inside = this;
        }

        if (selectOverride || !selectOnClick)
        {
            selectOverride = false;
            return;
        }
        
        if (selectable)
            ControllerSelectionManager.instance.Select(this, true);
    }
}
