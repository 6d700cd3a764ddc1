/*
 * Runs the keyboard and controller version of the tutorial as a state machine on stage, which is
 * set before Start. Start fills anims with the controller or keyboard prompts, depending on
 * whether a controller is present, and then uses the MOVE, PULL, SWITCH and ACTION indices to pick
 * from it. Update moves through the block stages 20 to 22 and the Groggnar stages 30 to 32 and
 * ends at stage 0. Unlike the touch version, it also checks the player's distance to the block and
 * Groggnar's facing.
 */
using UnityEngine;

public class Tutorial_UI_PC : MonoBehaviour {
	
	public GameObject anchor;
	public GameObject keysMove;
	public GameObject keysBlockPull;
	public GameObject keysSwitchChar;
	public GameObject keysAction;
	
	public GameObject contrMove;
	public GameObject contrBlockPull;
	public GameObject contrSwitchChar;
	public GameObject contrAction;
	
	[HideInInspector]
	public int stage = 10;
	
	/// <summary>
	/// Indices into anims, so the stage logic does not depend on which input set was chosen.
	/// </summary>
	private static int MOVE = 0;
	private static int PULL = 1;
	private static int SWITCH = 2;
	private static int ACTION = 3;
	public GameObject[] anims;
	
	private GameObject block;
	private Pressure_Plate pressurePlate;
	private GameObject trunk;
	private GameObject groggnar;
	
	public void Start () {
		
		// Replaces whatever was assigned in the inspector with four entries.
		anims = new GameObject[4];
		if(Input_Manager.controllerPresent) {
			anims[MOVE] = contrMove;
			anims[PULL] = contrBlockPull;
			anims[SWITCH] = contrSwitchChar;
			anims[ACTION] = contrAction;
		}
		else {
			anims[MOVE] = keysMove;
			anims[PULL] = keysBlockPull;
			anims[SWITCH] = keysSwitchChar;
			anims[ACTION] = keysAction;
		}
		
		
		switch(stage)
		{
		case 10:		//wait for draw tutorial
			NGUITools.SetActive(anims[MOVE], true);
			break;
		case 20:		// wait for block to be activated
			block = GameObject.Find("Block_0000");
			pressurePlate = GameObject.Find("PressurePlate_pressure_plate").GetComponent<Pressure_Plate>();
			break;
		case 30:
			groggnar =	GameObject.Find("Groggnar");
			trunk = GameObject.Find("Tree Trunk_trunk");
			NGUITools.SetActive(anims[SWITCH], true);
			break;
		}
	}
		
	public void Update () {
		if(GM.paused && anchor.activeSelf) {
			anchor.SetActive(false);
		}
		else if(!GM.paused && !anchor.activeSelf) {
			anchor.SetActive(true);
		}
		
		switch(stage)
		{
		case 10:
			if(Character_Selector.selectedCharacter.state == GM.playerState.blockPulling) {		// if drawing tutorial
				NGUITools.SetActive(anims[MOVE], false);
				stage = 0;
			}
			break;
		case 20:	// waiting for player to near block and player to be activated	
			if(pressurePlate.isActivated) {
				// The difference is signed. For example, a player at x -300 and a block at -450
				// gives 150, which is within 175; a player to the left of the block gives a
				// negative value, which always passes.
				if (Character_Selector.selectedCharacter.tr.position.x-block.transform.position.x <= 175f) {
					NGUITools.SetActive(anims[ACTION], true);
					stage = 21;
				}
			}
			break;
		case 21:	// waiting for player to be activated
			if(Character_Selector.selectedCharacter.state == GM.playerState.sonar){
				NGUITools.SetActive(anims[ACTION], false);
				NGUITools.SetActive(anims[PULL], true);
				stage = 22;
			}
			else if(!pressurePlate.isActivated || Character_Selector.selectedCharacter.tr.position.x-block.transform.position.x>175f)
			{
				NGUITools.SetActive(anims[ACTION], false);
				stage = 20;
			}
			break;
		case 22:
			if(block.transform.position.x> -408) {
				NGUITools.SetActive(anims[PULL], false);
				stage = 0;}
			else if(Character_Selector.selectedCharacter.state != GM.playerState.sonar){
				NGUITools.SetActive(anims[PULL], false);
				NGUITools.SetActive(anims[ACTION], true);
				
				stage = 21;
			}
			break;
		case 30:	// waiting for groggnar to be active (keyboard)
			if(Character_Selector.selectedCharacter.name == "Groggnar") {
				NGUITools.SetActive(anims[SWITCH], false);
				
				stage = 31;
			}
			break;
		case 31:	// waiting for groggnar to be near the tree and dialog event
			if(Character_Selector.selectedCharacter.name != "Groggnar") {
				NGUITools.SetActive(anims[SWITCH], true);
				stage = 30;
			}
			// As in the touch version, this can overwrite the switch back to stage 30 made just
			// above.
			if(trunk == null) {
				NGUITools.SetActive(anims[ACTION], false);
				stage = 0; 
			}
			else if(groggnar.transform.position.y <533 && !GM.paused && Character_Selector.selectedCharacter.GetDirection() == GM.directions.right && GM.SG.CheckEventTriggered("dialog_groggnarTut1")) {
				NGUITools.SetActive(anims[ACTION], true);
				stage = 32;
			}
			break;
		case 32:	// waitinf for groggnar to use bellow
			if(Character_Selector.selectedCharacter.name != "Groggnar") {
				NGUITools.SetActive(anims[ACTION], false);
				NGUITools.SetActive(anims[SWITCH], true);
				stage = 30;
			}
			else if(groggnar.transform.position.y >= 533 || Character_Selector.selectedCharacter.GetDirection() != GM.directions.right) {
				NGUITools.SetActive(anims[ACTION], false);
				stage = 31;
			}
			else if(Character_Selector.selectedCharacter.state == GM.playerState.sonar || trunk == null)
			{
				NGUITools.SetActive(anims[ACTION], false);
				stage = 0;
			}
			break;
		}
	}
}
