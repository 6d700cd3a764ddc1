/*
 * Lets the character go underground and come back up. Trigger events track whether it stands in a
 * tunnel entrance or on a dig spot, and Action uses that and inTunnel to start DigDown or DigUp;
 * the digging flag stops a second press from starting another while one runs. Going down moves the
 * character to the Tunnel layer, hides its shadow and attaches a dirt trail, and coming up undoes
 * these. During each animation the character is tweened off overlapping tunnel walls or obstacles,
 * trying the axis with the larger gap first and falling back to the other when a raycast finds
 * that side blocked.
 */
using UnityEngine;
using System.Collections;

public class Dig_Behavior : MonoBehaviour
{
    /// <summary>
    /// Built from the TunnelWall layer in Awake, shared by all instances and checked by
    /// EnterTunnel.
    /// </summary>
    private static LayerMask tunnelMask;
    private bool inTunnel;
    private GameObject character;
    /// <summary>
    /// Counts overlapping entrance triggers, so leaving one of two touching entrances still leaves
    /// the character at an entrance.
    /// </summary>
    private int tunnelEntranceCount; //> 0 == in Tunnel
    private bool onDigSpot;
    /// <summary>
    /// Holds only the latest dig spot entered; leaving any dig spot clears it.
    /// </summary>
    private Collider digSpot;
    private Vector3 v3TunnelEntrance;
    private GameObject dirtTrailInstance;
    /// <summary>
    /// True from the start of a dig coroutine until after its wait, blocking Action meanwhile.
    /// </summary>
    private bool digging;
    private bool costume;
    private AudioClip dirtOutSound;
    private AudioClip dirtMoveSnd;
    private AudioClip digSound;
    /// <summary>
    /// Layer the character had in Start, restored by DigUp after DigDown changed it.
    /// </summary>
    private LayerMask origLayer;

    public LayerMask obstacleMask;
    public GameObject dirtTrail;
    public Animate_Character sprite;
    public CharacterController controller;
    public ObstructionCheck checkScript;
    public Player_Movement stateMachine;
    public GameObject shadow;
    public float offset = 0.1f;

    public bool DigActive
    {
        get {return inTunnel;}
    }

    void Awake()
    {
        tunnelMask = 1<<LayerMask.NameToLayer("TunnelWall");
    }

    void Start()
    {
        // A costume power lives on a child of the character, so components are looked up from the
        // parent.
        if (name.StartsWith("Badger"))
        {
            costume = true;
            character = transform.parent.gameObject;
        }
        else
        {
            costume = false;
            character = gameObject;
        }

        origLayer = character.gameObject.layer;
        stateMachine = character.GetComponent<Player_Movement>();
        sprite = character.GetComponentInChildren<Animate_Character>();
        controller = character.GetComponent<CharacterController>();
        checkScript = character.GetComponentInChildren<ObstructionCheck>();
        shadow = character.transform.FindChild("shadow").gameObject;
        dirtMoveSnd = Resources.Load<AudioClip>("Effects/Dirt_Move");
        dirtOutSound = Resources.Load<AudioClip>("Effects/Dirt_Out");

        if (character.name == "Terrance")
            digSound = Resources.Load<AudioClip>("Effects/Terrance_Dig");
        else
            digSound = Resources.Load<AudioClip>("Effects/Dirt_Dig");
    }

    //---------------------------------------------------------------
    private void Action()
    {
        if (digging)
            return;

        if (stateMachine.IsCharacterActionDisabled())
        {
            stateMachine.PlayUINo();
            return;
        }

        // Underground, a press always means dig up.
        if (inTunnel)
        {
            StartCoroutine(DigUp());
            return;
        }

        // Digging down needs an entrance or a dig spot underfoot; otherwise the refusal sound
        // plays.
        if (tunnelEntranceCount > 0 || onDigSpot)
            StartCoroutine(DigDown());
        else
            stateMachine.PlayUINo();

        // Reached after both the DigDown start and the refusal, but not after DigUp or the earlier
        // returns.
        if (!costume)
            if (Challenge_Manager.instance != null)
                Challenge_Manager.instance.ActionUsed("infra");
    }

    IEnumerator DigDown()
    {
        stateMachine.StartPlayerAction();
        digging = true;
        character.gameObject.layer = LayerMask.NameToLayer("Tunnel");
        
        stateMachine.enableAlternateWalkSound(dirtMoveSnd);
        // Set at the start, so DigActive already reports true during the dig-down animation.
        inTunnel = true;
        sprite.DigDown();
        GM.SM.PlayEffectOnce(digSound);
        

        shadow.SetActive(false);
        // The push tween lasts as long as the dig animation, so the character is moved off tunnel
        // walls while it sinks.
        float time = sprite.GetCurrentAnimationLength();
        EnterTunnel(time);


        yield return new WaitForSeconds(time);

        // The dirt trail follows the sprite as its child, placed 30 units below it for Niko_Badger
        // and 55 for others.
        dirtTrailInstance = (GameObject)Instantiate(dirtTrail);
        dirtTrailInstance.transform.parent = sprite.transform;
        
        if (character.name == "Niko_Badger")
            dirtTrailInstance.transform.localPosition = new Vector3(0f, -30f, 0f);
        else
            dirtTrailInstance.transform.localPosition = new Vector3(0f, -55f, 0f);
        
        // On a dig spot the spot receives Dig (RequireReceiver logs an error if nothing handles
        // it), the controller is disabled and the player action stays started until DigUp;
        // elsewhere the action ends so the character can move underground.
        if (onDigSpot)
        {
            digSpot.SendMessage("Dig", SendMessageOptions.RequireReceiver);
            controller.enabled = false;
        }
        else
        {
            stateMachine.StopPlayerAction();
        }
        digging = false;
    }

    IEnumerator DigUp()
    {
        // Surfacing is refused while the obstruction check reports a block, before any state
        // changes.
        if (checkScript.IsBlockDetected())
        {
            stateMachine.PlayUINo();
            yield break;
        }

        digging = true;
        GM.SM.PlayEffectOnce(dirtOutSound);
        stateMachine.StartPlayerAction();
        stateMachine.disableAlternateWalkSound();
        // Cleared before the wait, so DigActive turns false as the animation starts.
        inTunnel = false;
        Destroy(dirtTrailInstance);
        character.gameObject.layer = origLayer;
        sprite.DigUp();

        float time = sprite.GetCurrentAnimationLength();
        ExitTunnel(time);


        yield return new WaitForSeconds(time);

        shadow.SetActive(true);
        // Re-enables the controller that a dig spot may have disabled.
        controller.enabled = true;
        stateMachine.StopPlayerAction();
        digging = false;
    }

    //---------------------------------------------------------------
    public void OnTriggerEnter(Collider trigger)
    {
        // Public so Niko_Dig_Helper can forward triggers from another collider. Each entrance
        // entered raises the count and records its position.
        if (trigger.CompareTag("TunnelEntrance"))
        {
            tunnelEntranceCount++;
            v3TunnelEntrance = trigger.transform.position;
        }
        else if (trigger.CompareTag("Dig Spot"))
        {
            digSpot = trigger;
            onDigSpot = true;
        }
    }

    public void OnTriggerExit(Collider trigger)
    {
        if (trigger.CompareTag("TunnelEntrance"))
        {
            // Paired with the increment on enter; the count stays above zero while any entrance
            // still overlaps.
            tunnelEntranceCount--;
        }
        else if (trigger.CompareTag("Dig Spot"))
        {
            digSpot = null;
            onDigSpot = false;
        }
    }

    //---------------------------------------------------------------
    void EnterTunnel(float time)
    {
        // Finds tunnel walls overlapping a sphere of the controller's radius at its center and
        // tweens the character off them over time.
        Collider[] collisions = Physics.OverlapSphere(character.transform.position + controller.center, controller.radius, tunnelMask);
        AvoidCollisions(collisions,time, tunnelMask);
    }

    void ExitTunnel(float time)
    {
        // Uses the inspector-set obstacleMask, so surfacing clears those obstacles instead of
        // tunnel walls.
        Collider[] collisions = Physics.OverlapSphere(character.transform.position + controller.center, controller.radius, obstacleMask);
        AvoidCollisions(collisions, time, obstacleMask);
    }

    void AvoidCollisions(Collider[] collisions, float time, LayerMask mask)
    {
        // Corrections from every non-Overlapping box accumulate in pos, in x and y only; z is kept
        // when tweening.
        Vector2 pos = character.transform.position;
        if (collisions.Length > 0)
        {
            for (int i = 0; i < collisions.Length; i++)
            {
                if (!collisions[i].name.Contains("Overlapping"))
                {
                    pos = AvoidBoxCollider(collisions[i], pos, mask);
                }
            }

            iTween.MoveTo(character.gameObject, new Vector3(pos.x, pos.y, character.transform.position.z), time);
        }
    }
    
    Vector2 AvoidBoxCollider(Collider collision, Vector2 pos, LayerMask mask)
    {
        Vector3 collisionPos = collision.gameObject.transform.position;
        // z is filled with y; only the x and y of the gap are used below.
        Vector3 heroPosition = new Vector3(pos.x, pos.y, pos.y);
        BoxCollider collisionBox = collision.gameObject.GetComponent<BoxCollider>();

        // Gap from the controller center to the box center. A failed try leaves pos unchanged, so
        // the fallback axis starts from the same input.
        Vector3 distance = collisionPos + collisionBox.center - (heroPosition + controller.center);

        if (Mathf.Abs(distance.x) > Mathf.Abs(distance.y))
        {
            if (!TryXMove(distance, collisionBox, collisionPos, mask, pos, out pos))
            {
                TryYMove(distance, collisionBox, collisionPos, mask, pos, out pos);
            }
        }
        else
        {
            if (!TryYMove(distance, collisionBox, collisionPos, mask, pos, out pos))
            {
                TryXMove(distance, collisionBox, collisionPos, mask, pos, out pos);
            }
        }
        

        return pos;
    }

    /// <summary>
    /// Moves pos just outside the box on x when the character overlaps it on that axis and the
    /// landing side is clear of mask colliders; otherwise returns false with pos equal to inPos.
    /// </summary>
    bool TryXMove(Vector3 distance, BoxCollider collisionBox, Vector3 collisionPos, LayerMask mask, Vector2 inPos, out Vector2 pos)
    {
        bool collisionMoved = false;
        pos = inPos;

        // Overlap test: the gap must be under half the box width plus the controller radius.
        if (Mathf.Abs(distance.x) < collisionBox.size.x / 2 + controller.radius)
        {
            if (distance.x < 0)
            {
                // A negative gap puts the box left of the character; a ray from the box center to
                // the right, half the width plus two radii long, checks the landing side. With box
                // x 100, width 40, zero centers, radius 10 and offset 0.1 the new x is 130.1.
                if (!Physics.Raycast(collisionPos + collisionBox.center, Vector3.right, (collisionBox.size.x/2 + controller.radius*2), mask))
                {
                    pos.x = collisionPos.x + collisionBox.center.x + controller.center.x;
                    //hero is left of collision
                    pos.x += collisionBox.size.x / 2 + controller.radius + offset;
                    collisionMoved = true;
                }
            }
            else
            {
                // Mirror case: the character is moved to the box's left if that side is clear.
                if (!Physics.Raycast(collisionPos + collisionBox.center, Vector3.left, (collisionBox.size.x/2 + controller.radius*2), mask))
                {
                    pos.x = collisionPos.x + collisionBox.center.x + controller.center.x;
                    pos.x -= collisionBox.size.x / 2 + controller.radius + offset;
                    collisionMoved = true;
                }
            }
        }

        return collisionMoved;
    }

    /// <summary>
    /// Same as TryXMove on the y axis, using box height and up or down rays.
    /// </summary>
    bool TryYMove(Vector3 distance, BoxCollider collisionBox, Vector3 collisionPos, LayerMask mask, Vector2 inPos, out Vector2 pos)
    {
        bool collisionMoved = false;
        pos = inPos;

        if (Mathf.Abs(distance.y) < collisionBox.size.y / 2 + controller.radius)
        {
            if (distance.y < 0)
            {
                if (!Physics.Raycast(collisionPos + collisionBox.center, Vector3.up, collisionBox.size.y / 2 + controller.radius * 2, mask))
                {
                    pos.y = collisionPos.y + collisionBox.center.y + controller.center.y;
                    //hero is below collision
                    pos.y += collisionBox.size.y / 2 + controller.radius + offset;
                    collisionMoved = true;
                }
            }
            else
            {
                if (!Physics.Raycast(collisionPos + collisionBox.center, Vector3.down, collisionBox.size.y / 2 + controller.radius * 2, mask))
                {
                    pos.y = collisionPos.y + collisionBox.center.y + controller.center.y;
                    pos.y -= collisionBox.size.y / 2 + controller.radius + offset;
                    collisionMoved = true;
                }
            }
        }

        return collisionMoved;
    }
}
