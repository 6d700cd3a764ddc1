/*
 * Toggles a floating state for the character's sprite. When StartPlayerAction succeeds, Action
 * disables the character's collider and tweens the sprite up and back over activationTime;
 * otherwise it plays the pop, tweens the sprite to its saved local position over deactivationTime,
 * restores the collider, checks overlaps and ends the action. The activating flag refuses calls
 * while either tween runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Float_Behavior : MonoBehaviour
{
    public float activationTime; 
    public float deactivationTime;

    private Player_Movement pm;
    private Animate_Character anim;
    private AudioClip powerUp;
    private AudioClip powerPop;

    private Vector3 origPos;
    private bool activating;

    public void Awake()
    {
        pm = transform.root.GetComponent<Player_Movement>();
        anim = pm.GetComponentInChildren<Animate_Character>();
        powerUp = Resources.Load<AudioClip>("Effects/Bubblefish_Power_Up");
        powerPop = Resources.Load<AudioClip>("Effects/Bubblefish_Power_Pop");
    }

    public IEnumerator Action()
    {
        if (pm.IsCharacterActionDisabled() || activating)
        {
            pm.PlayUINo();
            yield break;
        }

        if (pm.StartPlayerAction())
        {
            activating = true;
            anim.AnimateCharacter(0f, 0f, false);
            pm.collider.enabled = false;
            anim.PlayAnimation("Power_Start");
            GM.SM.PlayEffectOnce(powerUp);
           
            // Saved before the rise so the return tween, run in local space, lands where the
            // sprite started.
            origPos = anim.transform.localPosition;
            // Rise is 0.8 grid rows up and 3 rows back along z, in world space.
            iTween.MoveTo(anim.gameObject, iTween.Hash("position", anim.transform.position + Vector3.up * GM.yAxisGridSize * 0.8f + Vector3.back * GM.yAxisGridSize * 3f,
                "easeType", "easeInOutSine", "time", activationTime));
            yield return new WaitForSeconds(activationTime);

            // One extra frame passes before activating clears.
            yield return 0;
            activating = false;
        }
        else
        {
            activating = true;
            float popTime = anim.PlayAnimation("Power_Pop");
            GM.SM.PlayEffectOnce(powerPop);
            yield return new WaitForSeconds(popTime);

            iTween.MoveTo(anim.gameObject, iTween.Hash("position", origPos, "easeType", "easeInCubic", "time", deactivationTime, "islocal", true));
            yield return new WaitForSeconds(deactivationTime);

            yield return 0;
            pm.collider.enabled = true;
            // The collider is re-enabled before the overlap check, and the sprite is turned to
            // face down last.
            pm.OverlapCheckCollisions();
            activating = false;
            pm.StopPlayerAction();
            anim.SetDirection(GM.directions.down);
        }
    }
} 
