/*
 * Forwards a click to the target as OnClick, HideConfirm, or both, according to its two flags.
 */
using UnityEngine;

public class Window_Close_Button : MonoBehaviour {

	public GameObject target;
    public bool onClick;
    public bool hideConfirm;

	void OnClick ()
	{
        if (onClick) target.SendMessage("OnClick");
        if (hideConfirm) target.SendMessage("HideConfirm");
	}
}
