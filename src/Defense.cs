/*
 * Damages the player on touching this trigger. Each entry by a Player-tagged collider while health
 * is above zero removes 10 health and flashes a blood-splat image at a random opacity for half a
 * second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Defense : MonoBehaviour {

	private Image bloodSplat;
	private PlayerStats playerStats;
	public Animation animationComponent;

	void Awake(){
		playerStats = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerStats>();
		bloodSplat = GameObject.FindGameObjectWithTag("BloodSplat").transform.GetChild(0).GetComponent<Image>(); 
	}

	void Start(){
		// Plays the default clip backwards at one twentieth of normal speed.
		animationComponent [animationComponent.clip.name].speed = -0.05f;
		animationComponent.Play ();
	}

	void OnTriggerEnter(Collider other){
		if (other.transform.tag == "Player" && playerStats.currentHealth > 0) {
			StartCoroutine (Attacked ());
		}
	}

	private IEnumerator Attacked(){
		bloodSplat.enabled = true;
		Color c0 = bloodSplat.color;
		c0.a = Random.Range(0.6f,0.8f);
		bloodSplat.color = c0;
		playerStats.currentHealth -= 10f;
		yield return new WaitForSeconds (0.5f);
		bloodSplat.enabled = false;
	}
}
