using UnityEngine;

/// <summary>
/// Gives greater depth to objects higher on screen, so lower objects draw in front; the offset
/// keeps z in a fixed band.
/// </summary>
public class Dynamic_Layering : MonoBehaviour 
{
	void Start () {
		
	}
	
	void Update () 
	{
		// set the z-position from the y-position plus the global z offset.
		transform.position = new Vector3(
										transform.position.x,
										transform.position.y,
										transform.position.y + GM.zOffset
										);
	}
}
