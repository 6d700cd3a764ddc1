using UnityEngine;

public class Gold_Counter_Behavior : MonoBehaviour {

  UILabel label;
  /// <summary>
  /// Begins at -1 so the first Update always writes the label.
  /// </summary>
  int goldcount = -1;

  void Start () {
    label = GetComponent<UILabel>();
  }
	
  void Update () {
    // Polled every frame; the label is rewritten only when gold changes.
    int c = GM.SG.Gold;
    if (goldcount != c)
    {
      goldcount = c;
      label.text = "$" + c;
    }
  } 
}
