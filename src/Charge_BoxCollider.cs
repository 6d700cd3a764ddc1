using UnityEngine;

public class Charge_BoxCollider : MonoBehaviour
{
    /// <summary>
    /// Forwards trigger entries to the charge ability.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        //prevents the charge instance from hitting the parent's collider
        if (other.gameObject == transform.root.gameObject)
            return;

        // The parent receives this as ChargeTriggerHit.
        SendMessageUpwards("ChargeTriggerHit", other);
    }
}
