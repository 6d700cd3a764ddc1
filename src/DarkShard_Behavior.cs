/*
 * Linked shards, each driving its own beam and animation. A player-triggered activate or
 * deactivate sets this shard's animation flag and forwards the call to every other shard with this
 * shard's collider, which sends them to the base manual handling. Update turns the beam on in the
 * shared static direction or off, and starts or stops the animation, acting only when the state
 * changes.
 */
using UnityEngine;


public class DarkShard_Behavior : ManualActivated_Behavior {
  public static GM.directions beamDirection;
  
  private exSpriteAnimation spAnim;
  private DarkShard_Behavior[] allShards;
  private Beam_Core myBeams;
  private bool animShouldBeOn;
  private bool animOn;
  public bool forceAnimDisable;

  // Use this for initialization
  public void Awake() {
    spAnim = GetComponent<exSpriteAnimation>();
    myBeams = GetComponent<Beam_Core>();
  }
  
	public void Start() {
    // Collected in Start, so all shards in the scene have run Awake by then.
    allShards = FindObjectsOfType<DarkShard_Behavior>();
	}
	
	// Update is called once per frame
	public void Update() {
    if(manualActivation && !forceAnimDisable) {
      if(!myBeams.beamActivated) {
        myBeams.ActivateBeam(beamDirection);
      }
    } else {
      if(myBeams.beamActivated) {
        // DeactivateBeam returns an enumerator and runs as a coroutine.
        StartCoroutine(myBeams.DeactivateBeam());
      }
    }
    
    if(animShouldBeOn) {
      if(!animOn) {
        spAnim.PlayDefault();
        animOn = true;
      }
    } else {
      if(animOn) {
        spAnim.Pause();
        spAnim.SetDefaultSprite();
        animOn = false;
      }
    }
	}
  
  public override void ManualActivate(Collider other) {
    animShouldBeOn = true;
    if(other.CompareTag("Player")) {
  		for(int i = 0; i < allShards.Length; i++) {
        // Passing this shard's collider makes the other shards take the non-player branch, so the
        // call does not bounce back around.
        if(allShards[i] != this) allShards[i].ManualActivate(this.collider);
      }
    } else {
      base.ManualActivate(other);
    }
  }

  public override void ManualDeactivate(Collider other) {
    animShouldBeOn = false;
    if(other.CompareTag("Player")) {
      for(int i = 0; i < allShards.Length; i++) {
        if(allShards[i] != this) allShards[i].ManualDeactivate(this.collider);
      }
  	} else {
      base.ManualDeactivate(other);
    }
  }
}
