/*
 * Collectible that reacts only to a Player-tagged collider: it decrements the "Cake Counter"
 * object if one exists, increments the saved cake count, plays the sound chosen by type in Start,
 * spawns a particle and destroys itself.
 */
using UnityEngine;

public class Cake_Behavior : MonoBehaviour {
  public SGLevel.CakeType type;
  public GameObject collectParticle;
  private Cake_Count cakeCounter;
  
  private AudioClip collectSnd;
  
  void Start() {
    GameObject counterObj = GameObject.Find("Cake Counter");
    if(counterObj) {
      cakeCounter = counterObj.GetComponent<Cake_Count>();
    }
    if(type == SGLevel.CakeType.present) {
      collectSnd = Resources.Load<AudioClip>("Effects/PresentPickup");    
    }
    else {
      collectSnd = Resources.Load<AudioClip>("Effects/Cake_Eat");
    }
  }
  
	void OnTriggerEnter(Collider other) {
    if(!other.CompareTag("Player")) return;
    
		if(cakeCounter) {
			cakeCounter.DecrementCounter();
		}
    GM.SG.Cake++;
    GM.SM.PlayEffectOnce(collectSnd, false, true, 1f);
    GameObject particle = Instantiate(collectParticle, transform.position, transform.rotation) as GameObject;
    // Only cake particles are removed after half a second; present particles are left to
    // themselves.
    if(type == SGLevel.CakeType.cake) Destroy(particle, 0.5f);

    Destroy(gameObject);
	}
}
