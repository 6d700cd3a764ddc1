/*
 * Hides the linked object while the pointer hovers over this one.
 */
using UnityEngine;

public class HideOnHover : MonoBehaviour {
  public GameObject objectToHide;

  public void OnHover (bool isOver){
    if (objectToHide != null) objectToHide.SetActive(!isOver) ;
  }
}
