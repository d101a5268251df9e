/*
 * Drives the shark with a per-frame state machine. Idle wanders to random points, Attack rises in
 * place to bite a block, AttackPlayer tracks the player, and Die pays out meat once and schedules
 * a replacement. Each frame the active state sets newWaypointlocation and the shark moves toward
 * it, diving toward y -5 while isObstacle is set. The flags isAttack, isAttackPlayer and
 * isObstacle, which trigger handlers and other scripts change, then pick the next state, along
 * with health and spearCount.
 */
using UnityEngine;
using System.Collections;

public class SharkAI : MonoBehaviour
{
    public enum SharkState
    {
        Idle,
        Attack,
        AttackPlayer,
        Die
    }

    public GameObject sharkPrefab;
    private Transform tPlayer;
    private float waypointTimer;

    [Range(1, 10)]
    public float sharkSpeed = 5f;

    [HideInInspector]
    public int spearCount;
    [HideInInspector]
    public bool isObstacle;
    [HideInInspector]
    public bool isAttack;
    [HideInInspector]
    public bool isAttackPlayer;

    public int health = 100;
    private bool isDead;

    public SharkState sharkState;
    private Rigidbody sharkRigidbody;
    private Vector3 newWaypointlocation;
    private Animation animationComponent;
    private Inventory inventoryManager;

    void Awake()
    {
        // Child 1 is switched on here and switched off again in SpawnNewShark, 4 seconds into the
        // death.
        transform.GetChild(1).gameObject.SetActive(true);
        sharkRigidbody = GetComponent<Rigidbody>();
        animationComponent = GetComponent<Animation>();
        tPlayer = GameObject.FindGameObjectWithTag("Player").transform;
        inventoryManager = GameObject.Find("GameController").GetComponent<Inventory>();
    }
    // Use this for initialization
    void Start()
    {
        // Health is forced to 100 here, whatever value the Inspector holds.
        sharkState = SharkState.Idle;
        health = 100;
        spearCount = 0;
        isAttack = false;
        isAttackPlayer = false;
        isObstacle = false;
    }

    // Update is called once per frame
    void Update()
    {
        switch (sharkState)
        {
            case SharkState.Idle:
                waypointTimer -= Time.deltaTime;
                // A new target is chosen every 10 seconds, or as soon as the shark comes within 2
                // units of the current one.
                if (waypointTimer <= 0 || Vector3.Distance(transform.position, newWaypointlocation) < 2)
                {
                    waypointTimer = 10;
                    // The target is a random point within 50 units of the world origin, flattened
                    // to y -0.25.
                    newWaypointlocation = Random.insideUnitSphere * 50;
                    newWaypointlocation.y = -0.25f;
                }

                // Animation
                if (!animationComponent.IsPlaying("Idle"))
                {
                    // At the default sharkSpeed of 5 the clip speed is 5 / 20 = 0.25.
                    animationComponent[animationComponent.clip.name].speed = sharkSpeed / 20;
                    animationComponent.Play("Idle");
                }
                break;

            case SharkState.Attack:
                if (!animationComponent.IsPlaying("Attack"))
                {
                    // The shark rises to y 0.37 in place while biting; the damage message is
                    // queued each time the clip restarts.
                    newWaypointlocation = new Vector3(transform.position.x, 0.37f, transform.position.z);
                    animationComponent[animationComponent.clip.name].speed = 1 ;
                    animationComponent.Play("Attack");

                    MessageArray.message.Add(Localization.GetText("RaftDmg"));
                }
                break;
            case SharkState.AttackPlayer:
		// Within 2.5 units the shark surfaces at y 0.05, otherwise it swims at y -0.4; either way
		// it aims 2.2 units past the player on z. An obstacle met while close calls off the player
		// attack.
		if (Vector3.Distance(tPlayer.position, transform.position) < 2.5f)
                {
                    if (isObstacle)
                    {
                        isAttackPlayer = false;
                    }
                    newWaypointlocation = new Vector3(tPlayer.position.x, 0.05f, tPlayer.position.z + 2.2f);
                }
                else
                {
                    newWaypointlocation = new Vector3(tPlayer.position.x, -0.4f, tPlayer.position.z + 2.2f);
                }
                Quaternion targetRotation = Quaternion.LookRotation((new Vector3(tPlayer.position.x, newWaypointlocation.y, tPlayer.position.z) - transform.position).normalized);
                // RotateTowards turns at most sharkSpeed degrees per frame, so the turn rate
                // depends on the frame rate.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, sharkSpeed);

                if (!animationComponent.IsPlaying("Attack"))
                {
                    animationComponent[animationComponent.clip.name].speed = 1f;
                    animationComponent.Play("Attack");
                }
                break;
            case SharkState.Die:
                // Meat and the replacement come once, even when the death clip ends or is
                // stopped before this shark is destroyed.
                if (!isDead)
                {
                    isDead = true;
                    animationComponent[animationComponent.clip.name].speed = 1f;
                    animationComponent.Play("SharkDie");

                    // Add meat
                    if(ProtectedPrefs.GetInt("SharkMeat") > 0)
                    {
                        ProtectedPrefs.SetInt("SharkMeat", ProtectedPrefs.GetInt("SharkMeat") + 5);
                    }
                    else
                    {
                        ProtectedPrefs.SetInt("SharkMeat", 5);

                        // add it to inventory directly
                        if (!inventoryManager.AddNewToItemsPanel(30, 5))
                            inventoryManager.AddNewItemInInventory(30, 5);
                    }
                    inventoryManager.dHandlerUpdate();

                    newWaypointlocation = new Vector3(transform.position.x, -1f, transform.position.z);
                    StartCoroutine(SpawnNewShark());
                }
                break;
        }
        // While isObstacle is set, the shark dives toward y -5 at 1.5 times its speed, which is
        // 7.5 units per second at speed 5.
        if (!isObstacle)
        {
            transform.position = Vector3.MoveTowards(transform.position, newWaypointlocation, sharkSpeed * Time.deltaTime);
        }
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(newWaypointlocation.x, -5f, newWaypointlocation.z), sharkSpeed * 1.5f * Time.deltaTime);
        }

       
        // A player attack overrides a block attack. Otherwise, unless a block attack is armed, the
        // shark falls back to Idle whenever the idle clip isn't playing and it is alive, and it
        // turns toward its waypoint.
        if(isAttackPlayer)
        {
            isAttack = false;
            sharkState = SharkState.AttackPlayer;
        }
        else
        {
            if (!isAttack)
            {
                if (!animationComponent.IsPlaying("Idle") && health > 0)
                {
                    sharkState = SharkState.Idle;
                }
                Quaternion lookRotation = Quaternion.LookRotation((newWaypointlocation - transform.position).normalized, Vector3.up);
                transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, sharkSpeed * Time.deltaTime);
            }
        }

        // This runs after the state choice above, so death overrides any state set earlier this
        // frame, and health is clamped at 0.
        if(health <= 0)
        {
            health = 0;
            sharkState = SharkState.Die;
        }

        // Five spear hits call off the block attack and lock biting until the SharkHeadTrigger
        // cooldown allows it again.
        if(spearCount >= 5)
        {
            isAttack = false;
            SharkHeadTrigger.canAttack = false;
            spearCount = 0;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // A non-Defense object on layer 9 either starts the bite, if an attack is already armed,
        // or marks an obstacle so the shark dives. Nothing happens here while the shark is already
        // diving.
        if (other.gameObject != null && other.gameObject.layer == 9 && !isObstacle)
        {
            if(other.gameObject.tag != "Defense")
            {
                if (isAttack)
                {
                    isObstacle = false;
                    sharkState = SharkState.Attack;
                }
                else
                {
                    isObstacle = true;
                }
            }
        }

        // A Defense object costs 15 health (100 drops to 85) and sends the shark diving back to
        // Idle.
        if(other.gameObject.tag == "Defense")
        {
            health -= 15;
            isAttack = false;
            isAttackPlayer = false;
            isObstacle = true;
            sharkState = SharkState.Idle;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject != null && other.gameObject.layer == 9)
        {
            isObstacle = false;
        }
    }

    IEnumerator SpawnNewShark()
    {
	// The child is hidden after 4 seconds and the shark is replaced 7 seconds later, 11 seconds in
	// all; the new shark starts at (0, -2, 0).
	yield return new WaitForSeconds(4f);
	transform.GetChild(1).gameObject.SetActive(false);
        yield return new WaitForSeconds(7f);
        Instantiate(sharkPrefab, new Vector3(0, -2f, 0), Quaternion.identity);
        Destroy(gameObject);
    }
}
