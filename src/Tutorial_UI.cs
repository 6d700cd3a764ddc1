/*
 * Runs the touch tutorial as a state machine on stage, which is set before Start. Start sets up
 * the prompt for the entry stage, and Update moves between sub-stages as the player draws,
 * activates the block, pulls it, or switches to Groggnar and uses him near the tree. Stage 0 has
 * no case, so the tutorial ends there. The whole anchor is hidden while the game is paused.
 */
using UnityEngine;

public class Tutorial_UI : MonoBehaviour {
	
	public GameObject anchor;
	public GameObject draw;
	public GameObject doubleTap;
	public GameObject pinch;
	private Camera tutCam;
	
	
	[HideInInspector]
	public int stage = 10;
	
	private GameObject block;
	private GameObject trunk;
	private Block_Glow blockGlow;
	private GameObject groggnar;
	private Vector3 groggnarGUIPos;
	
	public void Start () {
		switch(stage)
		{
		case 10:		//wait for draw tutorial
			NGUITools.SetActive(draw, true);
			break;
		case 20:		// wait for block to be activated
			block = GameObject.Find("Block_0000");
			blockGlow = block.GetComponentInChildren<Block_Glow>();
			break;
		case 30:
			groggnar =	GameObject.Find("Groggnar");
			trunk = GameObject.Find("Tree Trunk_trunk");
			tutCam = GetComponentInChildren<Camera>();
			NGUITools.SetActive(doubleTap, true);
			doubleTap.animation.clip = doubleTap.animation.GetClip("TutSingleTap");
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
			// Entering the block-pulling state counts as having drawn.
			if(Character_Selector.selectedCharacter.state == GM.playerState.blockPulling) {		// if drawing tutorial
				NGUITools.SetActive(draw, false);
				stage = 0;
			}
			break;
		case 20:	// waiting for block to be activated
			if(blockGlow.activated) {
				NGUITools.SetActive(doubleTap, true);
				stage = 21;
				}
			break;
		case 21:	// waiting for player to be activated
			if(Character_Selector.selectedCharacter.state == GM.playerState.sonar){
				NGUITools.SetActive(doubleTap, false);
				NGUITools.SetActive(draw, true);
				draw.animation.Play("TutBlock");
				stage = 22;
			}
			else if(!blockGlow.activated)
			{
				NGUITools.SetActive(doubleTap, false);
				stage = 20;
			}
			break;
		case 22:
			// The block counts as pulled once its x passes -408.
			if(block.transform.position.x> -408) {
				NGUITools.SetActive(draw, false);
				stage = 0;}
			else if(Character_Selector.selectedCharacter.state != GM.playerState.sonar){
				NGUITools.SetActive(draw, false);
				NGUITools.SetActive(doubleTap, true);
				stage = 21;
			}
			break;
		case 30:	// waiting for groggnar to be acrivated
			if(Character_Selector.selectedCharacter.name == "Groggnar") {
				NGUITools.SetActive(doubleTap, false);
				stage = 31;
			}
			else
				MoveDoubleTapToGroggnar(Vector3.zero);
			break;
		case 31:	// waiting for groggnar to be near the tree and dialog event
			if(Character_Selector.selectedCharacter.name != "Groggnar") {
				NGUITools.SetActive(doubleTap, true);
				doubleTap.animation.Play("TutSingleTap");
				stage = 30;
			}
			// The trunk checks below still run in the same frame as the switch back to stage 30
			// and can overwrite it.
			if(trunk == null) {
				NGUITools.SetActive(doubleTap, false);
				stage = 0; 
			}
			else if(groggnar.transform.position.y <533 && !GM.paused && GM.SG.CheckEventTriggered("dialog_groggnarTut1")) {
				NGUITools.SetActive(doubleTap, true);
				doubleTap.animation.Play("TutDoubleTap");
				stage = 32;
			}
			break;
		case 32:	// waitinf for groggnar to use bellow
			if(Character_Selector.selectedCharacter.name != "Groggnar") {
				doubleTap.animation.Play("TutSingleTap");
				stage = 30;
			}
			else if(Character_Selector.selectedCharacter.state == GM.playerState.sonar || trunk == null)
			{
				NGUITools.SetActive(doubleTap, false);
				stage = 0;
			}
			else
				MoveDoubleTapToGroggnar(Vector3.right*.3f);
			break;
		}
	}
	
	private void MoveDoubleTapToGroggnar(Vector3 offset) {
		// Projects Groggnar's position to the screen with the main camera, then back into the
		// tutorial camera's world space, so the prompt sits over him on screen.
		groggnarGUIPos = tutCam.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(groggnar.transform.position));
		groggnarGUIPos.z = 0;
		doubleTap.transform.position = groggnarGUIPos + offset;
	}
}
