/*
 * Shows one key icon for each collected key: UpdateKeys(2) with four icons shows the first two and
 * hides the other two.
 */
using UnityEngine;

public class Keys_Panel : MonoBehaviour {

  public GameObject[] keys;

  void Start () {
    foreach (GameObject key in keys)
    {
      key.SetActive(false);
    }
  }

  public void UpdateKeys(int numCollected)
  {
    for (int i = 0; i < keys.Length; i++)
    {
      if (i < numCollected)
      {
        keys[i].SetActive(true);
      }
      else
      {
        keys[i].SetActive(false);
      }
    }
  }
}
