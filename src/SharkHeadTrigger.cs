/*
 * Handles the shark's bites through a trigger on a child of the shark. A shared static canAttack
 * gates bites on blocks. Awake, block destruction and five spear hits clear it, and Update sets it
 * again after 160 seconds of accumulated time. A bite on a foundation or trap arms
 * SharkAI.isAttack and takes 5 hit points, while a bite on the player takes 5 health and flashes
 * blood-splat images.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SharkHeadTrigger : MonoBehaviour {

    /// <summary>
    /// The flag is static, so every head and FoundationHP share it, and each new head resets it to
    /// false in Awake.
    /// </summary>
    public static bool canAttack;
    private float attackTimer;

    private Transform cam;
    private Transform bloodSplatGo;
    private Image[] bloodSplat = new Image[4];
    private PlayerStats playerStats;
    private SharkAI sharkAi;

    void Awake()
    {
        cam = GameObject.FindGameObjectWithTag("MainCamera").transform;
        playerStats = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerStats>();
        sharkAi = transform.parent.GetComponent<SharkAI>();

        canAttack = false;
        attackTimer = 0f;
        bloodSplatGo = GameObject.FindGameObjectWithTag("BloodSplat").transform;
        bloodSplat[0] = bloodSplatGo.GetChild(0).GetComponent<Image>();
        bloodSplat[1] = bloodSplatGo.GetChild(1).GetComponent<Image>();
        bloodSplat[2] = bloodSplatGo.GetChild(2).GetComponent<Image>();
        bloodSplat[3] = bloodSplatGo.GetChild(3).GetComponent<Image>();
    }

    void Update()
    {
        // Allow the shark two attack one thing
        if(!canAttack)
        {
            attackTimer += Time.deltaTime;
            // The timer only runs while biting is locked, so the next bite is allowed 160 seconds
            // after the lock; the timer then restarts from zero.
            if(attackTimer >= 160f)
            {
                canAttack = true;
                attackTimer = 0f;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Foundation" || other.tag == "Trap")
        {
            if (canAttack && !sharkAi.isObstacle && sharkAi.spearCount < 5)
            {
                sharkAi.isAttack = true;
                // Objects tagged Foundation or Trap must carry FoundationHP; a block at 100 is
                // emptied by twenty bites of 5.
                other.gameObject.GetComponent<FoundationHP>().hp -= 5;
            }
        }

        if(other.tag == "Player" && sharkAi.isAttackPlayer && !sharkAi.isObstacle)
        {
            // Health is only reduced while it is positive, so a value of 3 ends at -2.
            if (playerStats.currentHealth > 0)
                playerStats.currentHealth -= 5f;
            StartCoroutine(Attacked());
        }
    }

    IEnumerator Attacked()
    {
        // Top effect
        bloodSplat[0].enabled = true;
        Color c0 = bloodSplat[0].color;
        c0.a = Random.Range(0.6f, 0.8f);
        bloodSplat[0].color = c0;
        yield return new WaitForSeconds(0.5f);
        bloodSplat[0].enabled = false;

        // Center effect
        Ray ray = new Ray(cam.position, cam.forward);
        RaycastHit hit;
        // The random splats only show if the camera faces a layer-12 object within 5 units, and
        // both picks may land on the same image.
        if (Physics.Raycast(ray, out hit, 5f, 1 << 12))
        {
            int index = Random.Range(0, bloodSplat.Length);
            bloodSplat[index].enabled = true;
            Color c = bloodSplat[index].color;
            c.a = Random.Range(0.6f, 0.9f);
            bloodSplat[index].color = c;
            yield return new WaitForSeconds(0.3f);
            int index2 = Random.Range(0, bloodSplat.Length);
            bloodSplat[index2].enabled = true;
            Color c2 = bloodSplat[index2].color;
            c2.a = Random.Range(0.5f, 0.9f);
            bloodSplat[index2].color = c2;
            yield return new WaitForSeconds(0.8f);
            bloodSplat[index].enabled = false;
            bloodSplat[index2].enabled = false;
        }
    }



}
