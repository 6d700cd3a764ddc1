/*
 * Shows the saved gold amount, rewriting the label only when the amount changes.
 */
using UnityEngine;

public class Gold_Counter_Behavior : MonoBehaviour {

  UILabel label;
  int goldcount = -1;

  void Start () {
    label = GetComponent<UILabel>();
  }
	
  void Update () {
    int gold = GM.SG.Gold;
    if (goldcount != gold)
    {
      goldcount = gold;
      label.text = "$" + gold;
    }
  } 
}
