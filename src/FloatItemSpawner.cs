/*
 * Every spawnTimer seconds spawns a random floating item near the player, loading the prefab from
 * Resources under FloatItems by the name of the chosen entry in items.
 */
using UnityEngine;

public class FloatItemSpawner:MonoBehaviour {

	public GameObject[] items;
	public float spawnTimer = 25;
	private float sTime;
	private Transform tPlayer;

	void Awake(){
		tPlayer = GameObject.FindGameObjectWithTag("Player").transform;
	}

	void Update(){
		if(sTime >= spawnTimer){
			SpawningProcess();
		}
		else{
			// The timer counts up to spawnTimer and is reset only when an item spawns, so the
			// first spawn comes after one full interval.
			sTime+=Time.deltaTime;
		}
	}

	void SpawningProcess(){
		// Integer Random.Range excludes its upper bound, so the offset is -15 to 14 on x and z,
		// and the item starts just below the surface.
		Instantiate(Resources.Load("FloatItems/"+items[Random.Range(0,items.Length)].name),new Vector3(tPlayer.position.x+Random.Range(-15,15),-0.1f,tPlayer.position.z+Random.Range(-15,15)),Quaternion.identity);
		sTime=0;
	}
}
