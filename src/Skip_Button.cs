/*
 * Skips the running cutscene once, then disables itself so later clicks are ignored.
 */
using UnityEngine;

public class Skip_Button : MonoBehaviour {
	// Member declaration
	public GameObject[] arrows;
	
	// Behavior
	public void OnClick()
	{
        if (enabled)
        {
		    Cutscene_Manager.instance.Skip();
            enabled = false;
        }
	}
}
