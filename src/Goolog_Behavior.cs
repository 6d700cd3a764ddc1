/*
 * Runs a sleeping charger enemy as a state machine on top of Enemy. While it stands, Update starts
 * a search each frame once any post-stun delay has run out. The search sphere-casts up, left, down
 * and right for the player and, on the first hit, turns toward it, waits a third of a second and
 * charges. Charge tweens toward the first obstacle or over a fixed distance; reaching an obstacle
 * or touching a target runs ChargeSlam, which pushes the body clear of traps, strikes what was hit
 * and stands again after a pause. State checks at each step let a stun, mirror or death cut the
 * sequence short.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class Goolog_Behavior : Enemy
{
    /*===-- Behavior States--===*/
    public const int STATE_START_STAND = 11;
    /// <summary>
    /// Entered by LookTowardTarget and by ChargeSlam; in it SearchForPlayer returns at once, and
    /// touching an enemy does not make the creature stand again.
    /// </summary>
    public const int STATE_WAIT_FOR_CHARGE = 13;
    /// <summary>
    /// Set by Charge while the tween runs; player, enemy, block and spike contacts start ChargeSlam
    /// only in this state.
    /// </summary>
    public const int STATE_CHARGING = 14;

    /*===-- External Inputs --===*/
    //Obviously useful things I didn't want to put in the Resouces folder
    public LayerMask playerMask = 0;
    /// <summary>
    /// Layers the charge cast stops at; the obstacle it finds decides where the charge ends and
    /// what ChargeSlam strikes.
    /// </summary>
    public LayerMask mask = 0;

    //Movement stuff
    public float maxDistance;
    public int slideDistance;
    public float speedModifier = 50f;
    /// <summary>
    /// Sphere radius for both the player search and the obstacle cast, and part of the gap Charge
    /// leaves before an obstacle.
    /// </summary>
    public float chargeRadius = 35f;
    /// <summary>
    /// Charge speed in units per second before speedAdjustment; tween time is distance divided by
    /// the product of the two.
    /// </summary>
    public int chargeSpeedModifier = 300;

    /// <summary>
    /// Extra gap kept before an obstacle, and also the shortest charge that is made: a trip shorter
    /// than this becomes a stand.
    /// </summary>
    const float slamBounceDistance = 15.5f;
    /// <summary>
    /// Static, so every instance shares it; rebuilt from the Trap layer in each Start and used by
    /// CheckForCollisions.
    /// </summary>
    private static LayerMask trapMask;

    /*===-- Local Variables--===*/
    private float unstunDelay;
    /// <summary>
    /// Holds the result of both SearchForPlayer's and Charge's casts; Charge reads it only after
    /// its own cast has overwritten it.
    /// </summary>
    private RaycastHit hit;
    //World dimensions, for faster searching
    private float screenWidth;
    /// <summary>
    /// Set from the scene's world size in Start; the search reaches screenWidth sideways and
    /// screenHeight times the square root of two along the up and down vectors.
    /// </summary>
    private float screenHeight;
    //Audio
    private AudioClip wakeSnd;
    private AudioClip chargeSnd;

    /*===-- FSMs & Directions--===*/
    //Direction of current/last movement
    private GM.directions currentDirection = GM.directions.down;
    //Modifier to charge speed if charging a direction with different tile width and height
    private float speedAdjustment = 1;

    //Collider size used for determining a collision on ending charge
    //Right now, it's slightly larger than Growdi for some reason
    private float collisionWidth = 55f;
    /// <summary>
    /// Margins added to the trap half-size in CheckForCollisions so the body ends just outside a
    /// trap it overlaps.
    /// </summary>
    private float collisionHeight = 5f;
    
    //SnoozeFX
    public GameObject zzz;

    // Use this for initialization
    public override void Start()
    {
        //Applies Enemy's Start() first
        base.Start();
        
        // Set up the default behavior
        ChangeState(STATE_START);

        // set up the mask layers
        trapMask = 1 << LayerMask.NameToLayer("Trap");

        // Initialize objects for the charge behavior
        screenWidth = Scene_Manager.instance.screenWidthWorld;
        screenHeight = Scene_Manager.instance.screenHeightWorld;
        // Prepares iTween on this object before Charge and CheckForCollisions first move it.
        iTween.Init(obj);

        //Set up audio for reading
        wakeSnd = Resources.Load("Effects/Goolog_Wake") as AudioClip;
        chargeSnd = Resources.Load("Effects/Goolog_Charge") as AudioClip;

        //Add to found so it only happens once. Mostly here because it was pissing
        // me off not seeing it pop-up in-level
        GM.SG.TriggerEvent("goolog_found");
    }

    /// <summary>
    /// Only the start, stand and stunned states do work here; the others advance through coroutines
    /// and tween callbacks.
    /// </summary>
    void Update()
    {
        switch (State)
        {

            case STATE_START:
                // A fresh start always faces down before the idle animation picks its view.
                currentDirection = GM.directions.down;
                StartStandAnimation();
                ChangeState(STATE_STAND);
                break;

            case STATE_START_STAND:
                // Stops any charge tween still running, so a stand ordered while charging leaves
                // the body where it is.
                iTween.Stop(obj);
                StartStandAnimation();
                ChangeState(STATE_STAND);
                break;

            case STATE_STAND:
                // After an unstun, waits out unstunDelay before searching. Once it is spent, a new
                // search coroutine starts every frame while standing: a search that finds nothing
                // ends within the frame, and one that finds the player leaves this state before
                // its first yield, so searches do not pile up.
                if (unstunDelay > 0) { unstunDelay -= Time.deltaTime; }
                else { StartCoroutine(SearchForPlayer()); }
                break;

            case STATE_WAIT_FOR_CHARGE:
                break;

            case STATE_CHARGING:
                break;

            case STATE_STUNNED:
                // Silences the snooze effect while stunned; StartStandAnimation turns it on again
                // after recovery.
                if (zzz.activeSelf)
                    zzz.particleSystem.Stop();
                break;

            case STATE_MARKED_FOR_DEATH:
                break;

            default:
                break;
        }
    }

    IEnumerator SearchForPlayer()
    {
        // Returns at once in the states that must not start a charge.
        if (State == STATE_STUNNED || State == STATE_MIRROR || State == STATE_MARKED_FOR_DEATH || State == STATE_WAIT_FOR_CHARGE)
        {
            yield break;
        }
        Vector3 position = tr.position;
        Vector3 direction = tr.right;

        float testDistance = 0;
        // Charge up, left, down, then right
        for (int d = 0; d < 4; d++) {
            // Sideways charges go maxDistance and look one screen width ahead; cases 0 and 2
            // replace both values for the diagonal vectors.
            float distance = maxDistance;
            float lookDistance = screenWidth;

            switch (d) {
                case 0:
                    // The vertical vectors carry a z equal to their y, the same slope as the z = y
                    // + zOffset rule Charge applies to destinations.
                    direction = new Vector3(0, 1, 1);
                    // The diagonal is longer by the square root of two, so this length keeps the y
                    // travel at maxDistance: with maxDistance 100 the cast length is about 141.4
                    // and the rise is 100.
                    distance = Mathf.Sqrt((maxDistance * maxDistance) * 2);
                    lookDistance = Mathf.Sqrt(Mathf.Pow(screenHeight, 2) * 2);
                    testDistance = screenHeight;
                    break;
                case 1:
                    direction = new Vector3(-1, 0, 0);
                    break;
                case 2:
                    direction = new Vector3(0, -1, -1);
                    distance = Mathf.Sqrt((maxDistance * maxDistance) * 2);
                    lookDistance = Mathf.Sqrt(Mathf.Pow(screenHeight, 2) * 2);
                    testDistance = screenHeight;
                    break;
                case 3:
                    direction = new Vector3(1, 0, 0);
                    break;
                default:
                    print("ERROR!! Unknown direction. Shouldn't see this");
                    break;
            }

            // Casts from the collider centre with the charge radius against player layers only;
            // the tag check stops other objects on those layers from starting a charge. Only the
            // first direction that hits is charged.
            if (Physics.SphereCast(position + bc.center, chargeRadius, direction, out hit, lookDistance, playerMask.value) &&
                        hit.collider.CompareTag("Player"))
            {
                // Turning also records currentDirection, which Charge reads to pick its speed
                // adjustment and the animations read to pick a view.
                LookTowardTarget(direction);
                // Wake-up pause; Charge rechecks the state afterwards, so a stun during it cancels
                // the charge.
                yield return new WaitForSeconds(0.333f);
                Charge(direction, distance);

                break;
            }
        }
    }

    // LOOK TOWARD TARGET
    void LookTowardTarget(Vector3 direction)
    {
        if (State == STATE_STUNNED || State == STATE_MIRROR || State == STATE_MARKED_FOR_DEATH)
            return;

        //Stop the snoozing effect and wake up
        zzz.particleSystem.Stop();
        // The wait state is set here, before the pause, which is what keeps Update from starting
        // more searches during the wake-up.
        ChangeState(STATE_WAIT_FOR_CHARGE);
        GM.SM.PlayEffectOnce(wakeSnd, false, true);

        // use the horizontal direction over the vertical
        if (Utils.AbsGreater(direction.x, direction.y)) {
            // right
            if (direction.x > 0) {
                // Facing right uses the unflipped sprite and facing left the flipped one; facing
                // up or down also clears the flip.
                if (sprite.isHFlipped)
                    sprite.HFlip();
                if (!spriteAnimation.IsPlaying("Wake_Side"))
                    spriteAnimation.Play("Wake_Side");
                currentDirection = GM.directions.right;
            }
            // left
            else {
                if (!sprite.isHFlipped)
                    sprite.HFlip();
                if (!spriteAnimation.IsPlaying("Wake_Side"))
                    spriteAnimation.Play("Wake_Side");
                currentDirection = GM.directions.left;
            }  
        }
        // use the vertical aim
        else {
            // up
            if (direction.y > 0) {
                if (sprite.isHFlipped)
                    sprite.HFlip();
                if (!spriteAnimation.IsPlaying("Wake_Back"))
                    spriteAnimation.Play("Wake_Back");
                currentDirection = GM.directions.up;
            }
            // down
            else {
                if (sprite.isHFlipped)
                    sprite.HFlip();
                if (!spriteAnimation.IsPlaying("Wake_Front"))
                    spriteAnimation.Play("Wake_Front");
                currentDirection = GM.directions.down;
            }
        }
    }

    /// <summary>
    /// Turns the snooze effect back on and plays the idle view for the last facing; left and right
    /// share the side clip, and the flip set by LookTowardTarget decides the side.
    /// </summary>
    void StartStandAnimation() {
        zzz.SetActive(true);
        zzz.particleSystem.Play();
        switch (currentDirection) {
            case GM.directions.right:
                spriteAnimation.Play("Idle_Side");
                break;
            case GM.directions.left:
                spriteAnimation.Play("Idle_Side");
                break;
            case GM.directions.up:
                spriteAnimation.Play("Idle_Back");
                break;
            case GM.directions.down:
                spriteAnimation.Play("Idle_Front");
                break;
            default:
                print(name + " ERROR: Switch DEFAULT case hit");
                break;
        }
    }

    /// <summary>
    /// Plays the charge clip matching the facing chosen by LookTowardTarget; Charge calls it after
    /// starting the tween.
    /// </summary>
    void StartChargeAnimation() {
        switch (currentDirection) {
            case GM.directions.right:
                spriteAnimation.Play("Charge_Side");
                break;
            case GM.directions.left:
                spriteAnimation.Play("Charge_Side");
                break;
            case GM.directions.up:
                spriteAnimation.Play("Charge_Back");
                break;
            case GM.directions.down:
                spriteAnimation.Play("Charge_Front");
                break;
            default:
                print(name + " ERROR: Switch DEFAULT case hit");
                break;
        }
    }

    /// <summary>
    /// Shifts the body 10 units against its facing before the slam clip: a right-facing slam moves
    /// it by -10 on x, a left-facing one by +10.
    /// </summary>
    void StartSlamAnimation() {
        // I move it back so that it
        // looks like the tassel bounces back
        // from impact
        switch (currentDirection) {
            case GM.directions.right:
                transform.Translate(Vector3.right * -10);
                spriteAnimation.Play("Slam_Side");
                break;
            case GM.directions.left:
                transform.Translate(Vector3.left * -10);
                spriteAnimation.Play("Slam_Side");
                break;
            case GM.directions.up:
                transform.Translate(Vector3.up * -10);
                spriteAnimation.Play("Slam_Back");
                break;
            case GM.directions.down:
                transform.Translate(Vector3.down * -10);
                spriteAnimation.Play("Slam_Front");
                break;
            default:
                print(name + " ERROR: Switch DEFAULT case hit");
                break;
        }
    }

    /// <summary>
    /// Needs currentDirection from LookTowardTarget. It either tweens to just short of the first
    /// obstacle and slams there, or runs the full distance and stands.
    /// </summary>
    void Charge(Vector3 direction, float distance)
    {
        if (State == STATE_STUNNED || State == STATE_MIRROR || State == STATE_MARKED_FOR_DEATH)
            return;

        //Adjust the speed based on the direction of the charge 
        // Since y offset is bigger, slow down the speed slightly
        switch (currentDirection) {
            case GM.directions.up:
                speedAdjustment = 0.8f;
                break;

            case GM.directions.left:
                speedAdjustment = 1f;
                break;

            case GM.directions.down:
                speedAdjustment = 0.8f;
                break;

            case GM.directions.right:
                speedAdjustment = 1f;
                break;

            default:
                print("Error: Unknown direction");
                break;
        }

        // test if there is a wall to run into
        Vector3 destination = tr.position;
        // take into account the radius of the body when checking to see when it
        // hits something
        Vector3 startPosition = new Vector3(tr.position.x, tr.position.y, tr.position.z);

        // Unlike the search, this cast starts at the transform position, not the collider centre,
        // and uses the obstacle mask over the charge distance.
        if (Physics.SphereCast(startPosition, chargeRadius, direction, out hit, distance, mask.value)) {
            if (direction.x != 0f) {
                // Stops short by the radius plus the bounce gap along the moving axis: charging
                // right into a hit at x 500 with radius 35 gives 500 - 50.5 = 449.5.
                destination.x = hit.point.x - (chargeRadius + slamBounceDistance) * direction.x;
            }
            else if (direction.y != 0) {
                // For the vertical vectors x is zero, so only y is set; the sign of direction.y
                // puts the gap on the near side.
                destination.y = hit.point.y - (chargeRadius + slamBounceDistance) * direction.y;
            }
            // Measured before z is changed, so this is the flat distance along the moving axis.
            float distanceToTravel = Vector3.Distance(tr.position, destination);

            //Check to see if it's too close to slam bounce. If it is, stand still.
            if (distanceToTravel < slamBounceDistance)
            {
                // A charge shorter than the bounce gap is skipped; the creature stands and goes
                // back to searching.
                print("Charge: ****too close to bounce!****");
                ChangeState(STATE_START_STAND);
                return;
            }
            destination.z = destination.y + GM.zOffset;

            // Linear tween whose time is distance over speed, so 300 units at 300 × 1 takes one
            // second; on arrival iTween calls ChargeSlam with the obstacle's object.
            iTween.MoveTo(obj, iTween.Hash("position", destination,
                                           "easeType", "linear",
                                           "time", distanceToTravel / (chargeSpeedModifier * speedAdjustment),
                                           "oncomplete", "ChargeSlam",
                                           "oncompleteparams", hit.collider.gameObject));
            ChangeState(STATE_CHARGING);
            StartChargeAnimation();
            GM.SM.PlayEffectOnce(chargeSnd, false, true);
        }
        else {
            // With nothing in range the body travels maxDistance along the vector; for the
            // vertical vectors that is a rise of maxDistance in y, and z is then reset from the
            // new y.
            destination += (direction * maxDistance);
            destination.z = destination.y + GM.zOffset;

            // On arrival iTween calls ChargeStand, so a free charge ends standing, without a slam.
            iTween.MoveTo(obj, iTween.Hash("position", destination,
                                           "easeType", "linear",
                                           "time", maxDistance / (chargeSpeedModifier * speedAdjustment),
                                           "oncomplete", "ChargeStand"));
            ChangeState(STATE_CHARGING);
            StartChargeAnimation();
            GM.SM.PlayEffectOnce(chargeSnd, false, true);
        }
    }

    /// <summary>
    /// Tween completion target for a charge that met nothing; the stand state stops the finished
    /// tween and restarts idling.
    /// </summary>
    public void ChargeStand()
    {
        ChangeState(STATE_START_STAND);
    }

    /// <summary>
    /// Ends a charge, either from the tween callback at an obstacle or from ProcessCollision on
    /// contact. The wait state set here holds off searches and enemy-contact stands during the 2.8
    /// second recovery.
    /// </summary>
    public IEnumerator ChargeSlam(GameObject hit)
    {
        // Stops the tween first, so a contact met mid-charge halts the body where it is before the
        // trap correction.
        iTween.Stop(obj);
        // Pushes the body out of a single trap tile it has ended up overlapping.
        CheckForCollisions();

        ChangeState(STATE_WAIT_FOR_CHARGE);

        if (hit.CompareTag("Enemy"))
        {
            // Enemies are sent Die with a receiver required; anything else gets SlamDestroy, which
            // it may lack.
            hit.SendMessage("Die");
        }
        else
        {
            hit.SendMessage("SlamDestroy",SendMessageOptions.DontRequireReceiver);
        }

        StartSlamAnimation();
        GM.SM.PlayEffectOnce("Universal_Slam", false);
        Camera_Shake.ShakeCameras();
        yield return new WaitForSeconds(2.8f);

        //If the state is changed during this time, goolog should 
        //not act as if it's concluded it's charge slams
        if (State != STATE_WAIT_FOR_CHARGE)
        {
            yield break;
        }

        ChangeState(STATE_START_STAND);
    }

    protected override void ProcessCollision(Collider other)
    {
        // No contact has any effect while the creature is stunned, mirrored or dying.
        if (State == STATE_STUNNED || State == STATE_MIRROR || State == STATE_MARKED_FOR_DEATH) {
            return;
        }

        switch (other.tag) {
            case "Player":
                // Touching the player kills it in any active state, not only while charging; a
                // charging contact also ends in a slam.
                other.SendMessage("EnemyDie", SendMessageOptions.DontRequireReceiver);

                if (State == STATE_CHARGING) {
                    StartCoroutine(ChargeSlam(other.gameObject));
                }

                break;

            case "Enemy":
                if (State == STATE_CHARGING)
                {
                    other.SendMessage("Die",SendMessageOptions.DontRequireReceiver);
                    // Charging into an enemy kills it and ends the charge at that point.
                    StartCoroutine(ChargeSlam(other.gameObject));
                }
                else if (State != STATE_WAIT_FOR_CHARGE)
                {
                    // A standing creature that touches an enemy stands again, which also restarts
                    // the snooze effect; one waking for or recovering from a charge keeps waiting.
                    ChangeState(STATE_START_STAND);
                    break;
                }
                break;

            case "Block":
                if (State == STATE_CHARGING) {
                    StartCoroutine(ChargeSlam(other.gameObject));
                }
                break;

            case "Spike":
                if (State == STATE_CHARGING) {
                    StartCoroutine(ChargeSlam(other.gameObject));
                }
                break;

            case "Pit":
                // An unfilled pit, or unfrozen water or lava, kills the creature through the
                // matching death coroutine; a filled pit or a frozen surface is ignored.
                if (!other.GetComponent<Pit_Behavior>().isFilled) {
                    ChangeState(STATE_MARKED_FOR_DEATH);
                    StartCoroutine(FallDie());
                }
                break;
            case "Water":
                if (!other.GetComponent<Water_Behavior>().isFrozen)
                {
                    ChangeState(STATE_MARKED_FOR_DEATH);
                    StartCoroutine(SplashDie(false));
                }
                break;
            case "Lava":
                if (!other.GetComponent<Water_Behavior>().isFrozen)
                {
                    ChangeState(STATE_MARKED_FOR_DEATH);
                    StartCoroutine(SplashDie(true));
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Calls outside the stunned state are ignored. Each call removes one stun, and the creature
    /// stands again only when none remain, with a one-second delay before it may search.
    /// </summary>
    public void UnStun()
    {
        if (state != STATE_STUNNED)
            return;
        stuns--;
        if (stuns <= 0) {
            unstunDelay = 1;
            ChangeState(STATE_START_STAND);
        }
    }

    /// <summary>
    /// Same recovery as UnStun, counted against the same stun total.
    /// </summary>
    public void ClearAir() {
        if (state != STATE_STUNNED)
            return;
        stuns--;
        if (stuns <= 0) {
            unstunDelay = 1;
            ChangeState(STATE_START_STAND);
        }
    }

    /// <summary>
    /// Stops the snooze particles, if they are shown, before the base freeze runs.
    /// </summary>
    public void Freeze(bool time)
    {
        if (zzz.activeSelf)
            zzz.particleSystem.Stop();
        base.Freeze(time);
    }

    /// <summary>
    /// Finds trap colliders within half a grid cell of the body centre. With exactly one, it moves
    /// the body just outside that trap along the axis where their offset is larger. With several it
    /// only logs them, and the tween keeps the current position.
    /// </summary>
    void CheckForCollisions() {
        float newX = tr.position.x;
        float newY = tr.position.y;

        //Create array for multiple boxcolliders based on the location, the size of the circle, and the layermask of trap
        Collider[] hitColliders = Physics.OverlapSphere(tr.position+bc.center, GM.xAxisGridSize/2, trapMask);

        /*
         * To check:
         * 
         * Hits more than one box: report it
         * Hits no boxes: return
         * Hits one box:
         * 		x diff > y diff, X correct
         * 		y diff > x diff, Y correct		 
         */

        if (hitColliders.Length > 0) {
            foreach (Collider c in hitColliders) {
                print(c.name);
            }
            switch (hitColliders.Length) {
                case 1:
                    Vector3 diff = (hitColliders[0].gameObject.transform.position - (tr.position + bc.center));

                    // The larger offset picks the axis: a trap 40 units left and 10 below is
                    // cleared on x.
                    if (Mathf.Abs(diff.x) > Mathf.Abs(diff.y)) {
                        newX = hitColliders[0].gameObject.transform.position.x;
                        // NEGATIVE diff.x
                        // Adds half the size of the collider...
                        if (diff.x < 0) {
                            // Trap to the left: the body goes to its right by half a cell plus
                            // collisionWidth, the collider's x offset and 0.1; for example trap x
                            // 200, grid 64 and offset 0 give 200 + 32 + 55 + 0.1 = 287.1.
                            newX = newX + (GM.xAxisGridSize / 2) + collisionWidth + bc.center.x + 0.1f;
                        }
                        // POSITIVE diff.x
                        else {
                            newX = newX - (GM.xAxisGridSize / 2) - collisionWidth - bc.center.x - 0.1f;
                        }
                    }
                    else {
                        newY = hitColliders[0].gameObject.transform.position.y;
                        // NEGATIVE diff.y
                        // Adds half the size of the collider...
                        if (diff.y < 0) {
                            // Trap below: the body goes above it by half a cell plus
                            // collisionHeight and 0.1, less the collider's y offset.
                            newY = newY + (GM.yAxisGridSize / 2) + collisionHeight - bc.center.y + 0.1f;
                        }
                        // POSITIVE diff.y
                        else {
                            newY = newY - (GM.yAxisGridSize / 2) - (collisionHeight * 2) + bc.center.y -0.1f;
                        }
                    }
                    break;

                default:
                    print("ERROR: " + name + ": We hit multiple things when we checked! We're not equiped for that.");
                    break;
            }

            print("Moving to: " + newX + " " + newY);
            // A short 0.1 second tween that keeps z, so the correction is not an instant jump.
            iTween.MoveTo(obj, new Vector3(newX, newY, tr.position.z), 0.1f);
        }
    }

    /// <summary>
    /// Returns true for a collider whose name contains "_b_" when the body is above the hit point,
    /// or, for a collider more than one grid cell away on x (otherwise y), when the hit distance
    /// exceeds the body-to-collider gap on that axis; otherwise false.
    /// </summary>
    bool CheckCliffSlide(RaycastHit hit)
    {
        Vector3 xAxis = new Vector3(1, 0, 0);
        Vector3 yAxis = new Vector3(0, 1, 0);

        Vector3 position = hit.collider.gameObject.transform.position;

        if (hit.collider.name.Contains("_b_"))
        {
            if (transform.position.y > hit.point.y)
            {
                return true;
            }
        }
        else if (Mathf.Abs(position.x - transform.position.x) > GM.xAxisGridSize)
        {
            // Scaling by the unit axis zeroes the other components, so this is only the x gap:
            // body x 100 and collider x 250 give 150.
            if (hit.distance > Vector3.Distance(Vector3.Scale(transform.position, xAxis), Vector3.Scale(hit.collider.gameObject.transform.position, xAxis)))
            {
                return true;
            }
        }
        else if (Mathf.Abs(position.y - transform.position.y) > GM.yAxisGridSize)
        {
            if (hit.distance > Vector3.Distance(Vector3.Scale(transform.position, yAxis), Vector3.Scale(hit.collider.gameObject.transform.position, yAxis)))
            {
                return true;
            }
        }

        return false;
    }

    public override void RespawnOrDestroy()
    {
        // A creature that will not respawn destroys its snooze effect object; one that will keeps
        // it, stopped, for StartStandAnimation to turn on again.
        if (!respawn)
            Destroy(zzz);
        else
            zzz.particleSystem.Stop();
        base.RespawnOrDestroy();
    }
}
