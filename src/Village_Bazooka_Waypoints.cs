/*
 * Walks an NPC along a queue of waypoints, pausing at each one until the selected character comes
 * close, then destroys the NPC after the last waypoint. If the event "bazookaVillageStage1" has
 * already fired, Awake removes the path blockers and the NPC at once. Otherwise it closes the
 * listed doors, starts walking after half a second and may spawn the tutorial UI.
 */
using UnityEngine;
using System.Collections;

public class Village_Bazooka_Waypoints : MonoBehaviour {
	
	public Transform[] waypoints;
	private System.Collections.Generic.Queue<Transform> waypointsQueue;
	
	public GameObject [] blockPathObjects;
	public Door_Bubble[] disableDuringBazookaObjectsDoors;
	
	public float speed;
	private Animate_Character anim;
	
	private CharacterController controller;
	
	private Transform nikoTransform;
	private	bool atWaypoint;
	private	Transform currentWaypoint;
	private	Vector3 targetPos;
	private	Vector3 direction;
	
	private bool eventTriggered;
	
	public void Awake () {
				
		if(GM.SG.CheckEventTriggered("bazookaVillageStage1")) {
			for(int i = 0; i<blockPathObjects.Length; i++) {
				Destroy(blockPathObjects[i]);
			}
			Destroy(this.gameObject);
			return;
		}
		else {
			for(int i=0; i<disableDuringBazookaObjectsDoors.Length; i++) {
				disableDuringBazookaObjectsDoors[i].doorOpen = false;
			}
			
			// waypoints must contain at least one entry, since Dequeue on an empty queue throws.
			waypointsQueue = new System.Collections.Generic.Queue<Transform>(waypoints);
			
		
			anim = GetComponentInChildren<Animate_Character>();
			controller = GetComponent<CharacterController>();
		
			StartCoroutine(StartWalking());

			if(Input_Manager.useWaypoints) {
				GameObject tutorialUI = Instantiate(Resources.Load("UI Tut (2D)"), new Vector3(0,4000f,0), Quaternion.identity) as GameObject;
				tutorialUI.name = "UI Tut (2D)";
			}
		}
	}
	
	private System.Collections.IEnumerator StartWalking() {
		
		yield return new WaitForSeconds(0.5f);
		// The character selected at this moment is followed for the rest of the walk.
		nikoTransform = Character_Selector.selectedCharacter.transform;
		NextWaypoint();
	}
	
	private void NextWaypoint() {
		currentWaypoint = waypointsQueue.Dequeue();
		targetPos = currentWaypoint.transform.position;
		// Sets depth from height plus GM.zOffset, so the target matches the NPC's own z layout.
		targetPos.z = targetPos.y + GM.zOffset;
		atWaypoint = false;
		
		// The event is triggered when the last waypoint is dequeued, before the NPC reaches it.
		if(waypointsQueue.Count ==0 && !eventTriggered) {
			GM.SG.TriggerEvent("bazookaVillageStage1");
			eventTriggered = true;
		}
	}
	
	public void Update () {
		if(currentWaypoint != null){
			// A waypoint counts as reached within 15 units.
			if(!atWaypoint && Vector3.Distance(transform.position, targetPos) > 15f) {
				direction = targetPos - transform.position;
				direction.Normalize();
				controller.Move(direction * Time.deltaTime * this.speed);
				anim.AnimateCharacter(direction.x, direction.y, false);
				return;
			}
			else {
				atWaypoint = true;
				
				if(waypointsQueue.Count == 0) {
					Destroy(this.gameObject);
					return;
				}
				else if(Vector2.Distance(nikoTransform.position, transform.position) < GM.yAxisGridSize*3){
					NextWaypoint();
					return;
				}
				else
					anim.AnimateCharacter(0,0, false);
			}
		}
	}
}
