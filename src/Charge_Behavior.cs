/*
 * Runs a charge move: on Action the character is tweened in its facing direction until a cast hits
 * something or the reach runs out, and what is hit decides how the charge ends. Hitting water,
 * lava, a pit, a player or a cliff that CheckCliffSlide accepts splits the move into a linear
 * charge plus an eased ChargeSlide over the last slideDistance. Other hits end in ChargeSlam, and
 * open ground ends in ChargeStand. The chargeCollision child is on while the character moves and
 * each ending turns it off; its trigger hits reach ChargeTriggerHit, which cuts the charge short
 * with a slam. Slams also push the character out of overlapping Trap colliders.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Charge_Behavior : MonoBehaviour
{
    /// <summary>
    /// A hit closer than this leaves no room for a charge run, so the character slams in place
    /// instead.
    /// </summary>
    private const float slamBounceDistance = 15.5f;
    /// <summary>
    /// Built from the Trap layer in Awake, shared by every instance and used by CheckForCollisions.
    /// </summary>
    private static LayerMask trapMask;

    public Player_Movement stateMachine;
    public LayerMask playerMask = default(LayerMask);
    public LayerMask hitMask = default(LayerMask);

    /// <summary>
    /// Length of the final eased slide toward a hazard; a hazard closer than this refuses the
    /// charge.
    /// </summary>
    public int slideDistance;
    public float maxDistance;
    /// <summary>
    /// Speed of the linear charge, scaled by speedAdjustment; tween time is distance divided by
    /// their product.
    /// </summary>
    public float chargeSpeedModifier;
    public float chargeSlideModifier;

    private Animate_Character animationScript;
    private CharacterController controller;

    private GameObject chargeCollision;
    private RaycastHit hit;

    private bool drFig;
    private GameObject character;
    private bool costume;
    private AudioClip chargeSnd;
    private AudioClip slamSnd;
    private AudioClip slideSnd;
    /// <summary>
    /// Set per direction in Action and kept between charges, so ChargeSlide uses the value picked
    /// by the charge that started it.
    /// </summary>
    private float speedAdjustment = 1f;

    private static Dictionary<string,int> eh;

    public float offset = 0.1f;

    void Awake()
    {
        trapMask = 1<<LayerMask.NameToLayer("Trap");

        // The exact name picks the costume charge sound, while Start uses only the prefix to
        // decide costume mode.
        if (name == "UnihornCostumePower")
            chargeSnd = Resources.Load<AudioClip>("Effects/Unihorn_Charge");
        else
            chargeSnd = Resources.Load<AudioClip>("Effects/Universal_Charge");

        slamSnd = Resources.Load<AudioClip>("Effects/Universal_Slam");
        slideSnd = Resources.Load<AudioClip>("Effects/Universal_Slide");
    }

    void Start()
    {
        // A costume power lives on a child of the character, so the parent supplies the movement,
        // animation and controller components.
        if (name.StartsWith("Unihorn"))
        {
            costume = true;
            character = transform.parent.gameObject;
        }
        else
        {
            costume = false;
            character = gameObject;
        }

        stateMachine = character.GetComponent<Player_Movement>();
        animationScript = character.GetComponentInChildren<Animate_Character>();
        controller = character.GetComponent<CharacterController>();

        // The trigger child starts off and is only enabled while a charge is in motion.
        chargeCollision = transform.FindChild("chargeCollision").gameObject;
        chargeCollision.SetActive(false);

        // Players are added to the cast mask so a charge can stop at another player.
        hitMask |= playerMask;
    }

    public void Action()
    {
        // Airborne characters and disabled actions get the refusal sound and no charge.
        if (stateMachine.IsCharacterActionDisabled() || stateMachine.state == CharacterState.airborne)
        {
            stateMachine.PlayUINo();
            return;
        }

        Vector3 chargeDirection = Vector3.right;

        // In waypoint mode a click first turns the character toward the clicked point, so the
        // facing read below follows the click.
        if (Input_Manager.useWaypoints && Input.GetMouseButtonDown(0))
            stateMachine.FaceDirection(Camera.main.ScreenToWorldPoint(Input.mousePosition) - stateMachine.tr.position);

        GM.directions chargeFacing = animationScript.GetDirection();
        float chargeDistance = maxDistance;

        // Vertical facings move along y and z together at 0.8 speed, and their reach is
        // maxDistance times the square root of two; for maxDistance 10 that is about 14.14. The
        // default case keeps the rightward vector and whatever speedAdjustment the previous charge
        // left.
        switch (chargeFacing)
        {
            case GM.directions.up:
                speedAdjustment = 0.8f;
                chargeDirection = new Vector3(0F, 1F, 1F);
                chargeDistance = Mathf.Sqrt(maxDistance * maxDistance * 2F);
                break;
            case GM.directions.left:
                speedAdjustment = 1f;
                chargeDirection = new Vector3(-1F, 0F, 0F);
                break;
            case GM.directions.down:
                speedAdjustment = 0.8f;
                chargeDirection = new Vector3(0F, -1F, -1F);
                chargeDistance = Mathf.Sqrt(maxDistance * maxDistance * 2F);
                break;
            case GM.directions.right:
                speedAdjustment = 1f;
                chargeDirection = new Vector3(1F, 0F, 0F);
                break;
            default:
                print("Error: Unknown direction");
                break;
        }

        Vector3 chargeTargetPosition = character.transform.position;
        // Cast origin is the controller's center in world space.
        Vector3 capsuleCenter = new Vector3(character.transform.position.x + controller.center.x,
                                 character.transform.position.y + controller.center.y,
                                 character.transform.position.z + controller.center.z);

        // Start and end points are equal, so this sweeps a sphere two units narrower than the
        // controller along the charge direction.
        if (Physics.CapsuleCast(capsuleCenter, capsuleCenter, controller.radius - 2f, chargeDirection, out hit, chargeDistance, hitMask.value))
        {
            // Only the axis being charged along is moved, so the controller's edge stops 0.1 short
            // of the hit; with hit.point.x 50, center.x 0, radius 10 and a rightward charge the
            // target x is 39.9.
            if (chargeDirection.x != 0)
                chargeTargetPosition.x = hit.point.x - controller.center.x - (controller.radius + 0.1f) * chargeDirection.x;
            else if (chargeDirection.y != 0)
                chargeTargetPosition.y = hit.point.y - controller.center.y - (controller.radius + 0.1f) * chargeDirection.y;

            float distanceToTravel = Vector3.Distance(character.transform.position, chargeTargetPosition);
            // These hits end with a slide toward the obstacle instead of a slam; a cliff counts
            // only when CheckCliffSlide accepts it.
            if (hit.collider.CompareTag("Water") || hit.collider.CompareTag("Lava") || hit.collider.CompareTag("Pit") ||
                hit.collider.CompareTag("Player") || (hit.collider.CompareTag("Cliff") && CheckCliffSlide(hit, chargeDirection)))
            {
                // There must be at least slideDistance of travel to split into charge and slide.
                if (distanceToTravel < slideDistance)
                {
                    print("Charge: ****too close to slide!****");
                    stateMachine.PlayUINo();
                    return;
                }

                // The linear tween covers all but the last slideDistance; with 100 to travel and
                // slideDistance 20 it covers 80, then ChargeSlide covers the remaining 20 to
                // chargeTargetPosition.
                distanceToTravel -= slideDistance;
                Vector3 slideTargetPosition = chargeTargetPosition - chargeDirection*slideDistance;
                // Depth is set from y plus the offset for both points, after the slide point was
                // derived.
                chargeTargetPosition.z = chargeTargetPosition.y + GM.zOffset;
                slideTargetPosition.z = slideTargetPosition.y + GM.zOffset;
                iTween.MoveTo(character, iTween.Hash("position", slideTargetPosition, "easeType", "linear",
                                                     "time", distanceToTravel / (chargeSpeedModifier * speedAdjustment),
                                                     "oncomplete", "ChargeSlide", "oncompleteparams", chargeTargetPosition,
                                                     "oncompletetarget", gameObject));

                stateMachine.StartPlayerAction();
                animationScript.StartChargeAnimation();
                GM.SM.PlayEffectOnce(chargeSnd);
            }
            else if (distanceToTravel < slamBounceDistance || chargeDirection.x != 0 && Mathf.Sign(chargeDirection.x) != Mathf.Sign(chargeTargetPosition.x - character.transform.position.x)
                                                           || chargeDirection.y != 0 && Mathf.Sign(chargeDirection.y) != Mathf.Sign(chargeTargetPosition.y - character.transform.position.y))
            {
                stateMachine.StartPlayerAction();
                StartCoroutine(ChargeSlam(hit.collider.gameObject));
            }
            else
            {
                chargeTargetPosition.z = chargeTargetPosition.y + GM.zOffset;
                // Charge to the stop point, then slam into the hit object when the tween
                // completes.
                iTween.MoveTo(character, iTween.Hash("position", chargeTargetPosition, "easeType", "linear",
                                                     "time", distanceToTravel / (chargeSpeedModifier * speedAdjustment),
                                                     "oncomplete", "ChargeSlam", "oncompleteparams", hit.collider.gameObject,
                                                     "oncompletetarget", gameObject));

                stateMachine.StartPlayerAction();
                animationScript.StartChargeAnimation();
                GM.SM.PlayEffectOnce(chargeSnd);
            }
        }
        else
        {
            // With nothing hit the full reach is taken along x or y only, depth is then set from
            // y, and ChargeStand ends the move.
            chargeDirection.z = 0;
            chargeTargetPosition += chargeDirection * chargeDistance;
            chargeTargetPosition.z = chargeTargetPosition.y + GM.zOffset;
            iTween.MoveTo(character, iTween.Hash("position", chargeTargetPosition, "easeType", "linear", "time",
                                                 chargeDistance / (chargeSpeedModifier * speedAdjustment), "oncomplete",
                                                 "ChargeStand", "oncompletetarget", gameObject));
            
            stateMachine.StartPlayerAction();
            animationScript.StartChargeAnimation();
            GM.SM.PlayEffectOnce(chargeSnd);
        }

        // No charge trigger while flying; each ending turns it back off.
        if (stateMachine.State != CharacterState.flying)
            chargeCollision.SetActive(true);

        // Challenge use is reported only for the non-costume power.
        if (!costume && Challenge_Manager.instance != null)
            Challenge_Manager.instance.ActionUsed("cursus");
    }

    /// <summary>
    /// Ends an unobstructed charge by disabling the trigger and releasing the player action.
    /// </summary>
    public void ChargeStand()
    {
        chargeCollision.SetActive(false);
        
        stateMachine.StopPlayerAction();
    }

    /// <summary>
    /// hit is the object the cast found, or null when a charge trigger started the slam. While
    /// flying it only ends the action; otherwise it stops the charge tween, pushes the character
    /// off traps, sends SlamDestroy to hit if it listens, and waits out the slam animation before
    /// disabling the trigger and ending the action.
    /// </summary>
    public IEnumerator ChargeSlam(GameObject hit = null)
    {
        if (stateMachine.State == CharacterState.flying)
        {
            stateMachine.StopPlayerAction();
            yield break;
        }

        iTween.Stop(character);
        CheckForCollisions();

        if (hit != null)
            hit.SendMessage("SlamDestroy", SendMessageOptions.DontRequireReceiver);

        animationScript.StartSlamAnimation();
        GM.SM.PlayEffectOnce(slamSnd);
        Camera_Shake.ShakeCameras();

        yield return new WaitForSeconds(animationScript.GetCurrentAnimationLength());

        chargeCollision.SetActive(false);
        stateMachine.StopPlayerAction();
    }

    /// <summary>
    /// Second stage of a hazard charge: eases the character over the last slideDistance to
    /// targetPosition and waits as long as that tween before ending the action.
    /// </summary>
    public IEnumerator ChargeSlide(Vector3 targetPosition)
    {
        if (stateMachine.State == CharacterState.flying)
        {
            stateMachine.StopPlayerAction();
            yield break;
        }
        animationScript.StartSlideAnimation();
        GM.SM.PlayEffectOnce(slideSnd);
        iTween.MoveTo(character, iTween.Hash("position", targetPosition, "easeType", "easeOutCubic",
                                             "time", slideDistance / (chargeSlideModifier * speedAdjustment)));

        yield return new WaitForSeconds(slideDistance / (chargeSlideModifier * speedAdjustment));

        chargeCollision.SetActive(false);
        stateMachine.StopPlayerAction();
    }

    /// <summary>
    /// Receives trigger hits from the chargeCollision child via SendMessageUpwards. Enemies get a
    /// Die message and the charge slams, spikes just slam, and other tags are ignored.
    /// </summary>
    void ChargeTriggerHit(Collider other)
    {
        print(name + " ChargeTriggerHit(" + other.name + ")");

        switch (other.tag)
        {
            case "Enemy":
                other.SendMessage("Die", SendMessageOptions.DontRequireReceiver);
                StartCoroutine(ChargeSlam());
                break;
            case "Spike":
                StartCoroutine(ChargeSlam());
                break;
        }
    }

    /// <summary>
    /// Gathers Trap colliders overlapping a sphere of the controller's radius at its center and
    /// moves the character clear of them.
    /// </summary>
    void CheckForCollisions()
    {
        print(name + " CheckForCollisions()");
        Collider[] collisions = Physics.OverlapSphere(character.transform.position + controller.center, 
                                                      controller.radius, trapMask);
        AvoidCollisions(collisions);
    }

    void AvoidCollisions(Collider[] collisions)
    {
        print(name + ": AvoidCollisions()");
        // Works in x and y only; each trap's correction is written into the same pos, and the
        // result is tweened over 0.1 seconds keeping the current z.
        Vector2 pos = character.transform.position;
        if (collisions.Length > 0)
        {
            for (int i = 0; i < collisions.Length; i++)
            {
                print(collisions[i].name + " " + collisions[i].transform.position);
                // Colliders whose name contains Overlapping are left alone.
                if (!collisions[i].name.Contains("Overlapping"))
                {
                    pos = AvoidBoxCollider(collisions[i], pos);
                }
            }

            iTween.MoveTo(character.gameObject, new Vector3(pos.x, pos.y, character.transform.position.z), .1f);
        }
    }

    /// <summary>
    /// Puts the character against one side of the box on whichever axis its gap to the box is
    /// larger, clearing it by half the box size, the controller radius and offset. The gap is
    /// measured from the character's current position, not from pos.
    /// </summary>
    Vector2 AvoidBoxCollider(Collider collision, Vector2 pos)
    {
        Vector3 collisionPos = collision.gameObject.transform.position;
        BoxCollider collisionBox = collision.gameObject.GetComponent<BoxCollider>();

        Vector3 distance = collisionPos - (character.transform.position + controller.center);

        if (Mathf.Abs(distance.x) > Mathf.Abs(distance.y))
        {
            pos.x = collisionPos.x + collisionBox.center.x - controller.center.x;
            // A negative gap means the box lies to the left, so the character is put to its right:
            // box at x 100 with size 40, radius 10, offset 0.1 and zero centers gives 130.1.
            if (distance.x < 0)
            {
                print(" X < collisions");
                //hero is left of collision
                pos.x += collisionBox.size.x / 2 + controller.radius + offset;
            }
            else
            {
                print(" X > collisions");
                pos.x -= collisionBox.size.x / 2 + controller.radius + offset;
            }
        }
        else
        {
            pos.y = collisionPos.y + collisionBox.center.y - controller.center.y;
            if (distance.y < 0)
            {
                print(" Y < collisions");
                //hero is below collision
                pos.y += collisionBox.size.y / 2 + controller.radius + offset;
            }
            else
            {
                print(" Y > collisions");
                pos.y -= collisionBox.size.y / 2 + controller.radius + offset;
            }
        }

        return pos;
    }

    /// <summary>
    /// Rotates the box's local center into world orientation and accepts the slide when it points
    /// the same way as the charge in x and y. The cast requires every Cliff collider reaching here
    /// to be a BoxCollider; any other type throws InvalidCastException.
    /// </summary>
    bool CheckCliffSlide(RaycastHit hit, Vector3 chargeDirection)
    {
        Vector3 colliderFacing = hit.collider.transform.rotation * ((BoxCollider) hit.collider).center;

        return Vector2.Dot(chargeDirection, colliderFacing) > 0;
    }
}
