/*
 * Sets the object's z from its y, or to a fixed depth for water. This happens once, during Awake
 * or Start.
 */
using UnityEngine;

public class Static_Layering : MonoBehaviour {

	public float offset;
	public bool water;
	public bool verticalChild;
	private bool completed;
	
	
	void Awake () {	
		if (this.enabled) {
			Layer();
		}
	}
	
	void Start () {
		// Awake layers only when the component is enabled, so Start covers the other case, and
		// completed stops a second pass.
		if (!completed) {
			Layer();
		}
	}
	
	void Layer () {
		if (water) {
			if (verticalChild) {
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -10);	
			} else {
				transform.position = new Vector3 (transform.position.x, transform.position.y, 3450);	
			}
			
		} else {
			if (verticalChild) {
				// Example: a local y of 200 with an offset of 10 gives a local z of 105.
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.y - offset - 85.0f);
			} else {
				transform.position = new Vector3 (transform.position.x, transform.position.y, transform.position.y + GM.zOffset - offset);
			}
		}
		completed = true;
	}
}
