/*
 * Base for components that can be pressed by code as well as by physics. ManualActivate stores a
 * collider that subclasses treat as touching until ManualDeactivate clears it.
 */
using UnityEngine;

public class ManualActivated_Behavior : MonoBehaviour {

	protected bool manualActivation;
	protected Collider manualActivationOther;

	public virtual void ManualActivate(Collider other) {
		manualActivation = true;
		manualActivationOther = other;
	}

	public virtual void ManualDeactivate(Collider other) {
		manualActivation = false;
		manualActivationOther = null;
	}

}
