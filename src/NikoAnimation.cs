/*
 * Plays Niko's map pop-down and pop-up clips and tracks the one monster last popped down beside
 * him. Each PopDown schedules the earlier monster's pop-up after the default clip's length, then
 * pops down the new monster and remembers it.
 */
using UnityEngine;
using System.Collections;

public class NikoAnimation : MonoBehaviour {
	[HideInInspector]
    public Animation a;
	
	private Animation monsterAnimation;
    [HideInInspector]
    public bool moving;

	void Awake() {
		a = animation;
	}

	public void PopDown(GameObject monster = null) {
        a.Stop();
        a.Play("NikoMap_PopDown");
        
		if (monsterAnimation != null) {
			StartCoroutine(ResetMonster(monsterAnimation, a.clip.length));
			monsterAnimation = null;
		}
		
        if(monster != null)
		{
            monsterAnimation = monster.GetComponent<Animation>();
			monsterAnimation.Play("MonsterMap_PopDown");
        }			
	}

	public void PopUp() {
        a.Stop();
        a.Play("NikoMap_PopUp");
	}

    /// <summary>
    /// Pops the given monster down without scheduling a pop-up and places Niko at pos, keeping his
    /// own z.
    /// </summary>
    public void Init(Vector3 pos, GameObject monster = null)
	{
        if(monster != null)
		{
            monsterAnimation = monster.GetComponent<Animation>();
			monsterAnimation.Play("MonsterMap_PopDown");
        }
       
		transform.position = new Vector3(pos.x, pos.y, transform.position.z);
	}
	
	/// <summary>
	/// Length of the default clip; Level_Select_Button.MoveCharacter waits this long before moving
	/// Niko.
	/// </summary>
	public float AnimationTime() {
		return a.clip.length;
	}
	
	//Reset monster state coroutine
	IEnumerator ResetMonster(Animation monster, float delay)
	{
		// Waits delay seconds, then plays the monster's pop-up.
		yield return new WaitForSeconds(delay);
		monster.Play("MonsterMap_PopUp");
	}
}
