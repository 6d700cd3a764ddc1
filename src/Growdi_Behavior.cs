/*
 * Runs a patrolling enemy as a state machine on top of Enemy, stepped in FixedUpdate. It walks
 * toward the current waypoint using rigidbody sweeps and, on arrival, either pauses for standTime
 * or goes to the start state, which advances the index and turns toward the next point. Walls,
 * blocks, spikes, open pits, unfrozen water and active enemies flip reverseDirection, so the next
 * advance walks back the way it came. After a stun it resumes toward the current waypoint once
 * UnStun or ClearAir has counted every stun down.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class Growdi_Behavior : Enemy
{
    /*===-- Behavior States--===*/
    public const int STATE_START_STAND = 11;
    /// <summary>
    /// Walking toward waypoints[currentWaypoint]; Start enters this state directly, so the first
    /// target is index 0 rather than the next one.
    /// </summary>
    public const int STATE_PATROL = 12;

    /*===-- External Inputs --===*/
    public float speedModifier = 70f;
    /// <summary>
    /// Seconds to idle at each waypoint reached; zero or less skips the pause.
    /// </summary>
    public float standTime;
    /// <summary>
    /// Chooses which way UpdateWaypoints steps; each bump toggles it.
    /// </summary>
    public bool reverseDirection = false;
    //Direction of current movement
    //Should only be used for switch purposes in change animation functions
    public GM.directions currentDirection = GM.directions.down;
    /// <summary>
    /// Index of the waypoint being walked to; OnRespawn resets it to 0.
    /// </summary>
    public int currentWaypoint = 0;

    /*===-- Local Variables--===*/
    private RaycastHit hit;

    public override void Start()
    {
        //Applies Enemy's Start() first
        base.Start();
        // Set up the default behavior
        ChangeState(STATE_PATROL);

        if (waypoints.Count > 0)
        {
            // Faces the first waypoint so the walk clip and facing are set before the first move.
            LookTowardWaypoint(waypoints[currentWaypoint]);
        }
        GM.SG.TriggerEvent("growdi_found");
    }

    protected override void OnRespawn()
    {
        currentWaypoint = 0;
    }

    /// <summary>
    /// Steps the index one way with wraparound: with three waypoints, forward goes from 2 to 0 and
    /// reverse from 0 to 2. An empty list leaves it unchanged.
    /// </summary>
    public void UpdateWaypoints()
    {
        if (waypoints.Count > 0)
        {
            if (!reverseDirection)
            {
                currentWaypoint++;
                if (currentWaypoint == waypoints.Count)
                {
                    currentWaypoint = 0;
                }
            }
            else
            {
                currentWaypoint--;
                if (currentWaypoint == -1)
                {
                    currentWaypoint = waypoints.Count - 1;
                }
            }
        }
    }

    void FixedUpdate()
    {
        switch (State)
        {

            // Advances the index, faces the new target and resumes the patrol. After a bump has
            // toggled reverseDirection, this advance picks the previous waypoint: heading to 2
            // from 1, a block sends it back toward 1.
            case STATE_START:
                Vector3 waypoint;
                if (waypoints.Count > 0)
                {
                    UpdateWaypoints();
                    waypoint = waypoints[currentWaypoint];
                    LookTowardWaypoint(waypoint);
                    ChangeState(STATE_PATROL);
                }
                else
                {
                    // Without waypoints it idles in place; STATE_STAND does no work here.
                    spriteAnimation.Play("Idle_Down");
                    ChangeState(STATE_STAND);
                }
                break;

            case STATE_START_STAND:
                // StandCoroutine switches to STATE_STAND at once, so only one coroutine is
                // started.
                StartCoroutine(StandCoroutine(standTime));
                break;

            case STATE_STAND:
                break;

            case STATE_PATROL:
                if (waypoints.Count > 0)
                {
                    waypoint = waypoints[currentWaypoint];
                    MoveTowardWaypoint(waypoint);
                    // Arrival is within a tenth of speedModifier, and the Vector2 conversion
                    // ignores z: 7 units at the default 70.
                    if (Vector2.Distance(tr.position, waypoint) < speedModifier / 10)
                    {
                        if (standTime > 0)
                        {
                            ChangeState(STATE_START_STAND);
                        }
                        else
                        {
                            ChangeState(STATE_START);
                        }
                    }
                }
                else
                {
                    spriteAnimation.Play("Idle_Down");
                    ChangeState(STATE_STAND);
                }
                break;

            case STATE_MARKED_FOR_DEATH:
                break;

            default:
                break;
        }
    }

    void MoveTowardWaypoint(Vector3 waypoint)
    {
        // Only the x and y separation sets the heading.
        Vector3 destination = waypoint - tr.position;
        destination.z = 0;
        // make it so the destination is at the waypoint after it
        // moves "speed" units this frame
        destination = destination.normalized * speedModifier * Time.deltaTime;
        // The z step copies the y step, keeping depth tied to height as the body moves.
        destination.z = destination.y;

        // Move towards the waypoint using physics. If you hit a wall, change direction
        if (!rigidbody.SweepTest(destination, out hit, destination.magnitude) || hit.collider.CompareTag("Player")) {
            rigidbody.MovePosition(tr.position + destination);
        }
        else {
            reverseDirection = !reverseDirection;
            ChangeState(STATE_START);
        }
    }

    /// <summary>
    /// Faces the axis with the larger gap, and a tie counts as vertical. Left is a 180 degree turn
    /// about y, the other three use no rotation, and a clip restarts only if it is not already
    /// playing.
    /// </summary>
    void LookTowardWaypoint(Vector3 waypoint)
    {
        if (Mathf.Abs(waypoint.x - tr.position.x) > Mathf.Abs(waypoint.y - tr.position.y)) {
            // Look right
            if (waypoint.x - tr.position.x > 0) {
                tr.eulerAngles = new Vector3(0f, 0f, 0f);
                if (!spriteAnimation.IsPlaying("Growdi_Walk_Side"))
                    spriteAnimation.Play("Growdi_Walk_Side");
                currentDirection = GM.directions.right;
            }
            // Look left
            else {
                tr.eulerAngles = new Vector3(0f, 180f, 0f);
                if (!spriteAnimation.IsPlaying("Growdi_Walk_Side"))
                    spriteAnimation.Play("Growdi_Walk_Side");
                currentDirection = GM.directions.left;
            }
        }
        else {
            // Look Up
            if (waypoint.y - tr.position.y > 0) {
                tr.eulerAngles = new Vector3(0f, 0f, 0f);
                if (!spriteAnimation.IsPlaying("Growdi_Walk_Up"))
                    spriteAnimation.Play("Growdi_Walk_Up");
                currentDirection = GM.directions.up;
            }
            // Look Down
            else {
                tr.eulerAngles = new Vector3(0f, 0f, 0f);
                if (!spriteAnimation.IsPlaying("Growdi_Walk_Down"))
                    spriteAnimation.Play("Growdi_Walk_Down");
                currentDirection = GM.directions.down;
            }
        }
    }

    IEnumerator StandCoroutine(float standTime)
    {
        // Entering STATE_STAND before waiting stops FixedUpdate from starting another copy.
        ChangeState(STATE_STAND);

        spriteAnimation.Play("Idle_Down");

        yield return new WaitForSeconds(standTime);

        // A stun, freeze or death during the wait keeps its own state.
        if (State != STATE_STAND)
            yield break;

        ChangeState(STATE_START);
    }

    protected override void ProcessCollision(Collider other)
    {
        if (State == STATE_STUNNED || State == STATE_MIRROR || State == STATE_MARKED_FOR_DEATH) {
            return;
        }

        switch (other.tag) {
            case "Player":
                other.SendMessage("EnemyDie", SendMessageOptions.DontRequireReceiver);
                break;

            case "Enemy":
                // An active enemy turns it back; a stunned one only stops it in STATE_STAND, where
                // it stays until something else changes its state.
                if (other.GetComponent<Enemy>().state != STATE_STUNNED) {
                    spriteAnimation.Stop();
                    reverseDirection = !reverseDirection;
                    ChangeState(STATE_START);
                }
                else {
                    spriteAnimation.Stop();
                    ChangeState(STATE_STAND);
                }

                break;

            case "Block":
                spriteAnimation.Stop();
                reverseDirection = !reverseDirection;
                ChangeState(STATE_START);
                break;

            case "Spike":
                spriteAnimation.Stop();
                reverseDirection = !reverseDirection;
                ChangeState(STATE_START);
                break;

            case "Pit":
                // Open pits and unfrozen water are avoided like walls rather than entered.
                if (!other.GetComponent<Pit_Behavior>().isFilled) {
                    spriteAnimation.Stop();
                    reverseDirection = !reverseDirection;
                    ChangeState(STATE_START);
                }
                break;

            case "Water":
                if (!other.GetComponent<Water_Behavior>().isFrozen) {
                    spriteAnimation.Stop();
                    reverseDirection = !reverseDirection;
                    ChangeState(STATE_START);
                }
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Only while stunned, and only once every stun is removed, does it face its current waypoint
    /// and patrol again; with no waypoints the patrol state falls through to idling.
    /// </summary>
    public void UnStun()
    {
        if (state != STATE_STUNNED)
            return;

        stuns--;

        if (stuns <= 0) {
            if (waypoints.Count > 0) {
                LookTowardWaypoint(waypoints[currentWaypoint]);
            }
            else {
                spriteAnimation.Play("Idle_Down");
            }
            ChangeState(STATE_PATROL);
        }

    }

    /// <summary>
    /// Same recovery as UnStun, counted against the same stun total.
    /// </summary>
    public void ClearAir()
    {
        if (state != STATE_STUNNED)
            return;

        stuns--;

        if (stuns <= 0) {
            if (waypoints.Count > 0) {
                LookTowardWaypoint(waypoints[currentWaypoint]);
            }
            else {
                spriteAnimation.Play("Idle_Down");
            }

            ChangeState(STATE_PATROL);
        }

    }
}
