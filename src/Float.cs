/*
 * Makes a rigidbody float on flat water at height zero and drift, and lets it be caught by the
 * thrown hook or pulled into a trap. Start samples the collider's bounds into local points, merges
 * them down to voxelsLimit and splits one buoyant force evenly across them. FixedUpdate then
 * pushes up at each submerged point with damping. Update ages the object and sets its position
 * directly each frame (drifting, reeled toward the player, or drawn to a trap), and collisions set
 * the flags that pick the mode. The hook itself runs this script with itHook set, and the static
 * hookSpeed written by Hook and HookHandler drives manual reeling.
 */
using UnityEngine;
using System.Collections.Generic;

public class Float:MonoBehaviour {

	public float density = 500;							
	public int slicesPerAxis = 2;						
	public int voxelsLimit = 16;
	public float lifeTime = 120;
	public bool isConcave;
	public float speed;
	/// <summary>
	/// Shared by every instance; Hook sets it to 5 while the button is held, and HookHandler resets
	/// it to 0 on release.
	/// </summary>
	public static int hookSpeed = 0;

	private float timeToLive;
	private Rigidbody _rigidbody;
	private const float DAMPER = 0.1f;						
	private const float WATER_DENSITY = 1000;						
	
	private bool isHooked;
	private bool isTrap;
	private Transform tPlayer;
	private Vector3 trapPosition;
	private float voxelHalfHeight;						
	private Vector3 localArchimedesForce;			
	/// <summary>
	/// Sample points in local space, so they follow the body as it moves and rotates.
	/// </summary>
	private List<Vector3> voxels;						
	private bool isMeshCollider;
	public bool itHook;
	private bool autoHook;

	void Awake(){
			// An object tagged Player must exist by Awake; its transform is the target when
			// reeling in.
			tPlayer = GameObject.FindGameObjectWithTag("Player").transform;
	}

	void Start(){
				Quaternion tempQuat = transform.rotation;
				Vector3 tempVec = transform.position;
				// The pose is cleared so the collider's world bounds line up with the local axes
				// and the sampled points map cleanly to local space; the saved pose is put back
				// once sampling is done.
				transform.rotation = Quaternion.identity;
				transform.position = Vector3.zero;
				if(GetComponent<Collider>()==null){
					gameObject.AddComponent<BoxCollider>();
				}
				isMeshCollider = (GetComponent<MeshCollider>()!=null);
				Bounds bounds = GetComponent<Collider>().bounds;
				if(bounds.size.x<bounds.size.y){
					voxelHalfHeight = bounds.size.x;
				}
				else{
					voxelHalfHeight = bounds.size.y;
				}
				if(bounds.size.z<voxelHalfHeight){
					voxelHalfHeight = bounds.size.z;
				}
				// Half-height is the smallest bounds side over twice the slice count, e.g. a 2×1×4
				// box with 2 slices gives 1/4 = 0.25.
				voxelHalfHeight = voxelHalfHeight/(2*slicesPerAxis);
				if(GetComponent<Rigidbody>()==null)
					gameObject.AddComponent<Rigidbody>();
				// Centre of mass goes to the bounds centre, converted to local space while the
				// pose is still identity.
				GetComponent<Rigidbody>().centerOfMass = new Vector3(0, -bounds.extents.y*0f, 0)+transform.InverseTransformPoint(bounds.center);
				voxels = SliceIntoVoxels(isMeshCollider && isConcave);				
				transform.rotation = tempQuat;
				transform.position = tempVec;
				// Volume comes from mass over density, e.g. mass 10 at density 500 gives 0.02.
				float boatVolume = GetComponent<Rigidbody> ().mass / density;
				WeldPoints(voxels, voxelsLimit);
				// With that volume and gravity 9.81 the total lift is 1000·9.81·0.02 = 196.2; it
				// is computed once, here.
				float archimedesForceMagnitude = WATER_DENSITY*Mathf.Abs(Physics.gravity.y)*boatVolume;	
				// Split evenly after welding, so 8 points would each carry about 24.5.
				localArchimedesForce = new Vector3(0, archimedesForceMagnitude,0)/voxels.Count;		
				
				isHooked = false;
				isTrap = false;
				_rigidbody = gameObject.GetComponent<Rigidbody>();
				if(ProtectedPrefs.GetInt("AutoHook")>0){
					autoHook=true;
				}
				else{
					autoHook=false;
				}
	}

	void OnCollisionEnter(Collision other){
			if(itHook){
				// The hook only latches when it hits one of these layers below height 0.3, i.e.
				// roughly at the water surface.
				if(other.transform.gameObject.layer == 4 || other.transform.gameObject.layer == 9 || other.transform.gameObject.layer == 13){
					if(transform.position.y < 0.3f){
						isHooked = true;
						gameObject.tag = "Hook";
						speed = 5;
					}
				}
				if(other.transform.tag == "Player" || other.transform.gameObject.layer == 9){
					// Turning the hook into a trigger lets it pass through the player instead of
					// bouncing off.
					GetComponent<Collider>().isTrigger = true;
					isHooked = true;
					gameObject.tag = "Hook";
					speed = 5;
				}
			}
			else{
				if(other.transform.tag == "Hook"){
					// A caught item becomes a kinematic child of the hook; disabling this script
					// stops its own Update and FixedUpdate so it simply rides along.
					GetComponent<Rigidbody>().isKinematic = true;
					transform.parent = other.transform;
					transform.localPosition = new Vector3(-0.1f,0,0);
					GetComponent<Collider>().isTrigger = true;
					enabled=false;
				}	
				else if(other.transform.tag == "Trap"){
					isTrap = true;
					trapPosition = other.transform.position;
				}
			}
	}

	void OnCollisionExit(Collision other){	
			if(other.transform.tag == "Trap")
				isTrap = false;
	}
	
	void Update(){
		// While trapped, lifetime and drift are paused and only the pull toward the trap runs.
		if(!isTrap){
			if(timeToLive < lifeTime){
				timeToLive += Time.deltaTime;
				// Density rises by one per second during the first half of the lifetime only.
				if(timeToLive < lifeTime/2)
					density += Time.deltaTime;
			}
			else if(!itHook){
				// Expired items are removed; the hook itself is never removed by age.
				Destroy(gameObject);
			}
		if(!isHooked){
				// Free items drift along (-1, 0, -1) at speed units per second.
				_rigidbody.position = Vector3.MoveTowards(transform.position, transform.position - new Vector3(5, 0,5), speed * Time.deltaTime);
		}
		else{
			if(autoHook){
				_rigidbody.position = Vector3.MoveTowards(transform.position, tPlayer.position, speed * Time.deltaTime);
			}
			else if(!autoHook){
				// Manual reeling moves only while hookSpeed is nonzero, i.e. while the hook button
				// is held.
				_rigidbody.position = Vector3.MoveTowards(transform.position, tPlayer.position, hookSpeed * Time.deltaTime);
			}
		}
		}
		else{
			// Lerp with t = speed·deltaTime closes a fixed fraction of the gap each frame, so the
			// item eases into the trap.
			_rigidbody.position = Vector3.Lerp(transform.position, trapPosition, speed * Time.deltaTime);
		}
	}

	/// <summary>
	/// Points are the centres of a slicesPerAxis³ grid over the bounds: for x spanning -1 to 1 with
	/// 2 slices, x = -1 + 1·(0.5 + i) gives -0.5 and 0.5.
	/// </summary>
	List<Vector3> SliceIntoVoxels(bool concave) {
		List<Vector3> vox = new List<Vector3> (slicesPerAxis * slicesPerAxis * slicesPerAxis);	
		if(concave){
			MeshCollider mc = GetComponent<MeshCollider>();
			bool wasConvex = mc.convex;
			// Non-convex mode makes the raycasts test the actual mesh surface; the previous
			// setting is restored afterwards.
			mc.convex = false;
			Bounds bounds = GetComponent<Collider>().bounds;	
			for (int i = 0; i < slicesPerAxis; i++) {
				for (int j = 0; j < slicesPerAxis; j++) {
					for (int k = 0; k < slicesPerAxis; k++) {
						float x = bounds.min.x + (bounds.size.x / slicesPerAxis) * (0.5f + i);
						float y = bounds.min.y + (bounds.size.y / slicesPerAxis) * (0.5f + j);
						float z = bounds.min.z + (bounds.size.z / slicesPerAxis) * (0.5f + k);
						Vector3 p = transform.InverseTransformPoint(new Vector3 (x, y, z));
						if (PointIsInsideMeshCollider(mc, p)) {
							vox.Add(p);
						}
					}
				}
			}
			// If no grid point lies inside the mesh, the bounds centre is used so the point list
			// is never empty.
			if (vox.Count == 0)
				vox.Add (bounds.center);
			mc.convex = wasConvex;
		}
		else{
			Bounds bounds = GetComponent<Collider>().bounds;
			for (int i = 0; i < slicesPerAxis; i++) {
				for (int j = 0; j < slicesPerAxis; j++) {
					for (int k = 0; k < slicesPerAxis; k++) {
						float x_point = bounds.min.x + (bounds.size.x / slicesPerAxis) * (0.5f + i);
						float y_point = bounds.min.y + (bounds.size.y / slicesPerAxis) * (0.5f + j);
						float z_point = bounds.min.z + (bounds.size.z / slicesPerAxis) * (0.5f + k);
						Vector3 p = transform.InverseTransformPoint(new Vector3 (x_point, y_point, z_point));
						vox.Add(p);
					}
				}
			}
		}
		return vox;
	}

	/// <summary>
	/// A point counts as inside when rays aimed at it from all six axis directions, starting 1000
	/// units out, each hit the collider before reaching it.
	/// </summary>
	static bool PointIsInsideMeshCollider(Collider c, Vector3 p) {
		Vector3[] dirs = new Vector3[] {
			Vector3.up,
			Vector3.down,
			Vector3.left,
			Vector3.right,
			Vector3.forward,
			Vector3.back,
		};
		foreach (Vector3 dir in dirs) {
			RaycastHit hit;
			if (!c.Raycast(new Ray(p - dir * WATER_DENSITY, dir), out hit, WATER_DENSITY))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Brute-force search over every pair for the smallest distance; indices default to 0 and 1,
	/// and secondIndex is always greater than firstIndex.
	/// </summary>
	static void FindClosestPoints(IList<Vector3> list, out int firstIndex, out int secondIndex) {
		float min = float.MaxValue;
		float max = float.MinValue;
		firstIndex = 0;
		secondIndex = 1;
		for (int i = 0; i < list.Count - 1; i++) {
			for (int j = i + 1; j < list.Count; j++) {
				float d = Vector3.Distance(list[i], list[j]);
				if (d < min) {
					min = d;
					firstIndex = i;
					secondIndex = j;
				}
				if (d > max)
					max = d;
			}
		}
	}

	/// <summary>
	/// Repeatedly replaces the closest pair with its midpoint until the count is at most
	/// targetCount; 27 points with a limit of 16 take 11 merges.
	/// </summary>
	static void WeldPoints(IList<Vector3> list, int targetCount) {
		if (list.Count <= 2 || targetCount < 2)
			return;
		while (list.Count > targetCount) {
			int indexA, indexB;
			FindClosestPoints(list, out indexA, out indexB);
			Vector3 weldedPoint = (list[indexA] + list[indexB]) * 0.5f;
			// The larger index is removed first so the smaller one still points at the right
			// element.
			list.RemoveAt(indexB);
			list.RemoveAt(indexA);
			list.Add(weldedPoint);
		}
	}
	
	private float GetWaterLevel(float x, float z){
		// The water surface is the plane y = 0 everywhere.
		return 0;
	}


	void FixedUpdate () {
		foreach (Vector3 localSamplePoint in voxels) {						
			Vector3 worldSamplePoint = transform.TransformPoint(localSamplePoint);			
			float waterLevel = GetWaterLevel(worldSamplePoint.x, worldSamplePoint.z);		
			// A point is active once the bottom of its voxel dips below the surface.
			if (worldSamplePoint.y - voxelHalfHeight < waterLevel) {							
				// k is the submerged fraction: a centre exactly at the surface gives 0.5, and a
				// centre at or below -voxelHalfHeight gives 1.
				float k = (waterLevel - worldSamplePoint.y) / (2f*voxelHalfHeight) + 0.5f;
				if(k > 1)					
					k = 1;
				else if(k < 0)				
					k = 0;
				Vector3 velocity = GetComponent<Rigidbody>().GetPointVelocity(worldSamplePoint);
				// Damping opposes the local velocity and scales with mass, so heavy and light
				// bodies settle alike.
				Vector3 dampingForce = -velocity * DAMPER * GetComponent<Rigidbody>().mass;
				// Lift grows with the square root of submersion, so a half-submerged point gets
				// about 71% of its share.
				Vector3 force = dampingForce + Mathf.Sqrt(k) * localArchimedesForce;
				GetComponent<Rigidbody>().AddForceAtPosition(force, worldSamplePoint);
			}
		}
	}

}
