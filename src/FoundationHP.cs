/*
 * Tracks the hit points of a placed block. When they reach zero, it cancels the shark's current
 * attack, removes the block's save entry and destroys the block. On destruction it casts a 1-unit
 * ray upward, and if it hits another block, renames that block with its position and makes its
 * rigidbody non-kinematic.
 */
using UnityEngine;

public class FoundationHP : MonoBehaviour {

    private SaveManager sm;
    private SharkAI sharkAi;

    [HideInInspector]
    public int hp = 100;

    void Awake()
    {
        sm = GameObject.FindGameObjectWithTag("GameController").GetComponent<SaveManager>();
        sharkAi = GameObject.FindGameObjectWithTag("Shark").GetComponent<SharkAI>();
    }
    // Update is called once per frame
    void Update () {
        // The shark destroys itself and spawns a replacement after dying, so the reference is
        // looked up again once the old one is gone.
        if (sharkAi == null) sharkAi = GameObject.FindGameObjectWithTag("Shark").GetComponent<SharkAI>();
	    if (hp <= 0)
        {
            SharkHeadTrigger.canAttack = false;
            sharkAi.isAttack = false;

            // RemoveElement cuts the name at '(', so a clone named "Floor(Clone)" matches the
            // saved entry "Floor".
            sm.RemoveElement(gameObject.name, transform.position);
            Destroy(gameObject);
        }
	}

    void OnDestroy()
    {
        SharkHeadTrigger.canAttack = false;
        sharkAi.isAttack = false;

        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.up, out hit, 1f, ~9))
        {
            if (hit.transform != transform)
            {
                // For example, "Wall(Clone)" at (2, 1, 0) becomes "Wall|2|1|0".
                hit.transform.gameObject.name = hit.transform.gameObject.name.Split('(')[0] + "|" + hit.transform.position.x + "|" + hit.transform.position.y + "|" + hit.transform.position.z;
                Rigidbody blockRigidbody = hit.transform.gameObject.GetComponent<Rigidbody>();
                if(blockRigidbody != null)
                    blockRigidbody.isKinematic = false;
            }
        }
    }
}
