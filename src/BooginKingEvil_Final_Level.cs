/*
 * Moves this object's parent to the scene object named "BooginKingTeleport", hidden behind a
 * corruption particle burst. Start caches the destination, and the Teleport coroutine spawns the
 * effect, moves the parent 0.2 s later, then stops the effect 0.5 s after that.
 */
using UnityEngine;
using System.Collections;

public class BooginKingEvil_Final_Level : MonoBehaviour
{
	public ParticleSystem corruptionPrefab;
	
	private Vector3 teleportPosition;

	public void Start()
	{
		teleportPosition = GameObject.Find("BooginKingTeleport").transform.position;
		// The destination's z is derived from its own y plus GM.zOffset, not taken from the
		// marker's z.
		teleportPosition.z = teleportPosition.y + GM.zOffset;
	}

	public IEnumerator Teleport()
	{
		ParticleSystem corrupt = (ParticleSystem)Instantiate(corruptionPrefab, transform.parent.position, Quaternion.identity);
		
		yield return new WaitForSeconds(0.2f);
		
		transform.parent.position = teleportPosition;
		
		yield return new WaitForSeconds(0.5f);
		
		corrupt.Stop();
	}
}
