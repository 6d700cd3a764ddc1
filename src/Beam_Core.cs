/*
 * Fires a beam in one of four directions, measures its reach with raycasts, and sizes a box
 * collider and the end and hit markers to match. ActivateBeam sets the direction and maximum
 * distance, casts, and grows beamCollision with iTween. When Beam_Collider relays the tween's
 * completion, BeamDoneScaling marks the beam stable, and Update then recasts every frame. A
 * ManualActivated_Behavior on the struck collider is deactivated at the start of each cast and
 * activated again while the beam is stable.
 */
using UnityEngine;
using System.Collections;

public class Beam_Core : MonoBehaviour {
	const float maxDistanceStraight = 1520f;
	const float maxDistanceAngled = 2150f;

	Vector3 beamDirection = Vector3.zero;

	public bool beamActivated = false;
	bool beamStable = false;
	bool isPlayer = false;
	public LayerMask hitMask;

	public float beamSpeedModifier;

	public GameObject beamContainer;
	public GameObject beamCollision;
	public GameObject beamEnd;
	public GameObject beamHit;

	Vector3 beamCollisionOrigin;
	Vector3 beamCollisionTargetPos;

	BoxCollider beamCollider;
	Vector3 beamColliderCenter;
	Vector3 beamColliderSize;
	float beamRadius;
	
	Transform beamContainerTransform;
	Beam_Container_Pulsing beamContainerAnimation;

	float prevBeamDistance = 0f;
	float beamDistance = 0f;
	float maxDistance = 0f;

	ManualActivated_Behavior activatedObject = null;

	RaycastHit hit;
	RaycastHit otherEdgeHit;

	bool reflectiveLight = false;
	
	public void Awake () {
		beamContainerTransform = beamContainer.transform;
		beamContainerAnimation = beamContainer.GetComponent<Beam_Container_Pulsing>();
		beamCollider = beamCollision.GetComponent<BoxCollider>();
		beamColliderCenter = beamCollider.center;
		beamColliderSize = beamCollider.size;
		// The collider's half width times 1.4, used to offset the two edge rays. For example, a
		// width of 20 gives 14.
		beamRadius = beamCollider.size.x / 2f * 1.4f;
		beamCollisionOrigin = beamCollision.transform.localPosition;
		
		beamCollision.SetActive(false);
		beamEnd.SetActive(false);
		beamHit.SetActive(false);

		// isPlayer sets the container height when firing down, and whether Block objects may be
		// activated.
		if (tag == "Player")
			isPlayer = true;

		SGItem beamUpgrade;
		// A beam_upgrade with a quantity above 0 keeps the player's own beam from sending BeamDie
		// to the player.
		if (GM.SG.ItemList.TryGetValue("beam_upgrade", out beamUpgrade)) {
			if (beamUpgrade.quantity > 0)
				reflectiveLight = true;
		}
	}
	
	public void Update () {
		if (beamStable) {
			prevBeamDistance = beamDistance;
			BeamCast();
			// Changes of 1 unit or less are ignored. Growth above 30 units makes the beam unstable
			// and grows it again by tween at beamSpeedModifier units per second, so 600 units at
			// 1200 takes .5 s. Shrinking or smaller growth rescales at once.
			if (Mathf.Abs(prevBeamDistance - beamDistance) > 1f) {
				if (beamDistance - prevBeamDistance > 30f) {
					beamHit.SetActive(false);
					beamStable = false;
					iTween.ScaleTo(beamCollision, iTween.Hash("y", beamDistance,
					                                          "easeType", "linear",
					                                          "time", beamDistance / beamSpeedModifier,
					                                          "oncomplete", "BeamColliderDoneScaling"));
				} else {
					beamCollision.transform.localScale = new Vector3(1, beamDistance, 1);
				}
			}
			// Sent again every stable frame because BeamCast deactivated the object at its start.
			if (activatedObject != null) {
				activatedObject.ManualActivate(collider);
			}
		}
	}
	
	public void ActivateBeam ( GM.directions direction ) {
		// Repeat calls are ignored until DeactivateBeam clears beamActivated.
		if (beamActivated)
			return;
		
		beamActivated = true;

		// An unknown direction keeps this default and leaves maxDistance at its previous value.
		beamDirection = Vector3.right;
		Vector3 containerPosition = beamContainerTransform.localPosition;
		containerPosition.y = 5f;
		
		switch (direction){
		case GM.directions.up:
			// The up and down rays travel diagonally in y and z and use the longer angled limit.
			beamDirection = new Vector3(0,1,1);
			maxDistance = maxDistanceAngled;
			beamContainerTransform.localEulerAngles = new Vector3(0,0,180);
			beamEnd.transform.localPosition = Vector3.zero;
			break;
		case GM.directions.left:
			beamDirection = new Vector3(-1,0,0);
			maxDistance = maxDistanceStraight;
			beamContainerTransform.localEulerAngles = new Vector3(0,0,-90);
			beamEnd.transform.localPosition = Vector3.zero;
			break;
		case GM.directions.down:
			beamDirection = new Vector3(0,-1,-1);
			maxDistance = maxDistanceAngled;
			beamContainerTransform.localEulerAngles = new Vector3(0,0,0);
			if (isPlayer)
				containerPosition.y = 15f;
			else
				containerPosition.y = -20f;
			beamEnd.transform.localPosition = new Vector3(0, 0, -20);
			break;
		case GM.directions.right:
			beamDirection = new Vector3(1,0,0);
			maxDistance = maxDistanceStraight;
			beamContainerTransform.localEulerAngles = new Vector3(0,0,90);
			beamEnd.transform.localPosition = Vector3.zero;
			break;
		default:
			print("Error: Unknown direction");
			break;
		}
		
		beamContainerTransform.localPosition = containerPosition;
		
		beamCollision.SetActive(true);
		iTween.Resume(beamContainer);
		beamEnd.SetActive(true);
		
		beamCollision.transform.localPosition = beamCollisionOrigin;
		// The length starts at zero and grows to the cast distance at beamSpeedModifier units per
		// second.
		beamCollision.transform.localScale = new Vector3(1, 0, 1);
		
		BeamCast();
		iTween.ScaleTo(beamCollision, iTween.Hash("y", beamDistance,
		                                          "easeType", "easeInQuad",
		                                          "time", beamDistance / beamSpeedModifier,
		                                          "oncomplete", "BeamColliderDoneScaling"));
	}
	
	/// <summary>
	/// Clears both flags first, so a pending BeamDoneScaling does nothing. It then waits for the
	/// shrink plus one frame before resetting the pulse and hiding the parts.
	/// </summary>
	public IEnumerator DeactivateBeam () {
		if (!beamActivated)
			yield break;
		
		beamActivated = false;
		beamStable = false;

		float shrinkDelay = beamContainerAnimation.StartShrinking();
		yield return new WaitForSeconds(shrinkDelay);
		yield return 0;
		
		beamContainerAnimation.StartPulsingPaused();
		
		beamCollision.SetActive(false);
		beamEnd.SetActive(false);
		beamHit.SetActive(false);

		if (activatedObject != null) {
			activatedObject.ManualDeactivate(collider);
			activatedObject = null;
		}
	}
	
	/// <summary>
	/// Casts two parallel rays, one from each edge of the beam, and keeps the nearer stopping
	/// point. Trigger colliders are stepped past, and so are cliffs whose rotated center, compared
	/// in x and y only, does not face against the beam. Any other solid collider stops the ray.
	/// Each step restarts 5 units past the hit and shortens the remaining range.
	/// </summary>
	public void BeamCast () {
		if (activatedObject != null) {
			activatedObject.ManualDeactivate(collider);
			activatedObject = null;
		}

		Vector3 rayStartPos;
		bool castFinished;

		beamDistance = maxDistance;
		rayStartPos = beamEnd.transform.position + beamContainerTransform.right * beamRadius;
		castFinished = false;
		while (!castFinished && beamDistance > 0) {
			if (Physics.Raycast(rayStartPos, beamDirection, out hit, beamDistance, hitMask.value)) {
				if (!hit.collider.isTrigger) {
					if (hit.collider.CompareTag("Cliff")) {
						if (Vector2.Dot(beamDirection, hit.collider.transform.rotation * ((BoxCollider)hit.collider).center) < 0f) {
							castFinished = true;
						}
					} else {
						castFinished = true;
					}
				}
				if (!castFinished) {
					rayStartPos = hit.point + beamDirection * 5;
					beamDistance -= hit.distance + 5;
				}
			} else {
				beamDistance = 0;
				hit.distance = maxDistance;
				castFinished = true;
			}
		}

		// Turns the last segment's distance into a total from the start. For example, with a limit
		// of 1520, passing a trigger at 100 leaves 1415 of range. A solid hit 200 further on then
		// totals 200 + 105 = 305.
		hit.distance += maxDistance - beamDistance;

		rayStartPos = beamEnd.transform.position - beamContainerTransform.right * beamRadius;
		castFinished = false;
		beamDistance = maxDistance;
		while (!castFinished && beamDistance > 0) {
			if (Physics.Raycast(rayStartPos, beamDirection, out otherEdgeHit, beamDistance, hitMask.value)) {
				if (!otherEdgeHit.collider.isTrigger) {
					if (otherEdgeHit.collider.CompareTag("Cliff")) {
						if (Vector2.Dot(beamDirection, otherEdgeHit.collider.transform.rotation * ((BoxCollider)otherEdgeHit.collider).center) < 0f) {
							castFinished = true;
						}
					} else {
						castFinished = true;
					}
				}
				if (!castFinished) {
					rayStartPos = otherEdgeHit.point + beamDirection * 5;
					beamDistance -= otherEdgeHit.distance + 5;
				}
			} else {
				beamDistance = 0;
				otherEdgeHit.distance = maxDistance;
				castFinished = true;
			}
		}

		otherEdgeHit.distance += maxDistance - beamDistance;

		// The nearer edge wins, and when the first edge found no collider the second edge's result
		// is used.
		if (hit.collider == null || hit.distance > otherEdgeHit.distance) {
			hit = otherEdgeHit;
		}

		rayStartPos = beamEnd.transform.position;
		
		if (hit.collider != null) {
			// The length is measured along one axis only, from the hit point to beamCollision: x
			// for side beams and y for up and down beams. z is then derived from y.
			if (beamDirection.x != 0) {
				rayStartPos.x = hit.point.x;
				rayStartPos.y = beamEnd.transform.position.y;
				beamDistance = Mathf.Abs(rayStartPos.x - beamCollision.transform.position.x);
			} else if (beamDirection.y != 0) {
				rayStartPos.y = hit.point.y;
				rayStartPos.x = beamEnd.transform.position.x;
				beamDistance = Mathf.Abs(rayStartPos.y - beamCollision.transform.position.y);
			}
			rayStartPos.z = rayStartPos.y + GM.zOffset;
			
			activatedObject = hit.collider.GetComponent<ManualActivated_Behavior>();
			// Beams not owned by the player never activate objects tagged Block.
			if (!isPlayer && activatedObject != null && activatedObject.CompareTag("Block")) {
				activatedObject = null;
			}
		}
		else {
			// With no hit, the marker goes the full limit along the normalized direction. For
			// down, 2150 times 0.707 is about 1520 in y, which matches the straight limit used as
			// the length.
			Vector3 beamVector = beamDirection.normalized * maxDistance;
			beamDistance = maxDistanceStraight;
			rayStartPos += beamVector;
			
			if (beamDirection.x != 0) {
				rayStartPos.y = beamEnd.transform.position.y;
			}
			else {
				rayStartPos.x = beamEnd.transform.position.x;
			}
			
			rayStartPos.z = rayStartPos.y + GM.zOffset;
			activatedObject = null;
		}

		beamHit.transform.position = new Vector3(rayStartPos.x, rayStartPos.y, Mathf.Min(rayStartPos.z, beamEnd.transform.position.z));

		// The depth is the length plus two grid units, centered so that it starts one grid unit
		// behind the origin. For example, a length of 300 with a grid of 64 gives a size of 428
		// and a center of 150.
		beamColliderSize.z = beamDistance + GM.yAxisGridSize * 2;
		if (beamColliderSize != beamCollider.size) {
			beamCollider.size = beamColliderSize;
			beamColliderCenter.z = beamColliderSize.z / 2 - GM.yAxisGridSize;
			beamCollider.center = beamColliderCenter;
		}

		beamCollisionTargetPos = beamCollision.transform.position;
		
		if (beamDirection.x != 0)
			beamCollisionTargetPos.z = beamHit.transform.position.z + 1;
		else {
			beamCollisionTargetPos.z = beamHit.transform.position.z + 1;
		}
		beamCollision.transform.position = beamCollisionTargetPos;
	}
	
	/// <summary>
	/// Reached through SendMessageUpwards after the growth tween ends. It does nothing if the beam
	/// was switched off in the meantime.
	/// </summary>
	public void BeamDoneScaling () {
		// Activates if still Barfing
		if (beamActivated) {
			beamHit.SetActive(true);
			if (activatedObject != null) {
				activatedObject.ManualActivate(collider);
			}
			beamStable = true;
		}
	}
	
	/// <summary>
	/// Enemies always receive BeamDie, and the player receives it only without reflectiveLight. A
	/// missing receiver is not an error.
	/// </summary>
	public void BeamTriggerEnter (Collider other) {
		if ((other.tag == "Player" && !reflectiveLight) || other.tag == "Enemy")
			other.SendMessage("BeamDie", SendMessageOptions.DontRequireReceiver);
	}
}
