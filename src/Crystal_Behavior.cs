/*
 * Breakable crystal: Shatter runs only once, disabling the collider, playing the shatter animation
 * and sound, and destroying the object 1.2 seconds later.
 */
using System.Collections;
using UnityEngine;


public class Crystal_Behavior : MonoBehaviour {
  private exSpriteAnimation sprite;
  private bool shattered;
  private BoxCollider bCollider;
  
  private AudioClip shatterSnd;

  void Start () {
    sprite = GetComponent<exSpriteAnimation>();
    bCollider = GetComponent<BoxCollider>();
    shatterSnd = Resources.Load<AudioClip>("Effects/Crystal_Shatter");
  }
  
  public void Shatter() {
    if(!shattered) {
      StartCoroutine(ShatterCoroutine());
      // The flag stops repeated calls from starting a second coroutine.
      shattered = true;
    }
  }
  
  IEnumerator ShatterCoroutine() {
    bCollider.enabled = false;
    sprite.Play("Crystal Shatter");
    GM.SM.PlayEffectOnce(shatterSnd, false, true, 1f);
    yield return new WaitForSeconds(1.2f);
    Destroy(gameObject);
  }
}
