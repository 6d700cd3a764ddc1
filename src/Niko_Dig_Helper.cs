/*
 * Forwards this object's trigger enters and exits to the assigned Dig_Behavior's tracking.
 */
using UnityEngine;

public class Niko_Dig_Helper : MonoBehaviour
{
    public Dig_Behavior costumePower;

    public void OnTriggerEnter(Collider trigger)
    {
        costumePower.OnTriggerEnter(trigger);
    }

    public void OnTriggerExit(Collider trigger)
    {
        costumePower.OnTriggerExit(trigger);
    }
}
