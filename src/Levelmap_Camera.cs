/*
 * Lets the player drag the main camera across a level-select map with the left mouse button and
 * keeps it gliding with decaying momentum after release. Start derives the map bounds from objects
 * tagged LevelSelect and passes them to GM with the screen's world size. Each fixed step then
 * moves a target position, clamped to GM.mapBounds, and iTween eases the camera toward it.
 */
using UnityEngine;

public class Levelmap_Camera : MonoBehaviour
{
	/// <summary>
	/// Scales the screen size passed to GM and also serves as the tween time in seconds.
	/// </summary>
	private const float camZoomOutFactor = 1.5f;
	private Camera cam;
	private GameObject camObject;
	public bool lockYAxis = true;
	public bool isPanning;
	private Vector3 camTargetPosition;
	private Vector3 panOrigin;
	private Vector3 camVelocity;
	
	bool pauseMapDrag = false;
	
	
	
	// Use this for initialization
	void Start () {
		
		cam = Camera.main;
		camObject = cam.gameObject;
		
		iTween.Init(this.gameObject);
		
		//calculate map bounds
		float boundMinX = 0;
		float boundMaxX = 0;
		float boundMinY = 0;
		float boundMaxY = 0;
		GameObject[] zones = GameObject.FindGameObjectsWithTag("LevelSelect");
		foreach(GameObject zone in zones)
		{
			Transform transform = zone.transform;
			
			// Bounds start at zero, so the origin always lies inside them, and each zone widens
			// them by 500 units; e.g. one zone at x=2000 gives 0 to 2500.
			boundMinX = Mathf.Min(boundMinX, transform.position.x - 500);
			boundMaxX = Mathf.Max(boundMaxX, transform.position.x + 500);
			boundMinY = Mathf.Min(boundMinY, transform.position.y - 500);
			boundMaxY = Mathf.Max(boundMaxY, transform.position.y + 500);
		}
			
		//calculate camera offsets
		Vector3 screenMin = Camera.main.ScreenToWorldPoint(Vector3.zero);
		Vector3 screenMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		float camOffsetX = screenMax.x - screenMin.x;
		float camOffsetY = screenMax.y - screenMin.y;
		
		GM.SetMapBounds(boundMinX, boundMaxX, boundMinY, boundMaxY, camOffsetX * camZoomOutFactor, camOffsetY * camZoomOutFactor);
	}
	
	void FixedUpdate()
	{	
		if (!pauseMapDrag) mapDrag();
	}
	
	private void mapDrag()
	{
		//detect drag start
		if (Input.GetMouseButton(0))
		{
			if (!isPanning)
			{
				// On the first held step the drag starts from the camera's current spot and drops
				// any leftover momentum.
				camTargetPosition = camObject.transform.position;
				panOrigin = cam.ScreenToWorldPoint(Input.mousePosition);
				camVelocity = Vector3.zero;
				isPanning = true;
			}
		}
		else
		{
			isPanning = false;
		}
		
		//perform drag
		if (isPanning)
		{
			Vector3 panDirection = panOrigin - cam.ScreenToWorldPoint(Input.mousePosition);
			panDirection.z = 0;
			camTargetPosition = camTargetPosition + panDirection * 2;
			//clamp
			camTargetPosition = clampToMapBounds(camTargetPosition);
			
			// Blends four parts old velocity with one part this step's speed; e.g. 0 old and 2
			// units in 0.02 s gives (0*4+100)/5 = 20.
			camVelocity *= 4;
			camVelocity += panDirection / Time.deltaTime;
			camVelocity /= 5;
			
			//update pan origin
			panOrigin = cam.ScreenToWorldPoint(Input.mousePosition);
		}
		else if (camVelocity.magnitude > 10)
		{
			//decelerate
			Vector3 deceleration = camVelocity.normalized * 3000 * Time.deltaTime;
			// Slows by 3000 units per second squared and stops at zero rather than reversing.
			if (deceleration.magnitude < camVelocity.magnitude)
			{
				camVelocity -= deceleration;
			}
			else
			{
				camVelocity = Vector3.zero;
			}
			//apply
			camTargetPosition = camTargetPosition + camVelocity * Time.deltaTime;
			//clamp
			camTargetPosition = clampToMapBounds(camTargetPosition);
		}
		
		//travel
		if ((camObject.transform.position - camTargetPosition).magnitude > 10)
		{
			// Only retargets when more than 10 units away.
			iTween.MoveUpdate(camObject , iTween.Hash("position", camTargetPosition, "easeType", iTween.EaseType.linear, "time", camZoomOutFactor));
		}
	}
	
	Vector3 clampToMapBounds(Vector3 pos)
	{
		// Z is always 0, and y stays 0 while lockYAxis is set.
		Vector3 res = new Vector3(0, 0, 0);
		res.x = Mathf.Clamp(pos.x, GM.mapBounds[0], GM.mapBounds[1]);
		if(!lockYAxis) res.y = Mathf.Clamp(pos.y, GM.mapBounds[2], GM.mapBounds[3]);
		return res;
	}
	
	public void MoveToLocation(Vector3 pos)
	{
		iTween.Stop(this.gameObject);
		camTargetPosition = clampToMapBounds(pos);
	}
	
	public Vector3 GetCurrentTarget()
	{
		return camTargetPosition;
	}
}
